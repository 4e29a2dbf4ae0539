/*
 * Scans a QR code with the device camera and hands its text to a project-loading coroutine.
 * LoadProject starts the scanner and stores the callback; the scanner's ready event sets
 * RestartTime, and Update, which pumps the scanner every frame, starts a scan once that time has
 * passed and then clears it. A scanned value containing mixes/mixscript goes to the callback's
 * second argument, anything else to its first, and the camera is then shut down through
 * StopCamera, which also backs ClickBack before it loads the Boot scene.
 */
using System;
using System.Collections;
using BarcodeScanner;
using BarcodeScanner.Scanner;
using ZALVETIX.Common.Controllers;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting.Loader;
using UnityEngine;
using UnityEngine.SceneManagement;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;

namespace Assets._Project.Scripts.Common.Scripting.Loader
{
    /// <summary>
    /// Loads the project bundle from the URL encoded in a QR code
    /// </summary>
    public class QRCodeProjectLoader : MonoBehaviour, IProjectLoader
    {
        private Func<string, string, IEnumerator> ProjectUrlCallback { get; set; }

        //Holds the barcode scanner
        private IScanner BarcodeScanner;
        /// <summary>
        /// Zero means no scan is pending; a nonzero value is a realtimeSinceStartup time after
        /// which Update starts a scan.
        /// </summary>
        private float RestartTime;

        public void LoadProject(Func<string, string, IEnumerator> projectUrlCallback)
        {
            BeginScanning();
            ProjectUrlCallback = projectUrlCallback;
        }

        private void BeginScanning()
        {
            BarcodeScanner = new Scanner();

            BarcodeScanner.Camera.Play();

            BarcodeScanner.OnReady += (sender, arg) => {
                RestartTime = Time.realtimeSinceStartup;
            };
        }

        private void StartScanner()
        {
            BarcodeScanner.Scan((barCodeType, barCodeValue) => {
                Debug.Log("Code scanned: " + barCodeValue);
                BarcodeScanner.Stop();

                //Validate the scanned QR code
                if (IsCorrectQRCode(barCodeValue))
                {
                    //Audio confirmation
                    SoundEffectPlayer.PlayScanConfirmed();

                    var isScriptRun = IsScriptRunQRCode(barCodeValue);
                    // Exactly one argument is non-null: a value containing "mixes/mixscript" is
                    // passed as (null, value), any other as (value, null).
                    StartCoroutine(ProjectUrlCallback(isScriptRun ? null : barCodeValue, isScriptRun ? barCodeValue : null));
                    StartCoroutine(StopCamera(() => { }));
                }
                else
                {
                    RestartTime += Time.realtimeSinceStartup + 1f;
                }
            });
        }

        private bool IsScriptRunQRCode(string barCodeValue)
        {
            return barCodeValue.Contains("mixes/mixscript");
        }

        private bool IsCorrectQRCode(string barCodeValue)
        {
            return true;
        }

        // Update is called once per frame
        void Update()
        {
            if (BarcodeScanner != null)
            {
                BarcodeScanner.Update();
            }

            //Check if we need to re-initiate scan QR Code
            if (RestartTime != 0 && RestartTime < Time.realtimeSinceStartup)
            {
                StartScanner();
                RestartTime = 0;
            }
        }

        public void ClickBack()
        {
            StartCoroutine(StopCamera(() => {
                SceneManager.LoadScene("Boot");
            }));
        }

        public IEnumerator StopCamera(Action callback)
        {
            if (BarcodeScanner != null)
            {
                BarcodeScanner.Destroy();
            }

            // Nulling the field stops Update from pumping the scanner and makes later StopCamera
            // calls skip Destroy.
            BarcodeScanner = null;

            // Wait a bit
            yield return new WaitForSeconds(.1f);

            callback();
        }
    }
}
