// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.go.objName : objName; }
            set
            {
                if (this is Component c)
                    c.go.objName = value;
                else
                    objName = value;
            }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Removed at the end of the frame in which t seconds have passed.
        public static void Destroy(Object obj, float t = 0)
        {
            if (!(obj is null))
                Host.doomed.Add((obj, Time.time + t));
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T copy = Clone(original, parent);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        // Copies the hierarchy and every component field by field; references into the original
        // hierarchy (also inside arrays, Lists, delegates and UnityEvents) are pointed at the copies.
        static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original is Component oc ? oc.go : original as GameObject;
            if (src is null)
            {
                Object o = (Object)original.MemberwiseClone();
                o.objName += "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Collect(src.transform, map);
            // Every reference-type field is remapped, and each copy starts as a MemberwiseClone,
            // so private, non-serialized fields, delegates and event handlers carry over into the
            // clone. Unity's Instantiate copies only serialized fields and leaves the others at
            // their initial values.
            foreach (object copy in map.Values)
                foreach (FieldInfo f in Fields(copy.GetType()))
                {
                    object v = f.GetValue(copy), nv = Remap(v, map);
                    if (!ReferenceEquals(v, nv))
                        f.SetValue(copy, nv);
                }
            GameObject root = (GameObject)map[src];
            root.objName += "(Clone)";
            root.transform.par = null;
            Host.roots.Add(root.transform);
            if (parent != null)
                root.transform.Attach(parent);
            foreach (object copy in map.Values)
                if (copy is MonoBehaviour b)
                {
                    b.awoken = b.started = b.onEnabled = false;
                    Host.behaviours.Add(b);
                }
            Host.Enable(root.transform);
            return (T)map[original];
        }

        static void Collect(Transform t, Dictionary<object, object> map)
        {
            map[t.go] = t.go.MemberwiseClone();
            foreach (Component c in t.go.comps)
                map[c] = c.MemberwiseClone();
            foreach (Transform k in t.kids)
                Collect(k, map);
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object r) ? r : o;
                case Array a when a.Rank == 1:
                    Array na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++)
                            na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l)
                        nl.Add(Remap(item, map));
                    return nl;
                case Events.UnityEvent e:
                    var ne = new Events.UnityEvent();
                    foreach (Events.UnityAction call in e.calls)
                        ne.calls.Add((Events.UnityAction)Remap(call, map));
                    return ne;
                case Delegate d:
                    Delegate result = null;
                    foreach (Delegate part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object nt)
                            ? Delegate.CreateDelegate(d.GetType(), nt, part.Method) : part);
                    return result;
                default:
                    return v;
            }
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType)
                            list.Add(f);
                fieldCache[type] = list;
            }
            return list;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            objName = name;
            comps.Add(new RectTransform { go = this });
            Host.roots.Add(transform);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.par is null || transform.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            Host.Switched(transform, was);
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b)
            {
                Host.behaviours.Add(b);
                if (Host.Loaded && activeInHierarchy)
                    b.Wake();
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T t)
                    return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            transform.Collect(list, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Ancestors are searched whether they are active or not, unlike Unity, whose
            // GetComponentInParent skips inactive GameObjects by default.
            for (Transform t = transform; !(t is null); t = t.par)
            {
                T c = t.go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        // Calls the method on every MonoBehaviour of an active object, with the value if it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            bool found = false;
            foreach (Component c in comps.ToArray())
            {
                MethodInfo m = c is MonoBehaviour ? Host.Method(c.GetType(), methodName, 1) : null;
                if (m == null)
                    continue;
                found = true;
                Host.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            }
            if (!found)
                Host.Report("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; "A/B" is a path, "/A/B" starts at a root.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Host.All())
            {
                if (go.objName != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && !(go.transform.par is null)))
                    continue;
                Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                if (t != null && t.go.activeInHierarchy)
                    return t.go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour b && Host.Loaded && b.awoken && go.activeInHierarchy)
                {
                    if (value)
                        b.Wake();
                    else
                        b.Sleep();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly Host.Messages M;
        internal bool awoken, started, onEnabled;

        public MonoBehaviour()
        {
            M = Host.MessagesOf(GetType());
        }

        internal bool Live => !destroyed && awoken && on && go.activeInHierarchy;

        // Awake once, then OnEnable if the behaviour is enabled on an active object.
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Host.Call(this, M.Awake);
            }
            if (!onEnabled && on && !destroyed && go.activeInHierarchy)
            {
                onEnabled = true;
                Host.Call(this, M.OnEnable);
            }
        }

        internal void Sleep()
        {
            if (onEnabled)
            {
                onEnabled = false;
                Host.Call(this, M.OnDisable);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        public void StopAllCoroutines() => Host.StopRoutines(this);

        // Invokes run on the simulated clock even while the behaviour is disabled or inactive.
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            foreach (Host.Invocation i in Host.invokes)
                if (ReferenceEquals(i.owner, this))
                    i.dead = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Host.Invocation i in Host.invokes)
                if (ReferenceEquals(i.owner, this) && i.name == methodName)
                    i.dead = true;
        }
    }

    public class Transform : Component
    {
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => par; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        public Vector3 position
        {
            get => par is null ? localPosition : par.TransformPoint(localPosition);
            set => localPosition = par is null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par is null ? localRotation : par.rotation * localRotation;
            set => localRotation = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par is null ? localScale : Vector3.Scale(par.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return par is null ? v : par.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(par is null))
                p = par.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = par is null ? scale : Divide(scale, par.lossyScale);
            }
            Host.Switched(this, was);
        }

        internal void Attach(Transform p)
        {
            Siblings.Remove(this);
            par = p;
            Siblings.Add(this);
        }

        internal List<Transform> Siblings => par is null ? Host.roots : par.kids;

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Children by name, active or not; "a/b" goes down a path, "/a/b" starts at a root.
        public Transform Find(string path)
        {
            Transform t = this;
            if (path.StartsWith("/"))
            {
                string[] p = path.Substring(1).Split(new[] { '/' }, 2);
                t = Host.roots.Find(r => r.go.objName == p[0]);
                return t == null || p.Length == 1 ? t : t.Find(p[1]);
            }
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                t = t.kids.Find(k => k.go.objName == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        internal void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.comps)
                if (c is T t)
                    list.Add(t);
            foreach (Transform k in kids)
                k.Collect(list, includeInactive);
        }
    }

    // Every GameObject of the stand-in carries a RectTransform; anchors are taken to sit at the
    // parent's pivot, so anchoredPosition is the local x/y.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
