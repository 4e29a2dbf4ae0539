/*
 * Desktop action that switches desktop input between free and fixed mouse modes.
 */
using System.Collections.Generic;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Desktop.Input;

namespace ZALVETIX.Common.Scripting.MultiPlatformActions
{
    public class SetMouseFreeAction : MultiPlatformAction
    {
        public override System.Action Desktop(Dictionary<string, object> parameters = null)
        {
            // Parameters must hold a bool "free" and a GestureManager "gestures"; they are read
            // when the action is built, and non-desktop input is ignored when it runs.
            var free = (bool)parameters["free"];
            var gestures = (GestureManager)parameters["gestures"];

            return () =>
            {
                if (!(gestures._input is DesktopInput input)) return;
                input.SetInputMode(free ? DesktopInput.DesktopInputMode.Free : DesktopInput.DesktopInputMode.Fixed);
            };
        }
    }
}
