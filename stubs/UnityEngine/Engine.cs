// Stand-in for the Unity engine's player loop: the scene, Awake/Start/Update messages,
// coroutines, animations and deferred destruction. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool loaded;

        public const int FramesPerSecond = 30;
        public static bool QuitRequested { get; internal set; }
        public static List<string> Errors { get; } = new List<string>();

        // Empties the scene; the next objects built form a new one.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            loaded = false;
            QuitRequested = false;
            Time.time = 0;
            Time.deltaTime = 1f / FramesPerSecond;
            Input.Clear();
        }

        // Keeps an object and its children out of the scene, as a prefab asset.
        public static void MakePrefab(GameObject go)
        {
            SetPrefab(go, true);
        }

        internal static void SetPrefab(GameObject go, bool prefab)
        {
            go.isPrefab = prefab;
            go.inScene = !prefab;
            if (prefab) objects.Remove(go); else RegisterObject(go);
            foreach (Transform child in go.transform.children) SetPrefab(child.gameObject, prefab);
        }

        // Wakes every scene object, as the engine does when a scene is loaded.
        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) AwakeHierarchy(go);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed).ToArray();
        }

        internal static void RegisterObject(GameObject go)
        {
            if (!objects.Contains(go)) objects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour b) { behaviours.Add(b); }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (!loaded || !go.inScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) AwakeHierarchy(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            // Only Awake is sent here. Unity also sends OnEnable right after Awake to enabled
            // behaviours, which none receives in this stub.
            Call(b, "Awake", null);
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.inScene && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        // One frame: Start for new behaviours, Update, coroutines, animations, then destruction.
        public static void Step()
        {
            // Every frame lasts exactly 1/30 s here, whereas Unity's deltaTime is the measured
            // time of the last frame.
            Time.deltaTime = 1f / FramesPerSecond;
            Time.time += Time.deltaTime;
            // New behaviours start before their first Update, deeper objects first.
            foreach (MonoBehaviour b in behaviours.Where(b => Live(b) && b.awoken && !b.started).OrderByDescending(b => Depth(b.transform)).ToArray())
                if (!b.started) { b.started = true; Call(b, "Start", null); }
            // Only Update is sent each frame. Unity also sends FixedUpdate and LateUpdate, which
            // no behaviour receives here.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && b.started) Call(b, "Update", null);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed) { coroutines.Remove(co); continue; }
                WWW www = co.routine.Current as WWW;
                // Any yielded value other than an unfinished WWW resumes the routine on the next
                // frame, so a WaitForSeconds does not wait as it does in Unity.
                if (www != null && !www.isDone) continue;
                if (!Run(() => co.routine.MoveNext(), co.owner)) coroutines.Remove(co);
            }
            foreach (GameObject go in objects.ToArray())
            {
                Animation a = go.GetComponent<Animation>();
                if (a != null && go.activeInHierarchy) Run(() => { a.Advance(Time.deltaTime); return true; }, a);
            }
            foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
            {
                if (p.Value <= Time.time + 1e-4f) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Input.Clear();
        }

        static int Depth(Transform t)
        {
            int depth = 0;
            for (Transform p = t.parent; p != null; p = p.parent) depth++;
            return depth;
        }

        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Live(b)) Call(b, message, value);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        // The application ends: scripts hear OnApplicationQuit, then the preferences are saved.
        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (Run(() => routine.MoveNext(), owner)) coroutines.Add(co);
            return co;
        }

        static bool Run(Func<bool> action, Object context)
        {
            try { return action(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                string line = "Exception in " + context.name + ": " + inner;
                Errors.Add(line);
                Console.WriteLine(line);
                return false;
            }
        }

        // Calls a message on the most derived class that declares it, private ones too.
        internal static void Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            Run(() => { m.Invoke(b, args); return true; }, b);
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType("UnityEngine." + name) ?? asm.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is MonoBehaviour && c.gameObject.inScene) Call((MonoBehaviour)c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour && go.inScene && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
        }
    }
}
