/*
 * Declares an empty internal class with no fields or methods, so it holds no state.
 */
using UnityEngine;

namespace Assets._Project.Scripts.Common.Scripting.Templates {
    class ScriptTemplate {
    }
}
