// Stand-in for Unity: JsonUtility (public and [SerializeField] fields of [Serializable] types, arrays and lists; enums as numbers).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's JsonUtility on top of System.Text.Json. A resolver modifier trims each
    /// object contract to public fields and [SerializeField] private fields of supported types. The
    /// two option sets differ only in indentation.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = Options(false);
        private static readonly JsonSerializerOptions pretty = Options(true);

        private static JsonSerializerOptions Options(bool indented)
        {
            JsonSerializerOptions o = new JsonSerializerOptions
            {
                IncludeFields = true,
                IgnoreReadOnlyFields = true,
                WriteIndented = indented,
                IndentSize = 4,
                AllowTrailingCommas = true,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
            };
            return o;
        }

        // Fields absent from the text keep the values the type's constructor gave them.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(json, compact);
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        // Keeps only what the engine serializes: public fields and [SerializeField] private ones of supported types.
        private static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsNotSerialized || !Supported(f.FieldType))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            for (Type k = info.Type; k != null && k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType) && HasSerializeField(f))
                    {
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = o => f.GetValue(o);
                        p.Set = (o, v) => f.SetValue(o, v);
                        info.Properties.Add(p);
                    }
                }
            }
            if (info.CreateObject == null && !info.Type.IsAbstract && !info.Type.IsValueType)
            {
                Type t = info.Type;
                try
                {
                    info.CreateObject = () => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? Activator.CreateInstance(t, true)
                        : RuntimeHelpers.GetUninitializedObject(t);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private static bool HasSerializeField(FieldInfo f)
        {
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                if (a.AttributeType.Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Unlike Unity, which does not serialize nested containers, this stub accepts
                // arrays or lists of arrays or lists, so int[][] and List<List<int>> are written
                // and read here.
                return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Supported(t.GetGenericArguments()[0]);
            }
            // Fields holding a UnityEngine.Object are dropped in this stub, while Unity's
            // JsonUtility writes them as instance IDs.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface)
            {
                return false;
            }
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }
    }
}
