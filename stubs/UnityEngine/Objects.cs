// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Not the engine: a plain object tree that the host (Engine) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroy.Add(obj); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            GameObject copy = Clone(original);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Clone(Object original)
        {
            GameObject source = original as GameObject;
            // Only a GameObject can be cloned in this stub; Unity also accepts a component,
            // cloning its object and returning the copy of that component.
            if (IsNull(source)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.lp = source.transform.lp;
            copy.transform.lr = source.transform.lr;
            copy.transform.ls = source.transform.ls;
            if (parent != null) { copy.transform.p = parent; parent.kids.Add(copy.transform); }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.kids) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Unity copies serialized fields: all of an engine type's, public ones of a script's.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || (f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null && map.ContainsKey(o)) return map[o];
            Array a = value as Array;
            if (a == null) return value;
            Array copy = (Array)a.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.p == null || transform.p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value && !prefab && !Engine.loading) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            Engine.FillArrays(c);
            components.Add(c);
            if (c is BoxCollider || c is SphereCollider) ((Collider)(Component)c).FitRenderer();
            if (!prefab && !Engine.loading && activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T) return c as T;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found) where T : class
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (!c.destroyed && c is T) found.Add(c as T);
            foreach (Transform child in go.transform.kids) Collect(child.gameObject, found);
        }

        /// <summary>Active scene objects only, by name.</summary>
        public static GameObject Find(string name)
        {
            // Only the exact name is matched here; Unity's GameObject.Find also accepts a
            // slash-separated hierarchy path.
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Calls the method on every behaviour of an active object, disabled ones included.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, methodName, value);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public class HideInInspector : Attribute { }

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent
        {
            get { return p; }
            set
            {
                Vector3 wp = position;
                Quaternion wr = rotation;
                if (p != null) p.kids.Remove(this);
                p = value;
                if (p != null) p.kids.Add(this);
                position = wp;
                // Only world position and rotation are kept; Unity's parent setter also changes
                // local scale to keep the world scale.
                rotation = wr;
            }
        }

        public Transform GetChild(int i) { return kids[i]; }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
        public Vector3 position
        {
            get { return p == null ? lp : p.TransformPoint(lp); }
            set { lp = p == null ? value : p.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return p == null ? lr : p.rotation * lr; }
            set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 euler) { Rotate(euler.x, euler.y, euler.z); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 w = lp + lr * Vector3.Scale(ls, v);
            return p == null ? w : p.TransformPoint(w);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 l = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
            return new Vector3(ls.x == 0 ? 0 : l.x / ls.x, ls.y == 0 ? 0 : l.y / ls.y, ls.z == 0 ? 0 : l.z / ls.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    }
}
