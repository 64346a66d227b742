// Stand-in for the rest of Unity's core API that the scripts and the host call (not the engine):
// log, time, random, cursor, animator, camera, renderers and the attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter. 0.02 is Unity's default, but Unity lets it be changed.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Random
    {
        static readonly System.Random Generator = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => Generator.Next(minInclusive, maxExclusive);

        /// <summary>Both bounds are included.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * Generator.Next((1 << 24) + 1) / (1 << 24);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    /// <summary>Keeps the last trigger set; there is no animation to play.</summary>
    public class Animator : Component
    {
        public string LastTrigger { get; private set; }
        public void SetTrigger(string name) => LastTrigger = name;
        /// <summary>
        /// Ignores the name, unlike Unity, which clears the trigger parameter.
        /// </summary>
        public void ResetTrigger(string name) { }
    }

    public class Camera : Component { }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> Colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => Colors[name] = value;
        public Color GetColor(string name) => Colors.GetValueOrDefault(name);
    }

    /// <summary>Keeps the properties set on it per renderer.</summary>
    public class Renderer : Component
    {
        Dictionary<string, Color> Colors = new Dictionary<string, Color>();
        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.Colors = new Dictionary<string, Color>(Colors);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => Colors = new Dictionary<string, Color>(properties.Colors);
    }

    public class MeshRenderer : Renderer { }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2) { }
    }

    public sealed class ExecuteAlways : Attribute { }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
