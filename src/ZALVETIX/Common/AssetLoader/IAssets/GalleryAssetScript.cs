/*
 * Shows a gallery of images on a quad it creates under itself, starting with the first image.
 * SetDependencies registers it with the gesture manager, and from then on each click on that quad
 * moves to the next image, wrapping after the last.
 */
using ZALVETIX.Common.Input;
using ZALVETIX.Common.Input.Utility;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader.IAssets
{
    public class GalleryAssetScript : MonoBehaviour, IGameObjectClickListener
    {
        private ImageAsset[] Images { get; set; }

        private int Index { get; set; }

        private GameObject Display { get; set; }

        public void SetDependencies(GestureManager gestures)
        {
            gestures.AddGameObjectClickListener(this);
        }

        public void Initialize(ImageAsset[] images)
        {
            Images = images;
            Display = GameObject.CreatePrimitive(PrimitiveType.Quad);
            Display.name = "GalleryImage";
            Display.transform.SetParent(transform, false);
            Show(0);
        }

        private void Show(int index)
        {
            // The modulo wraps the index: with 3 images, index 3 becomes 0. At least one image is
            // needed, since a zero length divides by zero.
            Index = index % Images.Length;
            ImageAsset.ShowImage(Display, Images[Index].Image);
        }

        public void OnGameObjectClicked(GameObject obj)
        {
            if (obj == Display) Show(Index + 1);
        }

        public void OnGameObjectClickDown(GameObject obj)
        {
        }

        public void OnGameObjectClickUp(GameObject obj)
        {
        }

        public void OnEmptyClick()
        {
        }
    }
}
