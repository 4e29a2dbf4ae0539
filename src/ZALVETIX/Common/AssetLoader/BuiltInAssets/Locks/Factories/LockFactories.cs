/*
 * One PrefabFactory subclass per lock and button prefab, each only passing its prefab to the base
 * constructor. The distinct types let a lookup by exact type, such as DesktopStart.Inject, pick
 * one factory from the list; a lookup by plain PrefabFactory matches every one of them.
 */
using ZALVETIX.Common.GameObjects.Factories;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks.Factories
{
    public class ColorButtonFactory : PrefabFactory
    {
        /// <summary>
        /// Which prefab a factory holds is decided by its caller; DesktopPrefabs passes button
        /// factories bare named roots.
        /// </summary>
        public ColorButtonFactory(GameObject prefab) : base(prefab) { }
    }

    public class ColorCombinationLockFactory : PrefabFactory
    {
        public ColorCombinationLockFactory(GameObject prefab) : base(prefab) { }
    }

    public class DirectionButtonFactory : PrefabFactory
    {
        public DirectionButtonFactory(GameObject prefab) : base(prefab) { }
    }

    public class DirectionCombinationLockFactory : PrefabFactory
    {
        public DirectionCombinationLockFactory(GameObject prefab) : base(prefab) { }
    }

    public class FreeTypeLockFactory : PrefabFactory
    {
        /// <summary>
        /// DesktopPrefabs passes this factory a lock root with no buttons.
        /// </summary>
        public FreeTypeLockFactory(GameObject prefab) : base(prefab) { }
    }

    public class LetterButtonFactory : PrefabFactory
    {
        public LetterButtonFactory(GameObject prefab) : base(prefab) { }
    }

    public class NumberButtonFactory : PrefabFactory
    {
        public NumberButtonFactory(GameObject prefab) : base(prefab) { }
    }

    public class NumberCombinationLockFactory : PrefabFactory
    {
        public NumberCombinationLockFactory(GameObject prefab) : base(prefab) { }
    }

    public class ShapeButtonFactory : PrefabFactory
    {
        public ShapeButtonFactory(GameObject prefab) : base(prefab) { }
    }

    public class ShapeCombinationLockFactory : PrefabFactory
    {
        /// <summary>
        /// DesktopPrefabs passes this factory a root carrying the base Lock component.
        /// </summary>
        public ShapeCombinationLockFactory(GameObject prefab) : base(prefab) { }
    }
}
