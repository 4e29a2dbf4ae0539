/*
 * Wraps a script's source text, set once through the constructor and read-only from outside.
 */
using UnityEngine;

namespace ZALVETIX.Common.Scripting
{
    internal class JsScriptBase
    {
        public JsScriptBase(string script)
        {
            RawScript = script;
        }

        //Actual script source
        public string RawScript { get; private set; }
    }
}
