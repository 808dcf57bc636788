// Stand-in for the part of Unity's engine that runs scripts: the live objects, the lifecycle messages (Awake,
// OnEnable, Start, OnDisable, OnDestroy), the frame loop, coroutines and Invoke timers. RunFrame is the one entry a
// host (the example, a test) calls to run a frame; LoadScene builds a scene as Unity loads one (every object in place
// before any script wakes, in script execution order); Reset clears the scene and the stand-ins' records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        private class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static bool loading, destroyingAll, runStarted;

        /// <summary>Runs when Reset clears the scene, so other stand-ins can clear their own records.</summary>
        public static event Action Resetting;

        internal static IEnumerable<GameObject> Objects { get { return objects.Where(go => !go.destroyed); } }

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Runs one frame the way Unity orders it: Start, FixedUpdate and physics, Update, coroutines and
        /// Invoke timers, OnAnimatorMove, LateUpdate.</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            RunStarts();
            // FixedUpdate, and the Rigidbody step after it, run exactly once per frame with the
            // frame's deltaTime, while Unity runs them zero or more times per frame at its fixed
            // timestep.
            Broadcast("FixedUpdate");
            foreach (var body in Live<Rigidbody>()) body.Step(deltaTime);
            Resume(co => co.waitingOn is WaitForFixedUpdate);
            RunStarts();
            Broadcast("Update");
            // Only null, WaitForSeconds and WaitForFixedUpdate are ever resumed here, so a
            // coroutine that yields anything else stays suspended for good, while Unity waits one
            // frame for an unknown value and until a yielded Coroutine ends.
            Resume(co => co.waitingOn == null || (co.waitingOn is WaitForSeconds && Time.time >= co.resumeAt));
            foreach (var pending in invokes.Where(i => Time.time >= i.time).ToArray())
            {
                invokes.Remove(pending);
                if (!pending.owner.destroyed) Send(pending.owner, pending.method, null);
            }
            foreach (var animator in Live<Animator>().Where(a => a.enabled))
                foreach (var behaviour in animator.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (behaviour.enableSent && behaviour.started) Send(behaviour, "OnAnimatorMove", null);
            Broadcast("LateUpdate");
        }

        /// <summary>Builds a scene the way Unity loads one: the objects of the scene before are destroyed, the new
        /// objects and their fields are all in place before any script wakes, the first scene of a run calls the
        /// [RuntimeInitializeOnLoadMethod] methods, then the scripts of active objects wake in [DefaultExecutionOrder]
        /// order.</summary>
        public static void LoadScene(Action build)
        {
            DestroyAll();
            loading = true;
            try { build(); }
            finally { loading = false; }
            if (!runStarted)
            {
                runStarted = true;
                var starts = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(EngineHost).Assembly.GetName().Name))
                    .SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
                // These run before any script of the first scene wakes, as Unity's BeforeSceneLoad
                // methods do, while Unity runs a method with the attribute's default load type
                // only after the first scene's Awake and OnEnable.
                foreach (var start in starts) start.Invoke(null, null);
            }
            var behaviours = Live<MonoBehaviour>()
                .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0).ToArray();
            foreach (var behaviour in behaviours)
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        /// <summary>Destroys every object and clears time, input and the records of the stand-ins; the next scene
        /// loaded starts a new run.</summary>
        public static void Reset()
        {
            DestroyAll();
            runStarted = false;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Social.Reset();
            Analytics.Analytics.events.Clear();
            Resetting?.Invoke();
        }

        /// <summary>Destroys every object; what the scripts throw meanwhile is logged, as Unity does.</summary>
        private static void DestroyAll()
        {
            destroyingAll = true;
            try
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null) Destroy(go);
            }
            finally { destroyingAll = false; }
        }

        /// <summary>The components of that type on active objects, as a snapshot.</summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
        }

        private static void RunStarts()
        {
            MonoBehaviour[] pending;
            while ((pending = Live<MonoBehaviour>().Where(b => b.enableSent && !b.started).ToArray()).Length > 0)
                foreach (var behaviour in pending)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start", null);
                }
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
                if (behaviour.started && behaviour.enableSent && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, message, null);
        }

        #region Messages
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (methods.TryGetValue((type, name), out method)) return method;
            for (var t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = method;
        }

        /// <summary>Calls a message by name at any access level; a missing method is ignored.</summary>
        internal static void Send(MonoBehaviour behaviour, string name, object argument)
        {
            var method = FindMethod(behaviour.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e) when (destroyingAll)
            {
                Debug.LogError(e.InnerException);
            }
            catch (TargetInvocationException e)
            {
                // Outside DestroyAll, a script's exception leaves the host call and skips the
                // remaining messages of that frame or load, while Unity logs it and goes on with
                // the next script.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
        #endregion

        #region Lifecycle
        private static void Wake(MonoBehaviour behaviour)
        {
            if (loading) return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake", null);
            }
            if (behaviour.enabled && !behaviour.enableSent && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableSent = true;
                Send(behaviour, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (loading || !behaviour.enableSent) return;
            behaviour.enableSent = false;
            Send(behaviour, "OnDisable", null);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
                Wake(behaviour);
        }

        internal static void EnabledChanged(Behaviour component)
        {
            if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
            {
                if (behaviour.enabled) Wake(behaviour);
                else Disable(behaviour);
            }
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                foreach (var go in Hierarchy(child.gameObject))
                    yield return go;
        }

        internal static void ActiveChanged(GameObject root, bool wasActive)
        {
            if (root.activeInHierarchy == wasActive) return;
            foreach (var go in Hierarchy(root).ToArray())
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.destroyed) continue;
                    if (!wasActive && go.activeInHierarchy) Wake(behaviour);
                    else if (wasActive)
                    {
                        Disable(behaviour);
                        StopCoroutines(behaviour);
                    }
                }
        }

        /// <summary>
        /// The object is torn down at once, OnDisable and OnDestroy included, while Unity's
        /// Object.Destroy delays destruction until after the current Update loop, so the object
        /// stays usable until then.
        /// </summary>
        internal static void Destroy(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var component in go.components.ToArray()) DestroyComponent(component);
                go.destroyed = true;
                go.transform.SetParent(null, true);
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else target.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Disable(behaviour);
                StopCoroutines(behaviour);
                CancelInvoke(behaviour, null);
                if (behaviour.awoken) Send(behaviour, "OnDestroy", null);
            }
            component.destroyed = true;
        }
        #endregion

        #region Coroutines and timers
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.waitingOn = coroutine.routine.Current;
            coroutine.yieldedFrame = Time.frameCount;
            if (coroutine.waitingOn is WaitForSeconds wait)
                coroutine.resumeAt = Time.time + wait.seconds;
        }

        private static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && coroutine.yieldedFrame < Time.frameCount && due(coroutine))
                    Step(coroutine);
        }

        internal static void StopCoroutine(Coroutine coroutine) { coroutines.Remove(coroutine); }

        internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(co => ReferenceEquals(co.owner, owner)); }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }
        #endregion
    }
}
