// Stand-in for UnityEngine (Unity's engine API): Object, the base of everything that Instantiate, Destroy and fake-null apply to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        #region Fake null

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, position, rotation, parent);
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
                source = sourceComponent.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.objectName = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.objectName = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(o is Transform))
                    RemapFields(c, map);
            }

            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (parent != null)
                root.transform.SetParent(parent, true);

            root.AddToScene();
            PlayerLoop.AwakeTree(root);

            return sourceComponent != null ? map[sourceComponent] : root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;

            Transform from = source.transform;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;

            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                // The clone copies every field of the component, private and non-serialized ones
                // included, unlike Unity, whose Instantiate copies only serialized fields and
                // leaves the rest at their initial values.
                Component cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                cc.awoken = false;
                cc.started = false;
                cc.destroyed = false;
                // Each cloned renderer gets its own copy of the material here, unlike Unity, where
                // the clone keeps referencing the same shared material as the original.
                if (cc is MeshRenderer mr && mr.sharedMaterial != null)
                    mr.sharedMaterial = mr.sharedMaterial.Copy();
                copy.components.Add(cc);
                map[c] = cc;
            }

            foreach (Transform child in from.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    // Arrays of value types, and reference fields that are neither an Object nor a
                    // List<T>, stay shared with the original, unlike Unity, which gives the clone
                    // its own copies of serialized arrays and classes.
                    if (value == null || f.FieldType.IsValueType)
                        continue;
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
                    }
                    else if (value is Array array && !array.GetType().GetElementType().IsValueType)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object mapped))
                                copy.SetValue(mapped, i);
                        }
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object e in list)
                            copy.Add(e is Object eo && map.TryGetValue(eo, out Object mapped) ? mapped : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        internal static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component c)
                go = c.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T g)
                    found.Add(g);
                foreach (Component c in go.components)
                {
                    if (c is T t)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }

        #endregion
    }
}
