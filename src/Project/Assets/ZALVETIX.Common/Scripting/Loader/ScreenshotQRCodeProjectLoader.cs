using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BarcodeScanner;
using BarcodeScanner.Parser;
using UnityEngine;
using Random = System.Random;

namespace ZALVETIX.Common.Scripting.Loader
{
    /// <summary>
    /// Records a video stream to scan for a qr code, and once it finds one it loads the script
    /// </summary>
    public class ScreenshotQRCodeProjectLoader : MonoBehaviour, IProjectLoader
    {
        //How often the screenshot should be taken and analyzed
        private float InvokeInterval { get; set; } = 1.0f;

        /// <summary>
        /// Only LoadProject sets this, so Callback is assigned whenever scanning runs.
        /// </summary>
        private bool Running { get; set; }
        private Func<string, string, IEnumerator> Callback { get; set; }
        private float LastInvoke { get; set; }
        
        /// <summary>
        /// Sized once from the screen in Start, so ReadPixels always copies the full screen size.
        /// </summary>
        private Texture2D Image { get; set; }
        private ZXingParser Parser { get; set; }

        private void Start()
        {
            //Setup the image for the camera stream
            Image = new Texture2D(Screen.width, Screen.height);

            //Decodes screenshots
            Parser = new ZXingParser(new ScannerSettings());
        }

        // Update is called once per frame
        private void Update()
        {
            // Scanning stays off until LoadProject is called and turns off again after the first
            // decoded code.
            if (!Running)
            {
                /* Exit if we're not looking for a QR code */
                return;
            }

            //Skip if we're not ready to grab another screenshot yet
            if (!(Time.time - LastInvoke > InvokeInterval))
            {
                return;
            }

            // Throttle so the screen is read at most once per InvokeInterval, for example once a
            // second at 1.0.
            LastInvoke = Time.time;

            // Started by name, so renaming RecordFrame breaks this call without a compile error.
            StartCoroutine("RecordFrame");
        }

        private IEnumerator RecordFrame()
        {
            /* Grab a screenshot when the frame is finished */
            yield return new WaitForEndOfFrame();
            // Reading after WaitForEndOfFrame captures the fully rendered frame instead of a
            // partial one.
            ScanScreen();
        }

        private void ScanScreen()
        {
            //Read the image from the screen
            Image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            Image.Apply();

            //Scan it for a QR code
            var result = ScanImage(Image);
            if (result == null)
            {
                /* Nothing was found - skip this iteration */
                return;
            }

            var barCodeValue = result.Value;

            //Check if it's a loading QR Code or a run code for a mixscript project
            if (IsScriptRunQRCode(barCodeValue))
            {
                /* If it's a run code, we are done because we know which project we're loading */
                Running = false;
                // Running is cleared before the callback starts, so only the first code found is
                // ever used.
                StartCoroutine(Callback(null, barCodeValue));
            }
            else
            {
                /* If not, it is loaded as a project url */

                Running = false;
                StartCoroutine(Callback(barCodeValue, null));
            }
        }

        private ParserResult ScanImage(Texture2D image)
        {
            return Parser.Decode(image.GetPixels32(), image.width, image.height);
        }

        private bool IsScriptRunQRCode(string barCodeValue)
        {
            // This is a plain substring test, so any code containing the text anywhere counts as a
            // run code.
            return barCodeValue.Contains("mixes/mixscript");
        }

        public void LoadProject(Func<string, string, IEnumerator> projectUrlCallback)
        {
            Callback = projectUrlCallback;
            Running = true;
        }
    }
}
