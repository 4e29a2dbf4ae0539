/*
 * Runs a symbol-entry lock. At Start, each LockButton below this object gets a click handler that
 * passes its Symbol to Enter. Enter buffers input until it is as long as CorrectAnswer and then
 * compares it, ignoring case. A match fires the unlock action once, and the buffer is cleared
 * whether or not it matched.
 */
using System;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks
{
    public class Lock : MonoBehaviour
    {
        public string CorrectAnswer;
        public bool IsUnlocked { get; private set; }
        private string entered = "";
        private Action onUnlock;

        public void SetAnswer(string answer)
        {
            CorrectAnswer = answer;
        }

        public void SetOnUnlock(Action action)
        {
            onUnlock = action;
        }

        protected void Start()
        {
            foreach (LockButton button in GetComponentsInChildren<LockButton>())
            {
                OnClickEvent click = button.gameObject.AddComponent<OnClickEvent>();
                click.ClickAction = () => Enter(button.Symbol);
                click.SetDependencies(ScriptManager.Instance.Gestures);
            }
        }

        protected void Enter(string symbol)
        {
            if (IsUnlocked)
            {
                return;
            }
            // Example: with answer "123", presses 1, 2, 4 build "124", which fails and clears.
            // With an empty answer, every press fails, since the one-symbol buffer never equals
            // it.
            entered += symbol;
            if (entered.Length < CorrectAnswer.Length)
            {
                return;
            }
            if (string.Equals(entered, CorrectAnswer, StringComparison.OrdinalIgnoreCase))
            {
                IsUnlocked = true;
                onUnlock?.Invoke();
            }
            entered = "";
        }
    }
}
