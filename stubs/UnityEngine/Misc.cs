// Stand-in for the game engine's (UnityEngine's) logging, animation, assets, inspector attributes,
// UI image, events and event data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
    }

    /// <summary>
    /// Prints to the console and raises Application.logMessageReceived.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString(), LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
    }

    /// <summary>
    /// A store of its parameters, the triggers set in order, and the state last played.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public readonly List<string> firedTriggers = new List<string>();
        public string playedState { get; private set; }

        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object value) ? (int)value : 0;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;

        /// <summary>
        /// Unity's Animator clears a trigger once a transition consumes it; here it stays true
        /// until set again, and every call is kept in firedTriggers.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            firedTriggers.Add(name);
        }

        /// <summary>
        /// Unity would start that state in the controller; this only records the name.
        /// </summary>
        public void Play(string stateName) => playedState = stateName;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class TextAsset : Object
    {
    }

    public class Texture : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public readonly int minLines, maxLines;

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
