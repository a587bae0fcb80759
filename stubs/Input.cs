// Stand-in for the Unity engine: game time and the keyboard.
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
    public static float time { get; internal set; }

    /// <summary>Every frame is one fixed step of 0.02 s.</summary>
    public static float deltaTime => 0.02f;
}

public enum KeyCode
{
    Escape,
    Space,
    Return,
    UpArrow,
    DownArrow,
    LeftArrow,
    RightArrow
}

public static class Input
{
    /// <summary>Keys held this frame, and those that went down on it: the start sets both, and the frame
    /// loop empties down after each frame.</summary>
    public static readonly HashSet<KeyCode> held = new(), down = new();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    /// <summary>Only the horizontal axis exists here: -1, 0 or 1 from the arrows held.</summary>
    public static float GetAxis(string axisName) =>
        (held.Contains(KeyCode.RightArrow) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) ? 1f : 0f);
}
