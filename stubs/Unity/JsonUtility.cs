// Stand-in for the Unity engine (UnityEngine): JsonUtility over System.Text.Json, public fields only as Unity serialises them.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Compact = Options(false), Pretty = Options(true);

        private static JsonSerializerOptions Options(bool pretty)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                for (int i = info.Kind == JsonTypeInfoKind.Object ? info.Properties.Count - 1 : -1; i >= 0; i--)
                {
                    var field = info.Properties[i].AttributeProvider as FieldInfo;
                    if (field == null || field.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
                }
            });
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, TypeInfoResolver = resolver,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals };
        }

        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Compact);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Compact);
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, Compact);
    }
}
