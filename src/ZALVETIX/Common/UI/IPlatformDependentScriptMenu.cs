using ZALVETIX.Common.Scripting;

namespace ZALVETIX.Common.UI {
    public interface IPlatformDependentScriptMenu {
        void AddScript(Script script);
        void RunScript(Script script);
        void ShowMenu();
        void HideMenu();
        void UpdateLayout();
    }
}
