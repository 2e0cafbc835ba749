/*
 * Converts the game's collections to and from JSONObject trees, with one ToJson and one FromJson
 * overload per collection shape. ToJson builds a JSON array for lists and sets and a JSON object
 * for string-keyed maps, calling item.ToJson for IJsonable values and turning a null collection
 * into JSONObject.nullJO. FromJson fills an existing collection in place: it clears the target
 * first, then reads array entries by index or object entries by walking keys and list together.
 * Nested shapes reuse the simpler overloads, as the map of long lists calls the List<long> pair
 * for each value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dralerio.Utilities
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Each element becomes its own ToJson result in list order; an empty list gives an empty
        /// array, a null list gives nullJO.
        /// </summary>
        public static JSONObject ToJson<T>(this List<T> list) where T : IJsonable
        {
            if (list == null) return JSONObject.nullJO;
            return new JSONObject(list.Select(item => item.ToJson()).ToArray());
        }

        /// <summary>
        /// Each long is wrapped in a numeric JSONObject; FromJson(List&lt;long&gt;) reads them back
        /// through the node's i field.
        /// </summary>
        public static JSONObject ToJson(this List<long> list)
        {
            if (list == null) return JSONObject.nullJO;
            return new JSONObject(list.Select(item => new JSONObject(item)).ToArray());
        }

        /// <summary>
        /// Each string becomes a string node via CreateStringObject, which
        /// FromJson(List&lt;string&gt;) reads back from str.
        /// </summary>
        public static JSONObject ToJson(this List<string> list)
        {
            if (list == null) return JSONObject.nullJO;
            return new JSONObject(list.Select(JSONObject.CreateStringObject).ToArray());
        }

        /// <summary>
        /// Array order follows the HashSet's enumeration order, which is unspecified, so it may
        /// differ from insertion order.
        /// </summary>
        public static JSONObject ToJson(this HashSet<string> set)
        {
            if (set == null) return JSONObject.nullJO;
            return new JSONObject(set.Select(JSONObject.CreateStringObject).ToArray());
        }

        public static JSONObject ToJson<T>(this Dictionary<string, T> dictionary) where T : IJsonable
        {
            if (dictionary == null) return JSONObject.nullJO;
            // The lambda fills the new node: it sets the type to OBJECT and starts keys and list
            // empty with room for every entry before the AddField calls.
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    // Each value is written as a nested node from its own ToJson, under the
                    // dictionary key.
                    json.AddField(item.Key, item.Value.ToJson());
                }
            });
        }
        public static JSONObject ToJson(this Dictionary<string, List<long>> dictionary)
        {
            if (dictionary == null) return JSONObject.nullJO;
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    // Each value list becomes a nested array through ToJson(List<long>); a null
                    // list value becomes nullJO.
                    json.AddField(item.Key, item.Value.ToJson());
                }
            });
        }
        public static JSONObject ToJson(this Dictionary<string, int> dictionary)
        {
            if (dictionary == null) return JSONObject.nullJO;
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    json.AddField(item.Key, item.Value);
                }
            });
        }
        public static JSONObject ToJson(this Dictionary<string, float> dictionary)
        {
            if (dictionary == null) return JSONObject.nullJO;
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    json.AddField(item.Key, item.Value);
                }
            });
        }
        /// <summary>
        /// SortedList enumerates in key order, so the keys are written sorted, unlike the
        /// Dictionary overloads.
        /// </summary>
        public static JSONObject ToJson(this SortedList<string, int> dictionary)
        {
            if (dictionary == null) return JSONObject.nullJO;
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    json.AddField(item.Key, item.Value);
                }
            });
        }
        public static JSONObject ToJson(this SortedList<string, bool> dictionary)
        {
            if (dictionary == null) return JSONObject.nullJO;
            return new JSONObject(json => {
                json.type = JSONObject.Type.OBJECT;
                json.keys = new List<string>(dictionary.Count);
                json.list = new List<JSONObject>(dictionary.Count);
                foreach (var item in dictionary)
                {
                    json.AddField(item.Key, item.Value);
                }
            });
        }

        public static void FromJson<T>(this List<T> list, JSONObject json) where T : IJsonable, new()
        {
            // Clearing comes before the nullJO check, so a nullJO node leaves the list empty
            // rather than keeping old items.
            list.Clear();
            if (json == JSONObject.nullJO) return;

            for (int i = 0; i < json.Count; i++)
            {
                var jsonItem = json[i];
                // A fresh T per array entry, built with the parameterless constructor, reads its
                // own node.
                T item = new T();
                item.FromJson(jsonItem);
                list.Add(item);
            }
        }
        public static void FromJson(this List<long> list, JSONObject json)
        {
            list.Clear();
            if (json == JSONObject.nullJO) return;

            for (int i = 0; i < json.Count; i++)
            {
                var jsonItem = json[i];
                list.Add(jsonItem.i);
            }
        }
        public static void FromJson(this List<string> list, JSONObject json)
        {
            list.Clear();
            if (json == JSONObject.nullJO) return;

            for (int i = 0; i < json.Count; i++)
            {
                var jsonItem = json[i];
                list.Add(jsonItem.str);
            }
        }
        /// <summary>
        /// The set drops repeated strings, so an array with duplicates comes back with fewer
        /// entries.
        /// </summary>
        public static void FromJson(this HashSet<string> set, JSONObject json)
        {
            set.Clear();
            if (json == JSONObject.nullJO) return;

            for (int i = 0; i < json.Count; i++)
            {
                var jsonItem = json[i];
                set.Add(jsonItem.str);
            }
        }
        /// <summary>
        /// Walks keys and list by the same index. Duplicate keys make Dictionary.Add throw. A null
        /// node, nullJO or one read back from a save, leaves the target empty.
        /// </summary>
        public static void FromJson<T>(this Dictionary<string, T> dictionary, JSONObject json) where T : IJsonable, new()
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                // Relies on keys and list having the same length and order, pairing keys[i] with
                // list[i].
                var jsonItem = json.list[i];
                T item = new T();
                item.FromJson(jsonItem);
                dictionary.Add(key, item);
            }
        }
        public static void FromJson(this Dictionary<string, List<long>> dictionary, JSONObject json)
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                var jsonItem = json.list[i];
                // Each key gets a new list filled by FromJson(List<long>), so no list instance is
                // shared between keys.
                List<long> item = new List<long>();
                item.FromJson(jsonItem);
                dictionary.Add(key, item);
            }
        }
        public static void FromJson(this Dictionary<string, int> dictionary, JSONObject json)
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                var jsonItem = json.list[i];
                // The number is read through i and narrowed to int; outside int range the default
                // unchecked cast wraps.
                dictionary.Add(key, (int)jsonItem.i);
            }
        }
        public static void FromJson(this Dictionary<string, float> dictionary, JSONObject json)
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                var jsonItem = json.list[i];
                dictionary.Add(key, jsonItem.f);
            }
        }
        public static void FromJson(this SortedList<string, int> dictionary, JSONObject json)
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                var jsonItem = json.list[i];
                // SortedList.Add also throws on a duplicate key and keeps entries ordered by key
                // as they go in.
                dictionary.Add(key, (int)jsonItem.i);
            }
        }
        public static void FromJson(this SortedList<string, bool> dictionary, JSONObject json)
        {
            dictionary.Clear();
            if (json.type == JSONObject.Type.NULL) return;

            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                var jsonItem = json.list[i];
                dictionary.Add(key, jsonItem.b);
            }
        }
    }
}
