using System;
using System.Collections.Generic;
using System.Collections;

namespace LunarConsolePlugin
{
    // MISC
    #region MISC

    public enum CVarType
    {
        Boolean = 0,
        Integer,
        Float,
        String
    }

    public delegate void CVarChangedDelegate(CVar cvar);

    [Flags]
    public enum CFlags
    {
        None = 0x00,

        Hidden = 0x02,  // hides variable if used with [CVar]

        // for actions:
        NoArchive = 0x04,   // exclude action from history archive
    }

    // CGestureProvider uses it to notify others about detected gesture
    public enum Gesture
    {
        None,
        SwipeDown
    }

    #endregion // MISC
    // ~MISC

    #region LUNARCONSOLE INTERNAL
#if (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR
    internal delegate void LunarConsoleNativeMessageCallback(string message);
#endif // (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR

    internal delegate void LunarConsoleNativeMessageHandler(IDictionary<string, string> data);

    #endregion // LUNARCONSOLE INTERNAL
}
