using System;
using System.Collections;
using System.IO;
using Assets._Project.Scripts.Common.UI;
using ZALVETIX.Common.Controllers;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZALVETIX.Common.Scripting.Loader
{
    /// <summary>
    /// Scans the project file for an api key, then returns the thetamix menu for that key
    /// </summary>
    public class ApiKeyProjectLoader : MonoBehaviour, IProjectLoader
    {
        //Constants
        private string baseUrl = Config.BaseUrl + "/api/mixes/menu?api-key=";

        /// <summary>
        /// The launch file takes priority over the API key. If neither file exists, the callback is
        /// never started and nothing loads.
        /// </summary>
        public void LoadProject(Func<string, string, IEnumerator> projectUrlCallback)
        {
            // Since the API data is gone - try the launch file first
            var scriptFilePath = Path.Combine(Application.dataPath, "launch-file.txt");
            if (File.Exists(scriptFilePath))
            {
                var scriptFile = File.ReadAllText(scriptFilePath);
                // The file text goes in the second (auto-run) slot with a null base URL, so no
                // menu is fetched.
                StartCoroutine(projectUrlCallback(null, scriptFile));
                return;
            }

            var apiKeyFilePath = Path.Combine(Application.dataPath, "api-key.txt");
            if (File.Exists(apiKeyFilePath))
            {
                var apiFile = File.ReadAllText(apiKeyFilePath);
                // The key text is appended untrimmed, so any trailing newline in the file ends up
                // in the query string.
                StartCoroutine(projectUrlCallback(baseUrl + apiFile, null));
            }
        }
    }
}
