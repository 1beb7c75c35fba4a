/*
 * Provides one lazily created shared instance per plain class, and defines small enums for alerts,
 * audio channels, swipe directions, text direction and logging levels.
 */
namespace Common
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Each closed type, such as Singleton&lt;XMLSerializer&gt;, has its own static instance field,
    /// so a class deriving from Singleton&lt;Self&gt; gets one shared object built with its
    /// parameterless constructor.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        // Fields
        protected static T instance;

        // Properties
        public static T Instance
        {
            get
            {
                if (Singleton<T>.instance == null)
                {
                    Singleton<T>.instance = Activator.CreateInstance<T>();
                    if (Singleton<T>.instance == null)
                    {
                        Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                    }
                    else
                    {
                        // The field is assigned before this log call, so when T is Help the nested
                        // Singleton<Help>.Instance finds the instance already set and does not
                        // recurse.
                        Singleton<Help>.Instance.AddMessage("Create new singelton instance:" + typeof(T));
                    }
                }
                return Singleton<T>.instance;
            }
        }
    }

    public enum AlertType
    {
        Alert,
        Warning,
        Error
    }

    public enum AudioChannel
    {
        Master,
        Sfx,
        Music
    }

    public enum SwipePhase
    {
        None,
        Up,
        Down,
        Left,
        Right,
        Computed
    }

    public enum TextDirection
    {
        None,
        RTL,
        LTR
    }

    public enum TraceLevel
    {
        None = 0,
        CriticalError = 1,
        Error = 2,
        Messages = 3,
        All = 7
    }
}
