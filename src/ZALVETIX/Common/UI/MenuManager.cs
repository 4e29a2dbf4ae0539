/*
 * Passes menu items, each a name with its action, on to a platform-specific menu given at
 * construction.
 */
using System;

namespace ZALVETIX.Common.UI {
    public class MenuManager {
        private readonly IPlatformDependentMenu _menu;

        public MenuManager(IPlatformDependentMenu menu) {
            _menu = menu;
        }

        public void AddMenuItem(string menuItemName, Action action) {
            _menu.AddMenuItem(menuItemName, action);
        }
    }
}
