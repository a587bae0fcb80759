// Stand-in for the Unity engine: what would be drawn or heard, recorded and never drawn or played.
using System.Collections.Generic;

namespace UnityEngine;

public class Camera : Component
{
    public float orthographicSize;

    public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent(typeof(Camera)) as Camera;
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
}

public class TextMesh : Component
{
    public string text;
    public Color color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
}

/// <summary>A named placeholder with no art.</summary>
public class Sprite
{
    public string name;
}

/// <summary>A named placeholder with no sound.</summary>
public class AudioClip
{
    public string name;
}

public class AudioSource : Component
{
    /// <summary>Every clip played, by name, with the point it was played at.</summary>
    public static readonly List<(string name, Vector3 point)> played = new();

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add((clip.name, position));
}
