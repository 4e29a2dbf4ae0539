using System;

namespace ZALVETIX.Common.UI {
    public interface IPlatformDependentMenu {
        void AddMenuItem(string menuItemName, Action action);
        void RemoveMenuItem(string menuItemName);
        void ClearMenu();
        void ShowMenu(bool showMenu);
    }
}
