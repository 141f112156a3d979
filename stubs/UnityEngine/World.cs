// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the scene, wakes, starts
// and updates behaviours, runs coroutines, copies objects for Instantiate, delivers messages,
// destroys at the end of the frame and loads the host's scenes. Not the engine; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int frame;
        internal static double time;
        internal static bool quit;
        internal static int errors;

        // ----- the frame -----

        internal static void Frame(float dt)
        {
            frame++;
            // deltaTime is not capped here; Unity limits it to Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            Time.time = (float)time;

            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && Live(b)) { b.started = true; any = true; Call(b, "Start"); }
                if (!any) break;
            }
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "LateUpdate");
            AudioSource.Advance(dt);

            foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
                if (d.Value <= time + 1e-6) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
            Input.EndFrame();
            foreach (KeyValuePair<string, bool> load in pendingLoads.ToArray())
            {
                pendingLoads.Remove(load);
                Load(load.Key, load.Value);
            }
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m == null) return;
            object result = Invoke(m, c, null);
            if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>A method of that name, of any visibility, declared on the type or a base type.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            methods[key] = found;
            return found;
        }

        // ----- activation -----

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        /// <summary>
        /// Only Awake runs when a behaviour wakes here; Unity also calls OnEnable right after Awake
        /// for an enabled behaviour.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            Call(b, "Awake");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) WakeTree(go);
            if (was && !now) foreach (Coroutine c in coroutines) if (!c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void SetInScene(GameObject go, bool inScene)
        {
            go.inScene = inScene;
            foreach (Transform child in go.transform.children) SetInScene(child.gameObject, inScene);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Gather(root, all);
            return all;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            if (!go.activeInHierarchy) return;
            all.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, all);
        }

        // ----- coroutines -----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner && c.methodName == methodName) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            object w = c.waitingOn;
            if (w is WaitForSeconds && time + 1e-6 < c.resumeAt) return;
            if (w is Coroutine && !((Coroutine)w).done) return;
            if (w is WWW && !((WWW)w).isDone) return;
            if (c.resumeFrame > frame) return;
            Step(c);
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more) { c.done = true; return; }
                object w = c.routine.Current;
                c.waitingOn = w;
                c.resumeFrame = frame + 1;
                if (w is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)w).seconds;
                else if (w is Coroutine && ((Coroutine)w).done) continue;
                return;
            }
        }

        // ----- messages -----

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = FindMethod(c.GetType(), name, hasValue ? 1 : 0) ?? FindMethod(c.GetType(), name, hasValue ? 0 : 1);
                    if (m == null) continue;
                    received = true;
                    object[] args = m.GetParameters().Length == 0 ? null
                        : new[] { hasValue ? value : (m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null) };
                    object result = Invoke(m, c, args);
                    if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(GameObject go, string name, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(b.GetType(), name, 0);
                if (m == null) continue;
                received = true;
                Invoke(m, b, null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }

        // ----- destroy -----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c == null) { obj.destroyed = true; return; }
                // A destroyed component gets only OnDestroy here; Unity calls OnDisable first on
                // an enabled behaviour whose object is active.
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
                return;
            }
            Transform parent = go.transform.parentT;
            if (parent != null) parent.children.Remove(go.transform);
            else roots.Remove(go);
            go.transform.parentT = null;
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                behaviours.Remove(c as MonoBehaviour);
            }
            foreach (Coroutine c in coroutines) if (c.owner.gameObject == null) c.done = true;
        }

        // ----- scenes -----

        internal static void RequestLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }

        static void Load(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
                foreach (GameObject root in roots.ToArray())
                    if (!root.keptOnLoad && (root.hideFlags & HideFlags.DontSave) == 0) DestroyNow(root);
            build();
        }

        // ----- instantiate -----

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
            // is refused here as if it were null; Unity copies such objects too.
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            roots.Add(copy);
            SetInScene(copy, true);
            WakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Attach(copy, c.GetType());
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
            return copy;
        }

        /// <summary>Serialized fields: public or [SerializeField], not static, readonly or delegates.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object unityObject = value as Object;
            if (unityObject != null) { Object mapped; return map.TryGetValue(unityObject, out mapped) ? mapped : value; }
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (depth > 7) return null;
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return null;
        }
    }
}
