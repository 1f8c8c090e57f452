// Stand-in for the Unity engine's player loop and Time (UnityEngine): EngineLoop keeps the live objects and,
// when the host calls Frame, advances the clock and runs Start, Update, tween/timer hooks and coroutines the
// way Unity would; Idle tells the host when nothing is left on the clock. Not a Unity type; it is the handle
// the host drives the stand-in with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class EngineLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Exception> errors = new List<Exception>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static int frameCount;

        // Raised at the end of every Frame, after everything else. Cleared by Reset.
        public static event Action OnFrame;

        // Stand-in libraries on the same clock: tweens step with the Update phase, timers with coroutines.
        internal static event Action UpdateHooks;
        internal static event Action CoroutineHooks;
        internal static event Action Resetting;

        // Stand-in libraries on the same clock tell whether they still have work waiting (tweens, timers).
        internal static event Func<bool> PendingHooks;

        // Live root GameObjects (no parent) in creation order.
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if ((object)go.transform.parent == null && !go.destroyed)
                    {
                        yield return go;
                    }
                }
            }
        }

        // True when no coroutine, tween or timer waits on the clock: nothing changes until the host hands in
        // input.
        public static bool Idle
        {
            get
            {
                if (coroutines.Count > 0)
                {
                    return false;
                }
                if (PendingHooks != null)
                {
                    foreach (Func<bool> pending in PendingHooks.GetInvocationList())
                    {
                        if (pending())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        // Exceptions thrown by script code the loop called (Unity logs them and goes on). Cleared by Reset.
        public static IReadOnlyList<Exception> Errors
        {
            get { return errors; }
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            GameObject[] live = objects.ToArray();
            foreach (MonoBehaviour behaviour in Behaviours(live))
            {
                if (!behaviour.started && behaviour.awoken && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours(live))
            {
                if (behaviour.started && IsRunning(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            // Unity also runs FixedUpdate and LateUpdate each frame. This stub has no such phases,
            // so scripts' FixedUpdate and LateUpdate methods are never called.
            Raise(UpdateHooks);
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.lastStepFrame >= frameCount)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                if (Time.time >= coroutine.resumeTime && (coroutine.waitFor == null || coroutine.waitFor.done))
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Raise(CoroutineHooks);
            Raise(OnFrame);
            Input.mouseButtonDown = false;
        }

        // The user leaves the app: every running behaviour gets OnApplicationFocus(false), then OnApplicationQuit,
        // as Unity sends them before the app ends.
        public static void Quit()
        {
            GameObject[] live = objects.ToArray();
            foreach (MonoBehaviour behaviour in Behaviours(live))
            {
                MethodInfo focus = FindMessage(behaviour.GetType(), "OnApplicationFocus", false);
                if (focus != null && focus.GetParameters().Length == 1 && IsRunning(behaviour))
                {
                    Guard(() => focus.Invoke(behaviour, new object[] { false }));
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours(live))
            {
                if (IsRunning(behaviour))
                {
                    Send(behaviour, "OnApplicationQuit");
                }
            }
        }

        public static void Reset()
        {
            Action resetting = Resetting;
            if (resetting != null)
            {
                resetting();
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            errors.Clear();
            OnFrame = null;
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Random.source = new System.Random(0);
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonDown = false;
            PlayerPrefs.values.Clear();
            Application.isQuitRequested = false;
            EventSystems.EventSystem.current = null;
        }

        // Runs script code the way Unity does: an exception is logged and kept, and the loop goes on.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                errors.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.isEnabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnEnable");
            }
        }

        // go has just become active in the hierarchy: Awake (first time) and OnEnable down its subtree.
        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if ((object)behaviour != null && !behaviour.destroyed && go.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // go has just become inactive in the hierarchy: OnDisable down its subtree; its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if ((object)behaviour != null && behaviour.awoken)
                {
                    StopCoroutines(behaviour);
                    if (behaviour.isEnabled)
                    {
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var mono = behaviour as MonoBehaviour;
            if ((object)mono != null && mono.awoken && !mono.destroyed && mono.gameObject.activeInHierarchy)
            {
                Send(mono, mono.isEnabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// No OnDestroy message is sent to the scripts of the destroyed object or its children
        /// here, unlike Unity, which calls OnDestroy on each of them.
        /// </summary>
        internal static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            Transform parent = go.transform.parent;
            if ((object)parent != null)
            {
                parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// The removed script gets no OnDestroy message in this stub, unlike Unity.
        /// </summary>
        internal static void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed.");
                return;
            }
            var behaviour = component as MonoBehaviour;
            if ((object)behaviour != null && behaviour.awoken)
            {
                StopCoroutines(behaviour);
                if (behaviour.isEnabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "OnDisable");
                }
            }
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }

        // Runs the routine at once up to its first yield, as Unity does, then once per frame.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.stack.Push(routine);
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.lastStepFrame = frameCount;
            coroutine.waitFor = null;
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                var wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    coroutine.resumeTime = Time.time + wait.seconds;
                }
                coroutine.waitFor = yielded as Coroutine;
                return;
            }
            coroutine.done = true;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if ((object)coroutine.owner == owner)
                {
                    coroutine.done = true;
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] live)
        {
            foreach (GameObject go in live)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null)
                    {
                        yield return behaviour;
                    }
                }
            }
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.isEnabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static void Raise(Action hooks)
        {
            if (hooks != null)
            {
                Guard(hooks);
            }
        }

        // Calls the parameterless message method declared nearest to the runtime type, whatever its access.
        private static void Send(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name, null);
            if (method != null && method.GetParameters().Length == 0)
            {
                Guard(() =>
                {
                    var routine = method.Invoke(behaviour, null) as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                });
            }
        }

        // The method called name declared nearest to type (below MonoBehaviour) that takes no parameter or
        // one parameter accepting argument.
        internal static MethodInfo FindMessage(Type type, string name, object argument)
        {
            Dictionary<string, MethodInfo> cache;
            if (!messages.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                messages[type] = cache;
            }
            string key = name + "/" + (argument == null ? "" : argument.GetType().FullName);
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0 || (parameters.Length == 1 && argument != null
                        && parameters[0].ParameterType.IsInstanceOfType(argument)))
                    {
                        found = method;
                        break;
                    }
                }
            }
            cache[key] = found;
            return found;
        }
    }
}
