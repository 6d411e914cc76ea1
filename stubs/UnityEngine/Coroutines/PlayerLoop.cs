// Stand-in for UnityEngine (Unity's engine API): the player loop that the host drives frame by frame, with coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int yieldFrame;
        double resumeTime;

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        internal bool IsDue()
        {
            if (wait is Coroutine c)
                return c.done;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (Time.frameCount <= yieldFrame)
                return false;
            if (wait is WaitForSeconds)
                return PlayerLoop.time >= resumeTime - 1E-04;
            return true;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.Report(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                    resumeTime = PlayerLoop.time + w.seconds;
                return;
            }
            done = true;
            PlayerLoop.ResumeWaiting(this);
        }

        internal bool IsWaitingFor(Coroutine c)
        {
            return !done && ReferenceEquals(wait, c);
        }
    }

    public static class PlayerLoop
    {
        public const float frameTime = 0.02f;
        public static List<Exception> exceptions = new List<Exception>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static double time;
        static List<Coroutine> routines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        #region Host API

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame lasts exactly frameTime scaled by Time.timeScale, unlike Unity, where
            // deltaTime follows the real time measured between frames.
            Time.deltaTime = frameTime * Time.timeScale;
            time += 0.02 * Time.timeScale;
            Time.time = (float)time;

            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    MethodInfo start = FindMessage(b.GetType(), "Start", 0);
                    if (start != null)
                    {
                        object result = Invoke(b, start, null);
                        if (result is IEnumerator routine)
                            StartRoutine(b, routine);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame, before Update, unlike Unity, which runs it
            // zero or more times per frame depending on the fixed timestep.
            Send(behaviours, "FixedUpdate");
            Send(behaviours, "Update");
            Send(behaviours, "LateUpdate");

            PruneRoutines();
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && c.IsDue())
                    c.Step();
            }
            routines.RemoveAll(c => c.done);

            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (d.Value <= time + 1E-04)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }

            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                // A pending load completes in the first frame in which allowSceneActivation is
                // true, and progress jumps to 1 at once, unlike Unity, where loading spans several
                // frames and progress holds at 0.9 until activation is allowed.
                if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(op);
                    SceneManager.Switch(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }

            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parentTransform, null))
                    DestroyNow(go);
            }
            objects.Clear();
            foreach (Coroutine c in routines)
                c.Stop();
            routines.Clear();
            destroys.Clear();
            sceneLoads.Clear();
            exceptions.Clear();
            time = 0;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.DeleteAll();
            Resources.ClearCache();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.lastOpenedURL = null;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                MethodInfo m = FindMessage(b.GetType(), "OnApplicationPause", 1);
                if (m != null && b.gameObject.activeInHierarchy)
                    Invoke(b, m, new object[] { paused });
            }
        }

        #endregion

        #region Messages

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b)
                        list.Add(b);
                }
            }
            return list;
        }

        static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
        }

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                MethodInfo m = FindMessage(b.GetType(), message, 0);
                if (m != null && b.started && IsRunning(b))
                    Invoke(b, m, null);
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameterCount)
        {
            string key = type.FullName + "." + name + "/" + parameterCount;
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && !Object.IsCoreType(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            messages[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogError(e);
        }

        #endregion

        #region Awake and destroy

        // Awake once, then OnEnable each time the component becomes active.
        internal static void AwakeComponent(Component c)
        {
            bool isFirst = !c.awoken;
            c.awoken = true;
            if (!(c is MonoBehaviour b))
                return;
            MethodInfo awake = FindMessage(b.GetType(), "Awake", 0);
            if (isFirst && awake != null)
                Invoke(b, awake, null);
            MethodInfo onEnable = FindMessage(b.GetType(), "OnEnable", 0);
            if (onEnable != null && b.enabled && b.gameObject.activeInHierarchy)
                Invoke(b, onEnable, null);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                    AwakeComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                AwakeTree(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                        CallOnDestroy(c);
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    objects.Remove(g);
                }
                Transform parent = go.transform.parentTransform;
                if (!ReferenceEquals(parent, null))
                    parent.children.Remove(go.transform);
                PruneRoutines();
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                CallOnDestroy(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                PruneRoutines();
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, tree);
        }

        static void CallOnDestroy(Component c)
        {
            if (c is MonoBehaviour && c.awoken && !c.destroyed)
            {
                MethodInfo m = FindMessage(c.GetType(), "OnDestroy", 0);
                if (m != null)
                    Invoke(c, m, null);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.stack.Push(routine);
            routines.Add(c);
            c.Step();
            return c;
        }

        internal static void ResumeWaiting(Coroutine finished)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.IsWaitingFor(finished) && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy)
                    c.Step();
            }
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines)
            {
                if (ReferenceEquals(c.owner, owner))
                    c.Stop();
            }
        }

        internal static void PruneRoutines()
        {
            foreach (Coroutine c in routines)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    c.Stop();
            }
        }

        #endregion
    }
}
