// Stand-in for Unity's smaller modules that the scripts use (not the engine): events, scenes, navigation,
// assertions and the serialized dictionary of the render pipeline package.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => Calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<Action> Loading = new List<Action>();

        /// <summary>For the host: a scene is code that builds it, registered under its name.</summary>
        public static void Register(string sceneName, Action build) => Scenes[sceneName] = build;

        /// <summary>Builds the scene registered under that name at the end of the frame, as Unity completes the load
        /// in the next frame; only additive loading is used.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Scenes.TryGetValue(sceneName, out Action build)) Loading.Add(build);
            else Debug.LogError($"No scene named {sceneName} is registered by the host.");
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight to its destination at its speed; there is no navigation mesh.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public float remainingDistance => Vector3.Distance(transform.position, destination);

        internal void Move(float deltaTime)
        {
            Vector3 toDestination = destination - transform.position;
            float step = speed * deltaTime;
            transform.position = toDestination.magnitude <= step ? destination : transform.position + toDestination.normalized * step;
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Rendering
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
