// Stand-in for Unity's JsonUtility: public and [SerializeField] fields to and from JSON, via System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity's FromJson rejects types derived from UnityEngine.Object, such as
            // MonoBehaviour, with an ArgumentException. This stub has no such check and creates
            // any type through Activator, even one that has only a non-public constructor.
            object o = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonObject node = JsonNode.Parse(json) as JsonObject;
            if (node != null) Fill(node, objectToOverwrite);
        }
        static void Fill(JsonObject node, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!node.TryGetPropertyValue(f.Name, out JsonNode value) || value == null) continue;
                object current = f.GetValue(target);
                if (value is JsonObject child && current != null && !f.FieldType.IsValueType) Fill(child, current);
                else f.SetValue(target, value.Deserialize(f.FieldType, Options));
            }
        }
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                    yield return f;
        }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var node = new JsonObject();
            // Unity's serializer skips field types it does not support, such as dictionaries. This
            // stub passes each field that Fields yields to System.Text.Json, so such fields still
            // appear in the JSON.
            foreach (FieldInfo f in Fields(obj.GetType())) node[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, Options);
            return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
    }
}
