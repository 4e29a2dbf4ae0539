using System.Collections;
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace ZALVETIX.Common.UI {
    public interface IScriptPage {
        void SetScript(Script script);
        void SetBaseScriptMenu(IPlatformDependentScriptMenu menu);
        MonoBehaviour GetMonoBehaviour();
        IEnumerator PerformDisplayTransition(Vector3 startScale);
        void RunScript();
    }
}
