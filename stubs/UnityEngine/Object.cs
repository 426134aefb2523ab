// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Transform):
// a plain scene graph with prefabs, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Gives the bare name, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original)
        {
            if (original is Mesh) return ((Mesh)original).Copy();
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneHierarchy(map, null);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach (Object o in map.Values.ToArray()) if (o is Component) ((Component)o).RemapReferences(map);
            copy.Register(true);
            Engine.AwakeHierarchy(copy);
            return original is Component ? map[original] : copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            GameObject go = o is Component ? ((Component)o).gameObject : (GameObject)o;
            go.transform.position = position;
            go.transform.rotation = rotation;
            return o;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the object alive when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool isPrefab;
        internal bool inScene;
        /// <summary>
        /// Any string is taken as a tag here, while Unity throws when the tag is not defined in its
        /// tag settings.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Register(true);
        }

        private GameObject(bool register) { }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && inScene) Engine.AwakeHierarchy(this);
        }

        internal void Register(bool scene)
        {
            inScene = scene && !isPrefab;
            if (inScene) Engine.RegisterObject(this);
            foreach (Transform child in transform.children) child.gameObject.Register(scene);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject(false);
            copy.name = name;
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            Transform t = transform.CloneTransform(copy);
            copy.components.Add(t);
            map[transform] = t;
            if (parent != null) t.SetParentKeepLocal(parent);
            for (int i = 1; i < components.Count; i++)
            {
                Component c = components[i];
                if (c.destroyed) continue;
                Component cc = c.CloneFor(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            map[this] = copy;
            foreach (Transform child in transform.children.ToArray())
                if (!child.gameObject.destroyed) child.gameObject.CloneHierarchy(map, t);
            return copy;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            return AddComponent(Engine.FindType(className));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.RegisterBehaviour((MonoBehaviour)c);
            if (inScene && Engine.loaded && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (!c.destroyed && c is T) return c as T;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            return GetComponent(Engine.FindType(type));
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, found);
            return found.ToArray();
        }

        void CollectInChildren(Type type, List<Component> found)
        {
            if (!activeSelf || destroyed) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(type, found);
        }

        public T GetComponentInChildren<T>() where T : class
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Animation animation { get { return gameObject.animation; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual Component CloneFor(GameObject owner)
        {
            // Every field, private and unserialized ones too, is copied by reference, so a list or
            // an array of plain values is shared between copy and source; Unity's Instantiate
            // copies only serialized fields and gives the copy its own collections.
            Component c = (Component)ShallowCopy();
            c.gameObject = owner;
            if (c is MonoBehaviour) Engine.RegisterBehaviour((MonoBehaviour)c);
            return c;
        }

        // References of the copy that point into the copied hierarchy point at the copies.
        internal virtual void RemapReferences(Dictionary<Object, Object> map)
        {
            // Only fields typed as Object or an array of Object are remapped; a List of objects
            // keeps pointing into the source hierarchy, which Unity would remap too.
            for (Type t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Object && map.ContainsKey((Object)v)) f.SetValue(this, map[(Object)v]);
                    else if (v is Object[] && ((Object[])v).Any(e => !ReferenceEquals(e, null) && map.ContainsKey(e)))
                    {
                        Array arr = (Array)((Array)v).Clone();
                        for (int i = 0; i < arr.Length; i++)
                        {
                            Object e = (Object)arr.GetValue(i);
                            if (!ReferenceEquals(e, null) && map.ContainsKey(e)) arr.SetValue(map[e], i);
                        }
                        f.SetValue(this, arr);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour c = (MonoBehaviour)base.CloneFor(owner);
            c.awoken = false;
            c.started = false;
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        internal Transform CloneTransform(GameObject owner)
        {
            return new Transform { gameObject = owner, localPosition = localPosition, localScale = localScale, localEulerAngles = localEulerAngles };
        }

        internal override void RemapReferences(Dictionary<Object, Object> map) { }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position;
                Vector3 scale = lossyScale;
                SetParentKeepLocal(value);
                position = pos;
                Vector3 ps = value != null ? value.lossyScale : new Vector3(1, 1, 1);
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        internal void SetParentKeepLocal(Transform value)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = value;
            if (value != null)
            {
                value.children.Add(this);
                if (value.gameObject.isPrefab != gameObject.isPrefab) Engine.SetPrefab(gameObject, value.gameObject.isPrefab);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform p = m_parent; p != null; p = p.m_parent)
                    s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
                return s;
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return localPosition;
                Vector3 ps = m_parent.lossyScale;
                // A parent's rotation is not applied: the child's offset is only scaled per axis,
                // whereas Unity also rotates it.
                return m_parent.position + new Vector3(localPosition.x * ps.x, localPosition.y * ps.y, localPosition.z * ps.z);
            }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 ps = m_parent.lossyScale;
                Vector3 d = value - m_parent.position;
                localPosition = new Vector3(Div(d.x, ps.x), Div(d.y, ps.y), Div(d.z, ps.z));
            }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            // Rotations compose by adding Euler angles, which matches Unity only when they turn
            // about a single axis.
            get { return m_parent == null ? localRotation : Quaternion.Euler(m_parent.rotation.eulerAngles + localEulerAngles); }
            set { localEulerAngles = m_parent == null ? value.eulerAngles : value.eulerAngles - m_parent.rotation.eulerAngles; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.gameObject.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        /// <summary>
        /// Adds straight to localPosition, so the object's rotation is ignored and a scaled parent
        /// scales the move; Unity's Translate moves along the object's own axes by the given
        /// distance.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition = localPosition + translation; }

        /// <summary>
        /// Adds axis times angle to the Euler angles, which equals Unity's turn about a local axis
        /// only when the axis is a unit x, y or z axis and no other angle is set.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { localEulerAngles = localEulerAngles + axis * angle; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
