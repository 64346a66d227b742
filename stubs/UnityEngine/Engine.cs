// Stand-in for Unity's player loop (not the engine, and not part of Unity's API): the host calls it to start,
// run frames and copy objects. Messages (Awake, Start, FixedUpdate, ...) are called by name, whatever their access.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Drops every object and clears the engine's state, then runs the assembly's [RuntimeInitializeOnLoadMethod] methods.</summary>
        public static void Start(Assembly scripts)
        {
            Objects.ToList().ForEach(Forget);
            ToDestroy.Clear();
            Coroutines.Clear();
            Physics.Touching.Clear();
            SceneManager.Scenes.Clear();
            SceneManager.Loading.Clear();
            Time.time = 0f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            foreach (MethodInfo method in scripts.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                // Each such method runs here at once, whatever its RuntimeInitializeLoadType,
                // whereas Unity calls them at different load stages.
                if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) method.Invoke(null, null);
            }
        }

        /// <summary>Runs whole frames for the given game time.</summary>
        public static void Wait(float seconds)
        {
            // Each frame here advances time by exactly Time.fixedDeltaTime and runs FixedUpdate
            // once. In Unity, frame length varies and FixedUpdate may run zero or several times
            // per frame.
            for (int i = (int)MathF.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate, physics and triggers, Update, coroutines, LateUpdate, destroys, then scene loads.</summary>
        public static void Frame()
        {
            Time.time += Time.fixedDeltaTime;
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.bStarted))
            {
                behaviour.bStarted = true;
                Send(behaviour, "Start");
            }
            Send(Live().Where(b => b.bStarted), "FixedUpdate");
            Physics.Simulate();
            Send(Live().Where(b => b.bStarted), "Update");
            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (!coroutine.Owner) Coroutines.Remove(coroutine);
                else if (Coroutines.Contains(coroutine) && Time.time >= coroutine.WakeTime - 1e-4f) Resume(coroutine);
            }
            Send(Live().Where(b => b.bStarted), "LateUpdate");
            foreach (Object obj in ToDestroy.ToList())
            {
                if (obj is GameObject gameObject) DestroyNow(gameObject);
                else obj.bDestroyed = true;
            }
            ToDestroy.Clear();
            List<Action> loads = SceneManager.Loading.ToList();
            SceneManager.Loading.Clear();
            loads.ForEach(build => build());
        }

        /// <summary>
        /// Behaviours are picked only by their object being active in the hierarchy, with no check
        /// of a behaviour's own enabled state. Unity sends Start, Update and the other messages
        /// only to enabled behaviours.
        /// </summary>
        static List<MonoBehaviour> Live() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList();

        static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.bDestroyed) return;
            List<GameObject> hierarchy = gameObject.Hierarchy().ToList();
            Send(gameObject.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.bAwoken), "OnDestroy");
            gameObject.transform.SetParent(null);
            hierarchy.ForEach(Forget);
        }

        static void Forget(GameObject gameObject)
        {
            gameObject.bDestroyed = true;
            gameObject.Components.ForEach(c => c.bDestroyed = true);
            Objects.Remove(gameObject);
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                Coroutines.Remove(coroutine);
                return;
            }
            // Anything yielded other than WaitForSeconds, including a Coroutine, resumes after one
            // frame here; Unity waits for a yielded Coroutine to finish.
            coroutine.WakeTime = Time.time + (coroutine.Routine.Current is WaitForSeconds wait ? wait.Seconds : Time.fixedDeltaTime);
        }

        /// <summary>Calls Awake on every behaviour of the hierarchy that is active and has not woken yet.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (behaviour.bAwoken) continue;
                behaviour.bAwoken = true;
                Send(behaviour, "Awake");
            }
        }

        static void Send(IEnumerable<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours) Send(behaviour, message);
        }

        internal static void Send(Component component, string message, params object[] args)
        {
            Type type = component.GetType();
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                Messages[(type, message)] = method;
            }
            method?.Invoke(component, args);
        }

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.Components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform.Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        /// <summary>Fields that Unity serializes: public or [SerializeField], and the stand-in's own state.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(AnyInstance))
                {
                    if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
                        yield return field;
                }
            }
        }

        internal static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType())) field.SetValue(target, CloneValue(field.GetValue(source), map));
        }

        /// <summary>As Unity's serializer does, a serializable field is never null: it starts empty.</summary>
        internal static void InitSerializedFields(Component component)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null || !type.IsSerializable || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)) continue;
                field.SetValue(component, type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
        }

        /// <summary>Serialized data is copied by value; references into the copied hierarchy point to the copy.</summary>
        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string:
                case Delegate:
                    return value;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return arrayCopy;
            }
            Type type = value.GetType();
            // A struct is returned as it stands, so any list or object it holds stays shared with
            // the original; Unity's serializer copies a serializable struct's contents.
            if (type.IsValueType) return value;
            object result = Activator.CreateInstance(type, true);
            if (value is IDictionary dictionary)
            {
                // Dictionaries are copied entry by entry here, though Unity's serializer skips
                // Dictionary fields.
                foreach (DictionaryEntry entry in dictionary) ((IDictionary)result)[CloneValue(entry.Key, map)] = CloneValue(entry.Value, map);
            }
            else if (value is IList list)
            {
                foreach (object item in list) ((IList)result).Add(CloneValue(item, map));
            }
            else
            {
                for (Type t = type; t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(AnyInstance)) field.SetValue(result, CloneValue(field.GetValue(value), map));
            }
            return result;
        }
    }
}
