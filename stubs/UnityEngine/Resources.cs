// Stand-in for UnityEngine (Unity's Resources): loads prefabs from JSON, text and textures from the Resources folder beside the assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture2D : Object
    {
    }

    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// Assets are read from files beside the assembly by extension, checked in order:
        /// .prefab.json, then .json or .txt, then .png. A .png gives an empty Texture2D whose file
        /// is never read, unlike Unity, where textures carry pixel data.
        /// </summary>
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object cached))
                return cached;
            string file = Path.Combine(Folder, path);
            string assetName = Path.GetFileName(path);
            Object asset = null;
            if (File.Exists(file + ".prefab.json"))
            {
                asset = PrefabLoader.Load(File.ReadAllText(file + ".prefab.json"), assetName);
            }
            else if (File.Exists(file + ".json") || File.Exists(file + ".txt"))
            {
                TextAsset text = new TextAsset();
                text.objectName = assetName;
                text.text = File.ReadAllText(File.Exists(file + ".json") ? file + ".json" : file + ".txt");
                asset = text;
            }
            else if (File.Exists(file + ".png"))
            {
                Texture2D texture = new Texture2D();
                texture.objectName = assetName;
                asset = texture;
            }
            if (asset != null)
                cache[path] = asset;
            return asset;
        }

        /// <summary>
        /// This only drops the object from the lookup cache, so the next Load of that path builds a
        /// fresh object; nothing is released, unlike Unity, which frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(cache))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                    cache.Remove(pair.Key);
            }
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }

    static class PrefabLoader
    {
        static Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static GameObject Load(string json, string assetName)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                List<KeyValuePair<Component, JsonProperty>> references = new List<KeyValuePair<Component, JsonProperty>>();
                GameObject root = Build(doc.RootElement, assetName, references);
                foreach (KeyValuePair<Component, JsonProperty> r in references)
                {
                    MemberInfo m = FindMember(r.Key.GetType(), r.Value.Name);
                    SetMember(m, r.Key, Resolve(root, r.Value.Value, MemberType(m)));
                }
                return root;
            }
        }

        #region Objects

        static GameObject Build(JsonElement e, string defaultName, List<KeyValuePair<Component, JsonProperty>> references)
        {
            GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName, false);
            if (e.TryGetProperty("active", out JsonElement active))
                go.activeSelf = active.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag))
                go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            if (e.TryGetProperty("position", out JsonElement position))
                go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3));
            if (e.TryGetProperty("rotation", out JsonElement rotation))
                go.transform.localRotation = Quaternion.Euler((Vector3)Convert(rotation, typeof(Vector3)));
            if (e.TryGetProperty("scale", out JsonElement scale))
                go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3));

            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonProperty cp in components.EnumerateObject())
                {
                    Type type = FindComponentType(cp.Name);
                    Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    foreach (JsonProperty fp in cp.Value.EnumerateObject())
                    {
                        MemberInfo m = FindMember(type, fp.Name);
                        if (m == null)
                            throw new InvalidDataException("Prefab " + defaultName + ": " + type.Name + " has no field " + fp.Name);
                        if (IsReference(MemberType(m)))
                            references.Add(new KeyValuePair<Component, JsonProperty>(c, fp));
                        else
                            SetMember(m, c, Convert(fp.Value, MemberType(m)));
                    }
                }
            }

            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement ce in children.EnumerateArray())
                {
                    GameObject child = Build(ce, "GameObject", references);
                    child.transform.parentTransform = go.transform;
                    go.transform.children.Add(child.transform);
                }
            }
            return go;
        }

        static Type FindComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out Type found))
                return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
                        found = t;
                }
                if (found != null)
                    break;
            }
            if (found == null)
                throw new InvalidDataException("Prefab component type not found: " + name);
            componentTypes[name] = found;
            return found;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                    return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                    return p;
            }
            return null;
        }

        static Type MemberType(MemberInfo m)
        {
            return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        }

        static void SetMember(MemberInfo m, object target, object value)
        {
            if (m is FieldInfo f)
                f.SetValue(target, value);
            else
                ((PropertyInfo)m).SetValue(target, value);
        }

        #endregion

        #region Values

        static bool IsList(Type type)
        {
            return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        static bool IsReference(Type type)
        {
            if (IsList(type))
                return IsReference(ElementType(type));
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        static object Resolve(GameObject root, JsonElement e, Type type)
        {
            if (IsList(type))
                return ConvertList(e, type, v => Resolve(root, v, ElementType(type)));
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            string path = e.GetString();
            Transform t = path == string.Empty ? root.transform : root.transform.Find(path);
            if (t == null)
                throw new InvalidDataException("Prefab " + root.name + ": no object at path " + path);
            if (type == typeof(GameObject))
                return t.gameObject;
            Component c = t.gameObject.GetComponent(type);
            if (c == null)
                throw new InvalidDataException("Prefab " + root.name + ": no " + type.Name + " at path " + path);
            return c;
        }

        static Type ElementType(Type listType)
        {
            return listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];
        }

        static object ConvertList(JsonElement e, Type type, Func<JsonElement, object> convert)
        {
            List<object> items = new List<object>();
            foreach (JsonElement item in e.EnumerateArray())
                items.Add(convert(item));
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        static object Convert(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                float[] v = new float[4];
                int n = 0;
                foreach (JsonElement item in e.EnumerateArray())
                    v[n++] = item.GetSingle();
                if (type == typeof(Vector2))
                    return new Vector2(v[0], v[1]);
                if (type == typeof(Color))
                    return new Color(v[0], v[1], v[2], n > 3 ? v[3] : 1f);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (IsList(type))
                return ConvertList(e, type, v => Convert(v, ElementType(type)));
            if (type.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                case JsonValueKind.Number:
                    return System.Convert.ChangeType(e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            throw new InvalidDataException("Prefab value not supported: " + e.GetRawText());
        }

        #endregion
    }
}
