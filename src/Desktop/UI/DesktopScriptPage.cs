/*
 * Shows one script as a page with a thumbnail area and a cover over it. SetScript stores the
 * script and textures both objects from its thumbnail. PerformDisplayTransition grows the page
 * from a given scale, then collapses the cover sideways to reveal the thumbnail. RunScript shrinks
 * the page to zero width and only then asks BaseScriptMenu to run the stored script, so
 * BaseScriptMenu must be set before RunScript is called.
 */
using System.Collections;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.UI;
using ZALVETIX.GameObjects.Utility;
using UnityEngine;
using Debug = System.Diagnostics.Debug;
using Zenject;

namespace ZALVETIX.Desktop.UI
{
    public class DesktopScriptPage : MonoBehaviour, IScriptPage
    {
        public GameObject ThumbnailCover;
        public GameObject ThumbnailArea;

        public Script Script { get; private set; }
        public IPlatformDependentScriptMenu BaseScriptMenu { get; set; }

        public void RunScript()
        {
            // The menu call is deferred until the sideways shrink has finished.
            StartCoroutine(PerformRunScriptTransition(() => BaseScriptMenu.RunScript(Script)));
        }

        // Convenience method so that transition can easily switch based on where it's called
        private IEnumerator PerformRunScriptTransition(System.Action onFinishAction)
        {
            yield return transform.ScaleSidewaysFromTo(transform.localScale.x, 0f, 25f);
            onFinishAction.Invoke();
        }

        public void SetScript(Script script)
        {
            Script = script;
            ThumbnailCover.GetComponent<Renderer>().material = MaterialUtility.GetNewTexturedMaterial(Script.Thumbnail);
            var material = MaterialUtility.GetNewTexturedMaterial(Script.Thumbnail);
            // This is the height-to-width ratio; multiplying by 1.0f forces float division of the
            // integer sizes, so a 512 by 256 thumbnail gives 0.5 rather than 0.
            var newHeight = Script.Thumbnail.height * 1.0f / (Script.Thumbnail.width * 1.0f);
            ThumbnailArea.GetComponent<Renderer>().material = material;

            // The ratio goes in the y component, with x left at 1 and both offsets at 0.
            ThumbnailArea.GetComponent<Renderer>().material.SetVector("_TextureScaleOffset", new Vector4(1f, newHeight * 1.0f, 0f, 0f));
        }

        public MonoBehaviour GetMonoBehaviour()
        {
            return this;
        }

        /// <summary>
        /// Does the work needed to create the necessary aesthetic effects for when the
        /// Script Page opens itself.
        /// </summary>
        /// <param name="startScale">The scale that the page should start at</param>
        public IEnumerator PerformDisplayTransition(Vector3 startScale)
        {
            // The end scale is captured before being overwritten, so the page grows back to its
            // configured size.
            var endScale = transform.localScale;
            transform.localScale = startScale;
            yield return transform.ScaleFromTo(startScale, endScale, 25);
            // Because the yields are sequential, the cover only starts collapsing after the page
            // has finished growing.
            yield return ThumbnailCover.transform.ScaleSidewaysFromTo(ThumbnailCover.transform.localScale.x, 0f, 20f);
        }

        public void SetBaseScriptMenu(IPlatformDependentScriptMenu menu)
        {
            BaseScriptMenu = menu;
        }
    }
}
