/*
 * Animates the script menu between views with coroutines run on scene objects.
 * TiledScriptsToSingleScriptPage gathers the tiles onto the chosen item, then creates a script
 * page there, gives it the item's script and the menu, hides the item and starts the page's own
 * display transition. MinimizeOthersThenDisappear minimizes every other menu item, waits for all
 * of them plus half a second, then calls back. Both count finished child coroutines to know when
 * to continue.
 */
using System.Collections;
using ZALVETIX.Common.Collections;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Desktop.UI;
using UnityEngine;

namespace ZALVETIX.Common.UI.Effects {
    public class MenuTransitions {
        public static void TiledScriptsToSingleScriptPage(IPlatformDependentScriptMenu menu, ObjectCollection objectCollection, GameObject scriptMenuItem, ScriptPageFactory factory) {
            GameObject scriptPageObject = null;
            float speed = 8f;
            objectCollection.StartCoroutine(
                MoveAllTilesToOneTile(objectCollection, scriptMenuItem,
                    speed, () => {
                        scriptPageObject = factory.Create();
                        scriptPageObject.transform.position = scriptMenuItem.transform.position;
                        // Doubling the page position and subtracting the camera's gives a point as
                        // far beyond the page as the camera is in front of it, at camera height.
                        // For example, camera (0,1,0) and page (0,1,2) give (0,1,4), so the page's
                        // forward points away from the camera.
                        var targetForward = scriptPageObject.transform.position * 2 - Camera.main.transform.position;
                        targetForward.y = Camera.main.transform.position.y;
                        scriptPageObject.transform.LookAt(targetForward);
                        var scriptPage = scriptPageObject.GetComponent<IScriptPage>();
                        scriptPage.SetScript(scriptMenuItem.GetComponent<IScriptMenuItem>().GetScript());
                        scriptPage.SetBaseScriptMenu(menu);
                        scriptMenuItem.SetActive(false);
                        scriptPageObject.transform.parent = objectCollection.transform;
                        // The page starts its display transition from the hidden item's local
                        // scale.
                        scriptPage.GetMonoBehaviour().StartCoroutine(scriptPage.PerformDisplayTransition(scriptMenuItem.transform.localScale));
                    }
                )
            );
        }

        private static IEnumerator MoveAllTilesToOneTile(ObjectCollection objectCollection,
            GameObject scriptMenuItem, float speed,
            System.Action callback) {
            int doneCount = 0;
            int numToDo = 0;
            var children = objectCollection.transform.GetComponentsInChildren<IScriptMenuItem>();
            foreach (IScriptMenuItem child in children) {
                Transform childTransform = child.GetTransform();
                // Only direct children of the collection and the chosen item move; nested items
                // stay in place.
                if (childTransform.parent != objectCollection.transform &&
                    childTransform != scriptMenuItem.transform) {
                    continue;
                }

                Vector3 from = childTransform.position;
                // Subtracting forward times -0.1 puts the target 0.1 units in front of the chosen
                // item along its forward axis.
                Vector3 to = scriptMenuItem.transform.position -
                             scriptMenuItem.transform.forward * -0.1f;
                numToDo++;
                objectCollection.StartCoroutine(GameObjectUtility.MoveFromTo(childTransform, from, to,
                    speed, () => { doneCount++; }));
            }

            // Each move reports completion through the counter; with nothing to move, numToDo is 0
            // and the callback runs without waiting.
            while (doneCount < numToDo) {
                yield return new WaitForFixedUpdate();
            }

            callback();
        }

        public static void SingleScriptPageToTiledScripts(ObjectCollection objectCollection, GameObject scriptPageObject) {
        }

        public static void MinimizeOthersThenDisappear(DesktopScriptMenu desktopScriptMenu, ObjectCollection objectCollection, GameObject scriptMenuItem, System.Action callback) {
            desktopScriptMenu.StartCoroutine(MinimizeOtherScripts(desktopScriptMenu, objectCollection, scriptMenuItem, callback));
        }

        public static IEnumerator MinimizeOtherScripts(DesktopScriptMenu desktopScriptMenu, ObjectCollection objectCollection, GameObject scriptMenuItem,
            System.Action callback) {
            int doneCount = 0;
            int numToDo = 0;
            var children = objectCollection.transform.GetComponentsInChildren<IScriptMenuItem>();
            foreach (IScriptMenuItem child in children) {
                Transform childTransform = child.GetTransform();
                // Unlike the tile move, nested items are included; only the collection itself and
                // the chosen item are skipped.
                if (childTransform == objectCollection.transform
                    || childTransform == scriptMenuItem.transform) {
                    continue;
                }
                numToDo++;
                objectCollection.StartCoroutine(child.Minimize(() => {
                    doneCount++;
                }));
            }

            while (doneCount < numToDo) {
                yield return new WaitForFixedUpdate();
            }

            // An extra half-second pause follows the last minimize before the callback runs.
            yield return new WaitForSeconds(.5f);
            callback();
        }
    }
}
