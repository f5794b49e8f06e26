// Stand-in for the Unity engine's player loop: the messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationPause/Quit) in Unity's order, coroutines and their yield instructions,
// Invoke, deferred Destroy and Time. The host calls EngineLoop.RunFrame (or Run) to play the engine's part.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due; public float repeat; }

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        public static float frameTime = 1f / 30f;
        public static int frameCount;
        public static int exceptionCount;
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quitRequested;
        public static event Action beforeFrame;

        internal static void Register(Behaviour b) { behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { behaviours.Remove(b); }

        /// <summary>Queues an action for the main loop; safe from any thread (network callbacks).</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void AddInvocation(MonoBehaviour target, string method, float time, float repeat)
        {
            target.invocations.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });
        }

        /// <summary>Runs frames until Application.Quit, or until maxFrames frames have run (0: no limit).</summary>
        public static int Run(int maxFrames)
        {
            int ran = 0;
            while (!quitRequested && (maxFrames <= 0 || ran < maxFrames)) { RunFrame(); ran++; }
            return ran;
        }

        /// <summary>Runs frames until the condition holds or maxFrames frames have run; tells whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !quitRequested; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        public static void RunFrame()
        {
            frameCount++;
            Time.Advance(frameTime);
            if (beforeFrame != null) beforeFrame();
            Action action;
            while (posted.TryDequeue(out action)) Guard(action);
            SceneManagement.SceneManager.ProcessPending();

            foreach (var b in Snapshot())
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    var result = Lifecycle.CallMessage(b, "Start");
                    if (result is IEnumerator routine && b is MonoBehaviour mb) Guard(() => mb.StartCoroutine(routine));
                }
            foreach (var b in Snapshot())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Lifecycle.CallMessage(b, "Update");

            foreach (var b in Snapshot())
                if (b is MonoBehaviour mb && !mb.destroyed)
                {
                    foreach (var inv in mb.invocations.ToArray())
                    {
                        if (inv.due > Time.time || !mb.invocations.Contains(inv)) continue;
                        if (inv.repeat > 0f) inv.due += inv.repeat; else mb.invocations.Remove(inv);
                        if (mb.gameObject.activeInHierarchy || inv.repeat <= 0f) Guard(() => Lifecycle.Call(mb, inv.method, null));
                    }
                    foreach (var c in mb.coroutines.ToArray()) if (!c.atEndOfFrame) c.Resume();
                }

            foreach (var b in Snapshot())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Lifecycle.CallMessage(b, "LateUpdate");
            foreach (var b in Snapshot())
                if (b is MonoBehaviour mb && !mb.destroyed)
                    foreach (var c in mb.coroutines.ToArray()) if (c.atEndOfFrame) c.Resume();

            foreach (var entry in pendingDestroy.ToArray())
                if (entry.Value <= Time.time)
                {
                    pendingDestroy.Remove(entry);
                    if (entry.Key) Guard(entry.Key.DestroyNow);
                }
        }

        /// <summary>Sends OnApplicationPause or OnApplicationQuit to every live behaviour, as the player does.</summary>
        public static void SendToAll(string message, object argument = null)
        {
            foreach (var b in Snapshot()) if (!b.destroyed && b.gameObject.activeInHierarchy) Lifecycle.Call(b, message, argument);
        }

        /// <summary>Destroys every object and forgets all state: a new start of the player.</summary>
        public static void Reset()
        {
            // what a destroyed object's OnDisable/OnDestroy makes (a singleton asked for again) goes too
            for (int pass = 0; pass < 3 && GameObject.live.Count > 0; pass++)
                foreach (var go in GameObject.live.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            GameObject.live.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            while (posted.TryDequeue(out _)) { }
            quitRequested = false;
            frameCount = 0;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
        }

        static Behaviour[] Snapshot() { return behaviours.ToArray(); }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            exceptionCount++;
            exceptions.Add(e);
            Debug.LogException(e);
        }
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!cache.TryGetValue(type, out methods)) cache[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!methods.TryGetValue(name, out m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                         .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[name] = m;
            }
            return m;
        }

        /// <summary>Calls a message with no argument; returns what it returned. Exceptions are logged, as Unity does.</summary>
        internal static object CallMessage(Object c, string name)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); return null; }
        }

        internal static bool Call(Component c, string name, object value)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
            return true;
        }

        /// <summary>Brings one component's messages in line with its object's state (Awake, OnEnable, OnDisable).</summary>
        internal static void Refresh(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed) return;
            var go = b.gameObject;
            bool active = go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Placeholders.FillCut(b);
                EngineLoop.Register(b);
                CallMessage(b, "Awake");
                if (b.destroyed) return;
            }
            bool on = go.activeInHierarchy && b.enabled;
            if (on && !b.enabledCalled) { b.enabledCalled = true; CallMessage(b, "OnEnable"); }
            else if (!on && b.enabledCalled)
            {
                b.enabledCalled = false;
                CallMessage(b, "OnDisable");
                if (!go.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void Destroyed(Component c)
        {
            if (c.destroyed) return;
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.enabledCalled) { b.enabledCalled = false; CallMessage(b, "OnDisable"); }
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
                if (b.awoken) CallMessage(b, "OnDestroy");
                EngineLoop.Unregister(b);
            }
            c.destroyed = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        internal bool atEndOfFrame;
        internal string methodName;
        public bool isDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
        internal void Stop() { isDone = true; stack.Clear(); owner.coroutines.Remove(this); }

        bool Waiting()
        {
            switch (waitingFor)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < waitUntil;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup < waitUntil;
                case CustomYieldInstruction custom: return custom.keepWaiting;
                case Coroutine other: return !other.isDone;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        internal void Resume()
        {
            if (isDone || Waiting()) return;
            atEndOfFrame = false;
            waitingFor = null;
            Step();
        }

        internal void Step()
        {
            while (!isDone)
            {
                if (stack.Count == 0) { Finish(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); Finish(); return; }
                if (isDone) return;
                if (!more) { stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = current;
                if (current is WaitForSeconds wait) waitUntil = Time.time + wait.seconds;
                else if (current is WaitForSecondsRealtime real) waitUntil = Time.realtimeSinceStartup + real.waitTime;
                else if (current is WaitForEndOfFrame) atEndOfFrame = true;
                else if (current is CustomYieldInstruction custom && !custom.keepWaiting) { waitingFor = null; }
                else if (current is Coroutine other && other.isDone) continue;
                return;
            }
        }

        void Finish() { isDone = true; owner.coroutines.Remove(this); }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        static float levelLoadTime;

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0f; timeScale = 1f; }
    }
}
