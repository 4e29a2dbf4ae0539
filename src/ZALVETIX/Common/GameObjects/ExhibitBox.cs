/*
 * A box that holds one displayed object at its centre and can show or hide its Controls child to
 * mark itself editable.
 */
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class ExhibitBox : MonoBehaviour
    {
        public GameObject Object { get; private set; }

        public bool Editable { get; private set; }

        // Boxes live under the scene's anchor (saved, removed and destroyed from there)
        private void Awake()
        {
            // If no Anchor exists in the scene, the parent becomes null and the box stays at the
            // root.
            transform.parent = FindObjectOfType<Persistence.Anchor>()?.transform;
        }

        public void SetObject(GameObject obj)
        {
            Object = obj;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
        }

        public void SetEditable(bool editable)
        {
            Editable = editable;
            var controls = transform.Find("Controls");
            if (controls != null)
            {
                controls.gameObject.SetActive(editable);
            }
        }
    }
}
