/*
 * A desktop menu entry for one Script. SetScript stores the script, puts its thumbnail on a flat
 * object scaled to the image's aspect ratio, and fills the name, author, version and description
 * text under DisplayObjects/TextFields. Minimize hides the display, slides the top and bottom
 * panels with two parallel coroutines, waits until both have finished, and then calls the caller's
 * callback. GetScript returns whatever SetScript last stored, or null before the first call.
 */
using System;
using System.Collections;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.UI;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Desktop.UI
{
    public class DesktopScriptMenuItem : MonoBehaviour, IScriptMenuItem
    {
        public GameObject ThumbnailObject;
        public GameObject TopPanel;
        public GameObject BottomPanel;
        public GameObject Display;
        public GameObject DisplayObjects;
        public GameObject RunButton;

        private Script _script;

        public void SetScript(Script script)
        {
            _script = script;
            ThumbnailObject.GetComponent<MeshRenderer>().material.mainTexture = script.Thumbnail;

            // Multiplying by 1.0f forces float division, so a 1280x720 image gives 1.777… instead
            // of the integer 1.
            var textRatio = script.Thumbnail.width / (script.Thumbnail.height * 1.0f);
            var startScale = ThumbnailObject.transform.localScale;
            // A landscape image keeps the current x and shrinks the height: x = 1 at ratio 1.777
            // gives y ≈ 0.5625. A portrait or square image keeps y and shrinks the width. Depth is
            // flattened to 0.0001 in both cases.
            ThumbnailObject.transform.localScale = textRatio > 1 ? new Vector3(startScale.x, startScale.x / textRatio, .0001f) : new Vector3(startScale.y * textRatio, startScale.y, .0001f);

            var textFieldTransform = DisplayObjects.transform.Find("TextFields");

            // The null-conditional covers only a missing child, but the text assignments below
            // dereference the result, so all four children with TextMeshPro components must exist.
            var nameText = textFieldTransform.Find("Name")?.GetComponent<TextMeshPro>();
            var authorText = textFieldTransform.Find("Author")?.GetComponent<TextMeshPro>();
            var versionText = textFieldTransform.Find("Version")?.GetComponent<TextMeshPro>();
            var descriptionText = textFieldTransform.Find("Description")?.GetComponent<TextMeshPro>();

            nameText.text = script.Name;
            authorText.text = script.Author;
            versionText.text = $"{script.Version}";
            descriptionText.text = $"              {script.Description}";
        }

        public Script GetScript()
        {
            return _script;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public IEnumerator Minimize(Action callback)
        {
            DisplayObjects.SetActive(false);
            Display.SetActive(false);
            var doneTop = false;
            var doneBot = false;
            // Each move is given a lambda that sets its own flag when that panel's motion
            // completes.
            var moveTopDown = TopPanel.transform.MoveFromTo(TopPanel.transform.localPosition, new Vector3(0f, -.7f, 0), 4f, () => doneTop = true, false);
            var moveBotUp = BottomPanel.transform.MoveFromTo(BottomPanel.transform.localPosition, new Vector3(0, 0.675f, 0), 4f, () => doneBot = true, false);
            StartCoroutine(moveTopDown);
            StartCoroutine(moveBotUp);

            // Polls once per physics step, so the callback runs only after both panels have
            // reported completion, whichever finishes last.
            while (!doneTop || !doneBot)
            {
                yield return new WaitForFixedUpdate();
            }

            callback();
        }

        public GameObject GetRunButton()
        {
            return RunButton;
        }
    }
}
