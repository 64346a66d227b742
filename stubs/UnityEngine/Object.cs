// Stand-in for Unity's object model (not the engine): objects, components, transforms and behaviours,
// only the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        public string name;
        [NonSerialized] internal bool bDestroyed;

        static bool IsNull(Object o) => o is null || o.bDestroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Copies the hierarchy with its components' serialized fields, then wakes the copy.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component source && pair.Key is not Transform)
                    Engine.CopySerializedFields(source, pair.Value, map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeSelf) Engine.Wake(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj && !Engine.ToDestroy.Contains(obj)) Engine.ToDestroy.Add(obj);
        }

        /// <summary>
        /// Does nothing, unlike Unity, which keeps the object alive through later single-mode scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            return Engine.Objects.Where(o => findObjectsInactive == FindObjectsInactive.Include || o.activeInHierarchy)
                .SelectMany(o => o.Components).OfType<T>().ToArray();
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        [NonSerialized] bool bActiveSelf = true;
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => bActiveSelf;
        public bool activeInHierarchy => bActiveSelf && !bDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bActiveSelf = value;
            if (activeInHierarchy) Engine.Wake(this);
        }

        public bool CompareTag(string inTag) => tag == inTag;

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Hierarchy()
            .Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().ToArray();

        /// <summary>This object and its descendants, depth first.</summary>
        internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Hierarchy()));

        /// <summary>Adds a component; it wakes at once when this object is active in the hierarchy.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.InitSerializedFields(component);
            if (activeInHierarchy) Engine.Wake(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            component.name = name;
            Components.Add(component);
        }

        /// <summary>
        /// Matches names only. Unity also reads a name that contains '/' as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        /// <summary>
        /// An unknown tag gives an empty array here, unlike Unity, which throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject Owner;
        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;
        public string tag => Owner.tag;
        public bool CompareTag(string inTag) => Owner.CompareTag(inTag);
        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => Owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Owner.GetComponentsInChildren<T>(includeInactive);
    }

    public sealed class Transform : Component
    {
        [NonSerialized] Transform mParent;
        [NonSerialized] internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => mParent;

        public Vector3 position
        {
            get => mParent is null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position);
        }

        public Quaternion rotation
        {
            get => mParent is null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        /// <summary>Moves under a new parent (or to the root with null) and keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            mParent?.Children.Remove(this);
            mParent = newParent;
            newParent?.Children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public class MonoBehaviour : Component
    {
        [NonSerialized] internal bool bAwoken;
        [NonSerialized] internal bool bStarted;

        /// <summary>Runs the routine up to its first yield; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = this, Routine = routine };
            Engine.Coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) Engine.Coroutines.Remove(coroutine);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal float WakeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
}
