using System;
using UnityEngine;

namespace ZALVETIX.Common.UI.InScriptMenu {
    public interface IInScriptMenu {
        void AddImageMenuItem(Texture2D image, Action action);
    }
}
