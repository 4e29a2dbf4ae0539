using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class ExhibitBox : MonoBehaviour
    {
        public GameObject Object { get; private set; }

        public bool Editable { get; private set; }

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
