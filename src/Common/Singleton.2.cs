using Game;
using UnityEngine;

namespace Common
{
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

    /// <summary>
    /// The numbers are fixed. All is 7 rather than the next value, so any numeric comparison ranks
    /// it above Messages.
    /// </summary>
    public enum TraceLevel
    {
        None = 0,
        CriticalError = 1,
        Error = 2,
        Messages = 3,
        All = 7
    }
}
