// Stands in for the Unity engine: MonoBehaviour, its messages and coroutines, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length == 0) { m = x; break; }
            return methods[(type, name)] = m;
        }

        // Calls a message on one behaviour as Unity does: by name, public or not; an IEnumerator result runs as a coroutine.
        internal static bool Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            c.Step();
            if (!c.done) EngineLoop.coroutines.Add(c);
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        int frame;
        float until;

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= until - 0.0001f;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                default: return Time.frameCount > frame;
            }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e.ToString());
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
            if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    // The frame loop the engine would run; for the host and tests.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static string levelToLoad;

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour b && b.enabled) list.Add(b);
            return list;
        }

        static void Each(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour b in list)
                if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) MonoBehaviour.Call(b, message);
        }

        /// <summary>
        /// Time advances by a fixed step of 1/targetFrameRate seconds, or 1/60 when no rate is set,
        /// unlike Unity, which measures real frame time. This loop also sends only Start, Update
        /// and LateUpdate, never FixedUpdate, OnEnable or OnDisable as Unity does.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            Input.NextFrame();
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
                if (b && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; MonoBehaviour.Call(b, "Start"); }
            Each(live, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); }
                else if (c.Ready()) { c.Step(); if (c.done) coroutines.Remove(c); }
            }
            Each(live, "LateUpdate");
            EndFrame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        static void EndFrame()
        {
            foreach (AsyncOperation a in loading) a.isDone = true;
            loading.Clear();
            if (levelToLoad != null)
            {
                foreach (GameObject g in objects.ToArray())
                    if (g.transform.parent == null && !g.keep && !g.asset) Object.Destroy(g);
                Application.loadedLevelName = levelToLoad;
                levelToLoad = null;
            }
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyNow(c);
                g.transform.SetParent(null);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) MonoBehaviour.Call(b, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            loading.Clear();
            levelToLoad = null;
            Resources.prefabs.Clear();
            Input.Clear();
            Social.localUser.TestAuthenticated = false;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Application.loadedLevelName = "";
            Application.targetFrameRate = -1;
            PlayerPrefs.Reload();
            Debug.Logged.Clear();
        }
    }
}
