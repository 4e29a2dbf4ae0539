/*
 * Callbacks a gesture manager sends for a press, a release, a completed click and a click on
 * nothing.
 */
using UnityEngine;

namespace ZALVETIX.Common.Input
{
    public interface IGameObjectClickListener
    {
        void OnGameObjectClicked(GameObject obj);

        void OnGameObjectClickDown(GameObject obj);

        void OnGameObjectClickUp(GameObject obj);

        void OnEmptyClick();
    }
}
