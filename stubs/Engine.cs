// Stand-in for the engine's player loop: object lifetimes, messages by name, coroutines, the frame
// and scene loading (SceneManager). The play host registers the scenes and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pending = new List<Component>();
        static int holding;
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int sceneToLoad = -1;

        public static int frameCount { get; private set; }
        internal static int activeScene = -1;
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : "";
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        // Destroys every object and forgets every scene and timer, as a new start of the engine
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToList()) DestroyNow(go);
            objects.Clear();
            pending.Clear();
            destroys.Clear();
            coroutines.Clear();
            scenes.Clear();
            holding = 0;
            sceneToLoad = -1;
            activeScene = -1;
            frameCount = 0;
            Time.now = 0;
            Time.timeScale = 1f;
            Physics2D.Reset();
            InputSystem.InputSystem.Reset();
            SceneManager.Reset();
            FMOD.Studio.Bus.volumes.Clear();
        }

        // Scenes in build order; build creates the scene's objects and sets their fields
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.LogError($"Scene {index} couldn't be loaded");
            else sceneToLoad = index;
        }

        public static void LoadNow(int index)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToList())
                DestroyNow(go);
            activeScene = index;
            holding++;
            scenes[index].build();
            holding--;
            WakePending();
            SceneManager.Loaded();
        }

        // One frame: input, Start, FixedUpdate and physics, Update, coroutines, then the end of the frame
        public static void Frame()
        {
            frameCount++;
            InputSystem.InputSystem.Update();
            Time.now += Time.deltaTime;
            foreach (Behaviour b in Live<Behaviour>())
            {
                // Checked one by one: a Start may turn off or destroy the others
                if (b.awoken && !b.started && b.isActiveAndEnabled && b.Alive)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            }
            // One FixedUpdate and one physics step run per frame whenever timeScale is above zero,
            // unlike Unity, which runs as many fixed steps as the elapsed time calls for,
            // sometimes none and sometimes several.
            if (Time.timeScale > 0)
            {
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics2D.Step();
                Time.inFixedStep = false;
            }
            Call("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && !(c.wait is WaitForEndOfFrame) && c.Ready()) c.Step();
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.wait is WaitForEndOfFrame) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            DestroyDue();
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                LoadNow(index);
                // What the new scene's Awake destroyed is gone before its first frame
                DestroyDue();
            }
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.ToList())
            {
                if (d.due <= Time.now + 1e-6)
                {
                    destroys.Remove(d);
                    DestroyNow(d.target);
                }
            }
        }

        static void Call(string message)
        {
            foreach (Behaviour b in Live<Behaviour>().Where(b => b.started))
            {
                if (b.isActiveAndEnabled && b.Alive) Message(b, message);
            }
        }

        // Components of active scene objects, in the order they were made
        static List<T> Live<T>() => SceneObjects().SelectMany(go => go.components.OfType<T>()).ToList();

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(go => !go.destroyed && go.activeInHierarchy);

        internal static IEnumerable<GameObject> Hierarchy(GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(t => Hierarchy(t.gameObject)));

        // Calls a method of the object by name, private ones too; false when it has none
        public static bool Message(Object target, string name, object value = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null) return false;
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null
                : new[] { value == null || parameters[0].ParameterType.IsInstanceOfType(value) ? value
                    : Convert.ChangeType(value, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isPrefab) return;
            if (holding > 0) pending.Add(c);
            else Wake(c);
        }

        static void WakePending()
        {
            var woken = pending.ToList();
            pending.Clear();
            foreach (Component c in woken) Wake(c);
        }

        // Awake once, then OnEnable, for a component of an active object
        internal static void Wake(Component c)
        {
            if (!c.Alive || c.gameObject.isPrefab || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
            }
            if (c is Behaviour b && b.enabledState && !b.live && c.gameObject.activeInHierarchy)
            {
                b.live = true;
                Message(b, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                Message(b, "OnDisable");
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in Hierarchy(go).SelectMany(o => o.components).ToList()) Wake(c);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in Hierarchy(go).SelectMany(o => o.components).ToList())
            {
                Sleep(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
        }

        // Takes the object out of the scene: it gets no messages and outlives scene loads
        public static void MakePrefab(GameObject go)
        {
            foreach (GameObject o in Hierarchy(go))
            {
                o.isPrefab = true;
                objects.Remove(o);
                pending.RemoveAll(c => c.gameObject == o);
            }
        }

        internal static void DestroyLater(Object target, float t) => destroys.Add((target, Time.now + t));

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (GameObject o in Hierarchy(go).ToList())
                {
                    foreach (Component c in o.components.ToList()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else target.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Sleep(c);
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.awoken) Message(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        // Serialized fields that are null get an empty value, as the engine's serializer gives them
        internal static void FillDefaults(Object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsClass && !typeof(Object).IsAssignableFrom(t)
                    && (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))))
                    f.SetValue(target, Activator.CreateInstance(t, true));
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineOwn = t.Assembly == typeof(Object).Assembly;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engineOwn || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            if (original is ScriptableObject || !(original is GameObject || original is Component))
                return (T)original.CloneAsset();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            holding++;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
            {
                if (pair.Key is Transform || !(pair.Key is Component)) continue;
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
            }
            holding--;
            foreach (Component c in Hierarchy(copy).SelectMany(o => o.components).ToList())
            {
                pending.Remove(c);
                if (holding == 0) Wake(c);
                else pending.Add(c);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfState = source.activeSelfState };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                if (cc is Behaviour b) b.enabledState = ((Behaviour)c).enabledState;
                copy.components.Add(cc);
                map[c] = cc;
                pending.Add(cc);
            }
            foreach (Transform child in source.transform.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    // The inspector's entries stay, pointed at the copies
                    var copy = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
                    foreach (var call in e.persistent) copy.persistent.Add(((Object)CopyValue(call.target, map), call.method, call.argument));
                    return copy;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                // A dictionary gets a shallow copy of its entries, whereas Unity does not
                // serialize dictionaries, so there the copy keeps what the new component's own
                // initializer made.
                case IDictionary dict:
                    return Activator.CreateInstance(dict.GetType(), dict);
                // Any other value, an instance of a [Serializable] class included, is shared
                // between original and copy, unlike Unity, whose copy gets its own instance.
                default:
                    return value;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal object wait;
        internal bool done;
        int frame;
        double due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (!owner.Alive)
            {
                done = true;
                return false;
            }
            switch (wait)
            {
                case null: return Engine.frameCount > frame;
                case WaitForSeconds _: return Time.now >= due - 1e-6;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                // Anything else yielded, such as a nested IEnumerator or a CustomYieldInstruction,
                // is neither run nor polled but counts as ready, so the coroutine may go on in the
                // same frame; Unity runs a yielded IEnumerator as a nested coroutine and waits a
                // frame for other objects.
                default: return true;
            }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
                return;
            }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForSeconds w) due = Time.now + w.seconds;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// WaitUntil is a plain class here, whereas Unity's WaitUntil is a CustomYieldInstruction and
    /// so also an IEnumerator.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is offered; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sceneLoaded = null;

        internal static void Loaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);

        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName(Engine.activeScene), buildIndex = Engine.activeScene };

        // Loads at the end of the frame
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName));

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
