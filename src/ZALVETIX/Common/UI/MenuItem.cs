/*
 * Declares an empty Unity component and an empty event-arguments type; neither adds members to its
 * base class.
 */
using UnityEngine;

namespace ZALVETIX.Common.UI {
    public class EventItem : MonoBehaviour {
    }

    public class EventActionArgs : System.EventArgs {
    }
}
