// Engine stand-in: UnityEngine.Time, Debug and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Frame time; deltaTime is the host's frame time scaled by timeScale.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>Scaled seconds since the last reset.</summary>
        internal static float time;
    }

    /// <summary>Writes to the console and keeps every line for the host (EngineHost.Log).</summary>
    public static class Debug
    {
        internal static readonly List<string> lines = new List<string>();

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        internal static void Write(string level, object message)
        {
            string line = level + message;
            lines.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>AddComponent adds the named components first, where missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    // Inspector attributes: the editor reads them; nothing does here.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        internal readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        internal readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        internal readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        internal readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        internal readonly string itemName;
        public ContextMenu(string itemName) { this.itemName = itemName; }
    }
}
