using System;
using System.Collections;
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace ZALVETIX.Common.UI {
    public interface IScriptMenuItem {
        void SetScript(Script script);
        Script GetScript();
        Transform GetTransform();
        IEnumerator Minimize(Action callback);
        GameObject GetRunButton();
    }
}
