/*
 * Collects the latest twenty messages from Unity's log event. While shown, it writes them as lines
 * to a TextMeshPro on its object, adding one if none exists.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Common.UI {
    public class OnScreenLogger : MonoBehaviour {
        private const int MaxLines = 20;
        private readonly Queue<string> _lines = new Queue<string>();
        private bool _shown;

        private void Awake() {
            Application.logMessageReceived += OnLogMessage;
        }

        private void OnDestroy() {
            Application.logMessageReceived -= OnLogMessage;
        }

        public void ShowLog(bool show) {
            _shown = show;
            UpdateText();
        }

        private void OnLogMessage(string message, string stackTrace, LogType type) {
            _lines.Enqueue(message);
            // The oldest message drops when a 21st arrives. Messages keep collecting while the log
            // is hidden and appear once ShowLog(true) is called.
            if (_lines.Count > MaxLines) {
                _lines.Dequeue();
            }
            UpdateText();
        }

        private void UpdateText() {
            if (!_shown) {
                return;
            }
            var text = GetComponent<TextMeshPro>();
            if (text == null) {
                text = gameObject.AddComponent<TextMeshPro>();
            }
            text.text = string.Join("\n", _lines);
        }
    }
}
