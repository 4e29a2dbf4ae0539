using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.Loader
{
    /// <summary>
    /// Just directly gets the theta-mix menu from the web-site
    /// </summary>
    public class StaticProjectLoader : MonoBehaviour, IProjectLoader
    {
        public void LoadProject(Func<string, string, IEnumerator> projectUrlCallback)
        {
            var url = Controllers.Config.BaseUrl + "/api/mixes/menu?api-key=<API_KEY>";


            StartCoroutine(projectUrlCallback(url, null));
        }
    }
}
