// Stand-in for UnityEngine (Unity's engine API): GameObject, its components, activation and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelfValue = true;
        internal bool inScene;
        internal bool keepOnLoad;
        internal List<Component> components = new List<Component>();
        Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool addToScene)
        {
            objectName = name;
            transformValue = new Transform();
            transformValue.gameObject = this;
            components.Add(transformValue);
            if (addToScene)
                AddToScene();
        }

        internal void AddToScene()
        {
            inScene = true;
            PlayerLoop.objects.Add(this);
            foreach (Transform child in transformValue.children)
                child.gameObject.AddToScene();
        }

        #region Activation

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
            internal set { activeSelfValue = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed || !activeSelfValue)
                    return false;
                Transform parent = transformValue.parentTransform;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now)
                PlayerLoop.AwakeTree(this);
            else if (was && !now)
                PlayerLoop.PruneRoutines();
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                PlayerLoop.AwakeComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // On an inactive object, its inactive children are searched too.
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(!activeInHierarchy);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
            {
                if (c is T t)
                    found.Add(t);
            }
            foreach (Transform child in transformValue.children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName)
        {
            Send(methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, true, value);
        }

        void Send(string methodName, bool hasValue, object value)
        {
            if (!activeInHierarchy)
            {
                Debug.Log("SendMessage " + methodName + ": " + name + " is not active");
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour))
                    continue;
                MethodInfo m = PlayerLoop.FindMessage(c.GetType(), methodName, hasValue ? 1 : 0);
                if (m == null && hasValue)
                    m = PlayerLoop.FindMessage(c.GetType(), methodName, 0);
                if (m == null && !hasValue)
                    m = PlayerLoop.FindMessage(c.GetType(), methodName, 1);
                if (m == null)
                    continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                    args[0] = hasValue ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                PlayerLoop.Invoke(c, m, args);
            }
            // Logged with Debug.Log here; Unity, with its default RequireReceiver option, logs a
            // missing receiver as an error.
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (go.name != first || !go.activeInHierarchy)
                    continue;
                if (slash < 0)
                    return go;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        #endregion
    }
}
