/*
 * Creates a delegate for a static method, building its Func or Action type from the parameter
 * types followed by the return type.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ZALVETIX.Common.Scripting
{
    public static class MethodInfoExtensions
    {
        public static System.Delegate CreateDelegate(this MethodInfo method)
        {
            return System.Delegate.CreateDelegate(Expression.GetDelegateType(method.GetParameters().Select(p => p.ParameterType).Concat(new[] { method.ReturnType }).ToArray()), null, method);
        }
    }




}
