/*
 * Clones one prefab on demand and activates each clone, so a clone runs even when the prefab
 * itself is stored inactive.
 */
using UnityEngine;

namespace ZALVETIX.Common.GameObjects.Factories
{
    public class PrefabFactory
    {
        private GameObject Prefab { get; }

        public PrefabFactory(GameObject prefab)
        {
            Prefab = prefab;
        }

        public GameObject Create()
        {
            var instance = Object.Instantiate(Prefab);
            instance.SetActive(true);
            return instance;
        }
    }
}
