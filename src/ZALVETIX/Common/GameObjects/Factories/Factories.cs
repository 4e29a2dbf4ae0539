/*
 * Six named factories, each passing its prefab to PrefabFactory and adding nothing else, so each
 * one's Create returns an active clone of its own prefab.
 */
using UnityEngine;

namespace ZALVETIX.Common.GameObjects.Factories
{
    public class ExhibitBoxFactory : PrefabFactory
    {
        public ExhibitBoxFactory(GameObject prefab) : base(prefab) { }
    }

    public class InScriptMenuFactory : PrefabFactory
    {
        public InScriptMenuFactory(GameObject prefab) : base(prefab) { }
    }

    public class PortableMenuFactory : PrefabFactory
    {
        public PortableMenuFactory(GameObject prefab) : base(prefab) { }
    }

    public class PortableMenuItemFactory : PrefabFactory
    {
        public PortableMenuItemFactory(GameObject prefab) : base(prefab) { }
    }

    public class ScriptMenuItemFactory : PrefabFactory
    {
        public ScriptMenuItemFactory(GameObject prefab) : base(prefab) { }
    }

    public class ScriptPageFactory : PrefabFactory
    {
        public ScriptPageFactory(GameObject prefab) : base(prefab) { }
    }
}
