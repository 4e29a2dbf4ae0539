// Stand-in for Zenject (dependency injection): the [Inject] marker and ModestTree's IsEmpty; the start program does the injecting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public class InjectAttribute : Attribute { }
}

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }
    }
}
