using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>Plays the engine's part: builds the scene, turns typed key lines into frames and prints
/// what the screen would show.</summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine(Begin());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public static string Begin()
    {
        Scene.Build();
        World.Frame();
        return State();
    }

    /// <summary>Plays one line, `KEYS [FRAMES]`: the keys are held for that many frames and go down on
    /// the first.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        var keys = new List<KeyCode>();
        bool read = words.Length is 1 or 2 && (words.Length == 1 || int.TryParse(words[1], out frames) && frames > 0);
        if (read && words[0] != "-")
            foreach (string name in words[0].Split('+'))
            {
                read &= Enum.TryParse(name, out KeyCode key) && Enum.GetName(key) == name;
                keys.Add(key);
            }
        if (!read)
            return $"can't read \"{line}\": type keys such as RightArrow or Space+LeftArrow (or - for none), then how many frames";

        AudioSource.played.Clear();
        Input.held.UnionWith(keys);
        Input.down.UnionWith(keys);
        for (int i = 0; i < frames; i++)
            World.Frame();
        Input.held.Clear();
        return State();
    }

    static string State()
    {
        GameObject player = GameObject.Find("player");
        var controls = (PlayerControls)player.GetComponent(typeof(PlayerControls));
        Transform infoRoot = GameObject.Find("info_root").transform;
        string sounds = AudioSource.played.Count == 0 ? "-" : string.Join(",", AudioSource.played.Select(s => s.name));
        return $"t={F(Time.time)} x={F(player.transform.position.x)} y={F(player.transform.position.y)} {controls.thisState}"
            + $" facing={player.transform.localScale.x.ToString(CultureInfo.InvariantCulture)} sprite={Shown("player")}"
            + $" door={controls.atDoor?.name ?? "-"} at={controls.atInteraction?.name ?? "-"}"
            + $" label=\"{Part<TextMesh>("text").text}\" {F(infoRoot.localScale.x)}"
            + $" inn={(GameObject.Find("enter") != null ? "enter" : "exit")}"
            + $" camera={F(Camera.main.transform.position.x)} size={F(Camera.main.orthographicSize)}"
            + $" end=\"{Part<TextMesh>("topic").text}\" bg={F(Part<SpriteRenderer>("background").color.a)}"
            + $" lines={F(Part<TextMesh>("line0").color.a)} continue={F(Part<TextMesh>("continue").color.a)}"
            + $" objects={Shown("well")},{Shown("lantern")} sounds={sounds}";
    }

    /// <summary>A part of an active object found by name.</summary>
    public static T Part<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));

    /// <summary>The name of the sprite an object shows, or - for none.</summary>
    public static string Shown(string name) => Part<SpriteRenderer>(name).sprite?.name ?? "-";

    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
