using System;
using ZALVETIX.Common.UI;
using UnityEngine;

namespace ZALVETIX.Desktop.UI
{
    public class DesktopMenu : MonoBehaviour, IPlatformDependentMenu
    {
        // Use this for initialization
        private void Start()
        {
        }

        #region Implementation of IMenu

        public void AddMenuItem(string menuItemName, Action action)
        {
            throw new NotImplementedException();
        }

        public void RemoveMenuItem(string menuItemName)
        {
            throw new NotImplementedException();
        }

        public void ClearMenu()
        {
            throw new NotImplementedException();
        }

        public void ShowMenu(bool showMenu)
        {
            throw new NotImplementedException();
        }

        #endregion Implementation of IMenu
    }
}
