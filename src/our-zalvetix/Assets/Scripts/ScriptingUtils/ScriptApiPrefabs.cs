/*
 * Provides static methods that build combination locks with a given answer, so script-facing code
 * can create locks without a reference to this component. Zenject injects the factories into
 * static fields through SetDependencies, and Awake publishes the cursor prefab assigned in the
 * inspector as a static property. These static members are shared by every instance, so the last
 * instance injected, or awakened with a prefab, wins. The New methods work only after injection
 * has happened.
 */
using ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks;
using ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks.Factories;
using UnityEngine;
using Zenject;

namespace ZALVETIX.Common.Scripting.API
{
    public class ScriptApiPrefabs : MonoBehaviour
    {
        public static GameObject DefaultCursorPrefabStatic { get; private set; }
        public GameObject DefaultCursorPrefab;

        private static ColorButtonFactory ColorButtonFactory;
        private static ColorCombinationLockFactory ColorCombinationLockFactory;
        private static DirectionButtonFactory DirectionButtonFactory;
        private static DirectionCombinationLockFactory DirectionCombinationLockFactory;
        private static FreeTypeLockFactory FreeTypeLockFactory;
        private static LetterButtonFactory LetterButtonFactory;
        private static NumberButtonFactory NumberButtonFactory;
        private static NumberCombinationLockFactory NumberCombinationLockFactory;
        private static ShapeButtonFactory ShapeButtonFactory;
        private static ShapeCombinationLockFactory ShapeCombinationLockFactory;

        void Awake()
        {
            // swap out cursor prefab for api method
            if (DefaultCursorPrefab != null)
            {
                // An instance with no prefab assigned leaves any earlier static value in place.
                DefaultCursorPrefabStatic = DefaultCursorPrefab;
            }
        }

        /// <summary>
        /// Zenject calls this after construction; until it runs, every static factory field is
        /// null.
        /// </summary>
        [Inject]
        public void SetDependencies(ColorButtonFactory colorButtonFactory, ColorCombinationLockFactory colorCombinationLockFactory, DirectionButtonFactory directionButtonFactory, DirectionCombinationLockFactory directionCombinationLockFactory, FreeTypeLockFactory freeTypeLockFactory, LetterButtonFactory letterButtonFactory, NumberButtonFactory numberButtonFactory, NumberCombinationLockFactory numberCombinationLockFactory, ShapeButtonFactory shapeButtonFactory, ShapeCombinationLockFactory shapeCombinationLockFactory)
        {
            ColorButtonFactory = colorButtonFactory;
            ColorCombinationLockFactory = colorCombinationLockFactory;
            DirectionButtonFactory = directionButtonFactory;
            DirectionCombinationLockFactory = directionCombinationLockFactory;
            FreeTypeLockFactory = freeTypeLockFactory;
            LetterButtonFactory = letterButtonFactory;
            NumberButtonFactory = numberButtonFactory;
            NumberCombinationLockFactory = numberCombinationLockFactory;
            ShapeButtonFactory = shapeButtonFactory;
            ShapeCombinationLockFactory = shapeCombinationLockFactory;
        }

        /// <summary>
        /// Creates a lock from its factory and stores the answer string on the new object's
        /// NumberCombinationLock component; the direction and text variants below follow the same
        /// pattern with their own component types.
        /// </summary>
        public static GameObject NewNumberLock(string answer)
        {
            GameObject lgo = NumberCombinationLockFactory.Create();
            lgo.GetComponent<NumberCombinationLock>().CorrectAnswer = answer;
            return lgo;
        }

        public static GameObject NewDirectionLock(string answer)
        {
            GameObject go = DirectionCombinationLockFactory.Create();
            go.GetComponent<DirectionCombinationLock>().CorrectAnswer = answer;
            return go;
        }

        public static GameObject NewTextLock(string answer)
        {
            GameObject go = FreeTypeLockFactory.Create();
            go.GetComponent<FreeTypeLock>().CorrectAnswer = answer;
            return go;
        }

        public static GameObject NewColorLock(string answer)
        {
            GameObject go = ColorCombinationLockFactory.Create();
            // The color lock takes its answer through SetAnswer, not through a direct
            // CorrectAnswer assignment.
            go.GetComponent<ColorCombinationLock>().SetAnswer(answer);
            return go;
        }
    }
}
