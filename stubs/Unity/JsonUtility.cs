// Stand-in for the Unity engine (UnityEngine): JsonUtility over System.Text.Json, public fields only as Unity serialises them.
using System;
using System.Collections;
using System.Linq;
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
                    // Only public fields survive this filter, so a private field that Unity writes
                    // for [SerializeField] is skipped here, and a Dictionary field is written and
                    // read here, where Unity's JsonUtility leaves it out.
                    if (field == null || field.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
                }
                // As in Unity, an array or list field missing from the text comes back empty, not null
                var lists = info.Kind == JsonTypeInfoKind.Object ? info.Properties.Select(p => (FieldInfo)p.AttributeProvider)
                    .Where(f => f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)).ToArray() : new FieldInfo[0];
                if (lists.Length > 0) info.OnDeserialized = obj =>
                {
                    foreach (var f in lists.Where(f => f.GetValue(obj) == null))
                        f.SetValue(obj, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                };
            });
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, TypeInfoResolver = resolver,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals };
        }

        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Compact);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Compact);
    }
}
