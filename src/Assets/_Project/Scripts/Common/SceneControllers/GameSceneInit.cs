/*
 * When the scene starts, sets the main camera to clear to a solid colour and hands one script to
 * the serialized ScriptManager. The script is either a built-in autorun script, whose
 * setup/start/update functions are empty and which includes thetamix.js from the configured base
 * URL, or the current script held by PersistentSettings.
 */
using Core.Utilities;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace Assets._Project.Scripts.Common.SceneControllers
{
    public class GameSceneInit : Singleton<GameSceneInit>
    {
        public ScriptManager scriptManager;
        public bool runDefaultScript;
        public string defaultScript = @"function setup(){} function start(){} function update(){}";
        // Use this for initialization
        void Start()
        {
            Camera.main.clearFlags = CameraClearFlags.Color;

            Script script = null;
            // The inspector flag chooses the built-in script over the one stored in
            // PersistentSettings.
            if (runDefaultScript)
            {
                script = new Script
                {
                    Name = "Autorun",
                    Author = "Autorun",
                    Description = "Autorun",
                    Version = 1.0F,
                    Url = null,
                    Javascript = defaultScript,
                    Includes = new[] { ZALVETIX.Common.Controllers.Config.BaseUrl + "/thetamix.js" }
                };
            }
            else
            {
                script = Singleton<PersistentSettings>.Instance.CurrentScript;
            }

            // The script is passed on as it is, even when PersistentSettings holds none.
            scriptManager.RunScript(script);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
