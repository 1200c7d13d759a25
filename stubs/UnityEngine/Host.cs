// Stand-in for the Unity player loop (not a Unity API): the host loads the built scene and runs
// frames on a simulated clock - messages, Invokes, coroutines, delayed Destroy and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;
        public static event Action<float> Frame;
        public static event Action Cleared;
        public static bool Loaded { get; private set; }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static int frame;
        internal static bool inFrame;
        internal const float Eps = 1e-4f;

        public static void Report(string line) => Output(line);

        public static void Load()
        {
            Loaded = true;
            foreach (Transform t in roots.ToArray())
                Enable(t);
            AndroidJavaClass.Notify("notifyVideoReady", "1");
        }

        public static void Step(float dt)
        {
            frame++;
            inFrame = true;
            Time.deltaTime = dt;
            Time.time += dt;
            MonoBehaviour[] bs = behaviours.ToArray();
            foreach (MonoBehaviour b in bs)
                if (b.Live && !b.started)
                {
                    b.started = true;
                    if (Call(b, b.M.Start) is IEnumerator e)
                        b.StartCoroutine(e);
                }
            foreach (MonoBehaviour b in bs)
                if (b.Live && b.started)
                    Call(b, b.M.Update);
            foreach (Invocation i in invokes.ToArray())
                while (!i.dead && i.at <= Time.time + Eps)
                {
                    if (i.owner.destroyed)
                        i.dead = true;
                    else if (i.rate > 0)
                        i.at += i.rate;
                    else
                        i.dead = true;
                    if (!i.owner.destroyed)
                    {
                        MethodInfo m = Method(i.owner.GetType(), i.name);
                        if (m == null)
                            Report("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                        Call(i.owner, m);
                    }
                }
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(false))
                    c.Resume();
            try
            {
                Frame?.Invoke(dt);
            }
            catch (Exception e)
            {
                Error(e);
            }
            inFrame = false;
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(true))
                    c.Resume();
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].at <= Time.time + Eps)
                {
                    Object o = doomed[i].obj;
                    doomed.RemoveAt(i--);
                    DestroyNow(o);
                }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.dead);
            Input.Clear();
        }

        public static void Run(float seconds, float dt = 0.05f)
        {
            int n = (int)Math.Ceiling(seconds / dt - Eps);
            for (int i = 0; i < n; i++)
                Step(dt);
        }

        // Drops every object without messages and resets the clock, for a fresh scene.
        public static void Clear()
        {
            foreach (GameObject go in All())
            {
                go.destroyed = true;
                foreach (Component c in go.comps)
                    c.destroyed = true;
            }
            foreach (Coroutine c in coroutines)
                c.done = true;
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Loaded = false;
            Input.Clear();
            Cleared?.Invoke();
        }

        public static void PressKey(KeyCode key) => Input.keys.Add(key);

        // What a click on the button calls, in order: the scene's and the game's listeners.
        public static Delegate[] Listeners(UI.Button button) => button.onClick.calls.ToArray();

        public static void Touch(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.down = true;
        }

        // A finger dragging the scroll view up by dy (down when negative): the content follows and
        // onValueChanged reports the content's position.
        public static void Drag(UI.ScrollRect scroll, float dy)
        {
            scroll.content.localPosition += new Vector3(0, dy, 0);
            scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
        }

        internal static List<GameObject> All()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.go);
                foreach (Transform k in t.kids)
                    Walk(k);
            }
            foreach (Transform t in roots)
                Walk(t);
            return list;
        }

        // Awake/OnEnable for every behaviour below t whose object is now active in the hierarchy.
        internal static void Enable(Transform t)
        {
            if (!Loaded || !t.go.activeInHierarchy)
                return;
            foreach (Component c in t.go.comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                    b.Wake();
            foreach (Transform k in t.kids.ToArray())
                Enable(k);
        }

        // Enable or Disable below t where its activeInHierarchy is no longer was.
        internal static void Switched(Transform t, bool was)
        {
            if (t.go.activeInHierarchy != was)
            {
                if (was)
                    Disable(t);
                else
                    Enable(t);
            }
        }

        // OnDisable, and the end of every coroutine, below t once it went inactive.
        internal static void Disable(Transform t)
        {
            if (t.go.activeInHierarchy)
                return;
            foreach (Component c in t.go.comps.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopRoutines(b);
                    b.Sleep();
                }
            foreach (Transform k in t.kids.ToArray())
                Disable(k);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                Kill(g.transform);
                g.transform.Siblings.Remove(g.transform);
            }
            else if (o is Component c)
            {
                // A Transform is skipped here with no message, while Unity also refuses to destroy
                // a Transform but logs an error.
                if (c is Transform)
                    return;
                Kill(c);
                c.go.comps.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void Kill(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray())
                Kill(c);
            t.go.destroyed = true;
            foreach (Transform k in t.kids.ToArray())
                Kill(k);
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopRoutines(b);
                b.Sleep();
                if (b.awoken)
                    Call(b, b.M.OnDestroy);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator routine)
        {
            if (!b.go.activeInHierarchy)
            {
                Report("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine };
            coroutines.Add(c);
            c.Resume();
            return c;
        }

        internal static void StopRoutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, b))
                    c.done = true;
        }

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
                return null;
            }
        }

        // Like Unity's console: an exception in a script is reported and the frame goes on.
        internal static void Error(Exception e)
        {
            string at = e.StackTrace?.Split('\n')[0].Trim();
            Report("Exception: " + e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
        }

        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();

        internal static Messages MessagesOf(Type t)
        {
            if (!messages.TryGetValue(t, out Messages m))
                messages[t] = m = new Messages
                {
                    Awake = Method(t, "Awake"), OnEnable = Method(t, "OnEnable"), Start = Method(t, "Start"),
                    Update = Method(t, "Update"), OnDisable = Method(t, "OnDisable"), OnDestroy = Method(t, "OnDestroy")
                };
            return m;
        }

        // The most derived method of that name with at most maxArgs parameters, private ones too.
        internal static MethodInfo Method(Type type, string name, int maxArgs = 0)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= maxArgs)
                        return m;
            return null;
        }

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float at, rate;
            internal bool dead;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frameAt, endFrame;
        internal float timeAt;
        internal bool done;
        internal Coroutine waiter;

        // A wait is over no sooner than the next frame; WaitForEndOfFrame ends in this frame's end phase.
        internal bool Ready(bool endPhase)
        {
            if (done)
                return false;
            if (owner.destroyed)
            {
                done = true;
                return false;
            }
            if (wait is WaitForEndOfFrame)
                return endPhase && Host.frame >= endFrame;
            if (endPhase || Host.frame <= frameAt)
                return false;
            switch (wait)
            {
                case WaitForSeconds s:
                    return Time.time + Host.Eps >= timeAt + s.seconds;
                case Coroutine c:
                    return c.done;
                case WWW w:
                    return w.isDone;
                default:
                    return true;
            }
        }

        internal void Resume()
        {
            while (true)
            {
                object current;
                try
                {
                    if (!routine.MoveNext())
                        break;
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    Host.Error(e);
                    break;
                }
                if (done)
                    return;
                frameAt = Host.frame;
                endFrame = Host.inFrame ? Host.frame : Host.frame + 1;
                timeAt = Time.time;
                if (current is IEnumerator nested)
                    current = Host.StartRoutine(owner, nested);
                wait = current;
                if (current is Coroutine c)
                {
                    if (c.done)
                        continue;
                    c.waiter = this;
                }
                return;
            }
            done = true;
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done && w.wait == this)
                w.Resume();
        }
    }
}
