/*
 * Contract for loaders that report a project through a callback taking two strings and returning a
 * coroutine.
 */
using System;
using System.Collections;

namespace ZALVETIX.Common.Scripting.Loader
{
    public interface IProjectLoader
    {
        void LoadProject(Func<string, string, IEnumerator> projectUrlCallback);
    }
}
