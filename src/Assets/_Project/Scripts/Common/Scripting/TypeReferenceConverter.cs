/*
 * Jint type converter that lets a script pass a type reference where a host method expects a
 * System.Type; every other conversion goes to the default converter.
 */
using System;
using Jint;
using Jint.Runtime.Interop;

namespace ZALVETIX.Common.Scripting {
    public class TypeReferenceConverter : DefaultTypeConverter {
        public TypeReferenceConverter(Engine engine) : base(engine) {
        }

        public override bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted) {
            // Only a delegate whose Target is a TypeReference qualifies, and its ReferenceType
            // becomes the result.
            if (type == typeof(Type) && value is Delegate { Target: TypeReference reference }) {
                converted = reference.ReferenceType;
                return true;
            }

            return base.TryConvert(value, type, formatProvider, out converted);
        }
    }
}
