/*
 * Creates every object of the street scene in code after emptying the world, then wires the
 * scripts together by setting their fields. Objects join the world as they are made, so clearing
 * has to come first, and the scripts only wake on the next frame the loop runs. Sprites and sounds
 * are named placeholders, so the printed state can show them by name.
 */
using System.Linq;
using UnityEngine;

/// <summary>Builds the street scene in code, with placeholder sprites and sounds, as the engine's scene would.</summary>
public static class Scene
{
    public static void Build()
    {
        // Clearing sets the frame count back to zero, so the next World.Frame sends Awake and
        // Start again. Without it, GameObject.Find would still return older objects of the same
        // name before the new ones.
        World.Clear();
        GameObject camera = Make("Main Camera", new Vector3(0f, 0f, -10f));
        // Camera.main finds the camera through this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<PixelPerfectRendering>();

        GameObject audio = Make("audio", default);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioHandler>();

        // Centred at 11.5 with width 47, the floor reaches from x -12 to 35. Its top is at y -0.5,
        // so the player's 1-high box rests with its centre at y 0.
        Box(Make("floor", new Vector3(11.5f, -1f, 0f)), new Vector3(47f, 1f, 1f), false);

        GameObject player = Make("player", default);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Rigidbody>();
        // A solid box on a body with a Rigidbody lets the physics step push the player out of the
        // floor and send it OnCollisionStay.
        Box(player, new Vector3(0.5f, 1f, 1f), false);
        PlayerControls controls = player.AddComponent<PlayerControls>();
        controls.idleAnimation = Sprites("idle", 2);
        controls.walkAnimation = Sprites("walk", 4);
        controls.useAnimation = Sprites("use", 3);
        controls.playSound = new[] { new AudioClip { name = "step0" }, new AudioClip { name = "step1" } };
        camera.AddComponent<CameraFollow>().target = player;

        GameObject interactions = Make("Interactions", default);
        Box(interactions, new Vector3(1f, 1f, 1f), true);
        GameObject infoRoot = Make("info_root", default, interactions);
        Make("text", default, infoRoot).AddComponent<TextMesh>();
        Make("text_shadow", default, infoRoot).AddComponent<TextMesh>();
        InteractionControls label = interactions.AddComponent<InteractionControls>();
        label.target = player;
        label.infoRoot = infoRoot;

        GameObject inn = Make("inn", new Vector3(-6f, 0f, 0f));
        // Both doors share the inn's position. Exit starts inactive, so Find returns only enter
        // and the physics step ignores exit's box until it is made active.
        Box(Make("enter", inn.transform.position, inn), new Vector3(1f, 2f, 1f), true);
        GameObject exit = Make("exit", inn.transform.position, inn);
        Box(exit, new Vector3(1f, 2f, 1f), true);
        exit.SetActive(false);

        InteractionObject well = Thing("well", 4f, 2, "An old well. Return to look in.");
        well.playSound = new[] { new AudioClip { name = "well_sound" } };
        well.playOnFrame = 1;
        well.endingTopic = "The Well";
        well.endingText_Line0 = "You lean over the edge and look down.";
        well.endingText_Line1 = "Far below, something looks back.";
        InteractionObject lantern = Thing("lantern", 9f, 3, "A lantern. Return to light it.");
        // The empty array gives the lantern no clip, where the well has one.
        lantern.playSound = new AudioClip[0];
        lantern.endingTopic = "The Lantern";
        lantern.endingText_Line0 = "The flame catches and the street grows warm.";
        lantern.endingText_Line1 = "For tonight, that is enough.";

        GameObject endScreen = Make("EndScreen", default);
        endScreen.tag = "EndScreen";
        foreach (string part in new[] { "background", "sprite" })
            Make(part, default, endScreen).AddComponent<SpriteRenderer>();
        foreach (string part in new[] { "line0", "line1", "topic" })
            Make(part, default, endScreen).AddComponent<TextMesh>();
        Make("continue", default, endScreen).AddComponent<TextMesh>().text = "Press Escape to play again";
    }

    static GameObject Make(string name, Vector3 position, GameObject parent = null)
    {
        var obj = new GameObject(name);
        // The parent is set before the position, and the parent setter keeps the world position,
        // so the position passed is in world space.
        obj.transform.parent = parent?.transform;
        obj.transform.position = position;
        return obj;
    }

    static void Box(GameObject obj, Vector3 size, bool isTrigger)
    {
        Collider box = obj.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = isTrigger;
    }

    /// <summary>
    /// Names run from name0 to name(count-1); for example, a count of 2 gives idle0 and idle1.
    /// </summary>
    static Sprite[] Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    static InteractionObject Thing(string name, float x, int frames, string examineText)
    {
        GameObject obj = Make(name, new Vector3(x, 0f, 0f));
        obj.AddComponent<SpriteRenderer>();
        Box(obj, new Vector3(1f, 2f, 1f), true);
        InteractionObject thing = obj.AddComponent<InteractionObject>();
        thing.interactionAnimation = Sprites(name, frames);
        thing.examineText = examineText;
        thing.endingImage = new Sprite { name = name + "_ending" };
        return thing;
    }
}
