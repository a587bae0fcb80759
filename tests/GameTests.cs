/*
 * Drives the example through Program.Begin and Program.Run just as typed lines would, then reads
 * the scene back through Part, Shown and GameObject.Find to check what the scripts did. Every test
 * starts with Begin, which clears the world and rebuilds the scene, so no test relies on another's
 * state. Times are counted in frames of 0.02 s.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

// The stand-in's world is static, like the engine's, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene through its own input lines and looks at what the scripts did.</summary>
public class GameTests
{
    /// <summary>
    /// These look the objects up on each use, so they follow the scene Begin has just rebuilt.
    /// </summary>
    static PlayerControls Player => Part<PlayerControls>("player");
    static Vector3 At => Player.transform.position;
    static Transform InfoRoot => GameObject.Find("info_root").transform;

    /// <summary>Adds a value unless it repeats the last one, so a list shows each change once.</summary>
    static void AddChange(List<string> seen, string value)
    {
        // For a, a, b, a the list becomes a, b, a.
        if (seen.Count == 0 || seen[^1] != value)
            seen.Add(value);
    }

    static void WalkToWell()
    {
        // Starting from x -2, this holds right for 55 frames, then runs 40 frames with no keys;
        // callers expect the well at x 4 to be in reach afterwards.
        Program.Run("RightArrow 55");
        Program.Run("- 40");
    }

    static void WalkToInn()
    {
        Program.Run("LeftArrow 40");
        Program.Run("- 40");
    }

    [Fact]
    public void SceneStartsAsBuilt()
    {
        // Begin runs one frame, hence t=0.02. F prints two decimals, so the size 5.625 shows as
        // 5.63 and is checked exactly below.
        Assert.Equal("t=0.02 x=-2.00 y=0.00 Idle facing=1 sprite=- door=- at=- label=\"\" 0.00 inn=enter camera=1.50"
            + " size=5.63 end=\"\" bg=0.00 lines=0.00 continue=0.00 objects=-,- sounds=-", Program.Begin());
        Assert.Equal(5.625f, Camera.main.orthographicSize);
        Assert.Equal(-0.15f, At.z);
        Assert.Same(Part<AudioSource>("audio"), AudioHandler.thisAudioSource);
        Assert.All(new[] { Part<SpriteRenderer>("background").color, Part<SpriteRenderer>("sprite").color }
            .Concat(new[] { "line0", "line1", "topic", "continue" }.Select(name => Part<TextMesh>(name).color)),
            color => Assert.Equal(0f, color.a));
    }

    [Fact]
    public void UnreadableLinesAreAnsweredAndSkipped()
    {
        Program.Begin();
        // Each line fails a different check: an unknown name; a count that is not a number or not
        // above 0; "3", which parses as a key but does not name it; an empty key after a plus;
        // three words; and no words.
        foreach (string line in new[] { "Jump", "RightArrow x", "RightArrow 0", "+3", "Space+", "- 1 2", "" })
            Assert.StartsWith("can't read", Program.Run(line));
        // One frame from Begin and three from this line make 0.08 s, so none of the rejected lines
        // ran a frame.
        Assert.StartsWith("t=0.08 ", Program.Run("Space+RightArrow 3"));
    }

    [Fact]
    public void ObjectsLoopTheirFramesAndTheWellSoundsOnItsFrame1()
    {
        Program.Begin();
        var well = new List<string>();
        var lantern = new List<string>();
        var sounds = new List<string>();
        // Twenty runs of ten frames cover 4 s. Run clears the played sounds first, so each sound
        // is collected once.
        for (int i = 0; i < 20; i++)
        {
            Program.Run("- 10");
            AddChange(well, Shown("well"));
            AddChange(lantern, Shown("lantern"));
            sounds.AddRange(AudioSource.played.Select(p => p.name));
        }
        // A frame every 0.3 s (16 or 17 frames of 0.02 s) over 4 s, wrapping back to the first.
        Assert.InRange(well.Count, 11, 13);
        for (int i = 0; i < well.Count; i++)
            Assert.Equal("well" + i % 2, well[i]);
        // Each change must step one frame on and wrap, for example lantern2 to lantern0; the last
        // character is the frame digit.
        for (int i = 1; i < lantern.Count; i++)
            Assert.Equal("lantern" + (lantern[i - 1][^1] - '0' + 1) % 3, lantern[i]);
        // Each well1 spell outlasts a ten-frame run, so each one is sampled; the sounds heard must
        // match the well1 entries one for one.
        Assert.Equal(Enumerable.Repeat("well_sound", well.Count(w => w == "well1")), sounds);
    }

    [Fact]
    public void WalkingMovesTurnsStepsAndStaysInBounds()
    {
        Program.Begin();
        var sprites = new List<string>();
        var steps = new List<string>();
        for (int i = 0; i < 40; i++)
        {
            // Each one-frame line presses RightArrow again, since Run puts the keys in down as
            // well as held.
            Program.Run("RightArrow");
            AddChange(sprites, Shown("player"));
            steps.AddRange(AudioSource.played.Select(p => p.name).Where(name => name.StartsWith("step")));
        }
        Assert.True(At.x > 1f);
        Assert.Equal(HeroStates.Moving, Player.thisState);
        Assert.Equal(1f, Player.transform.localScale.x);
        // The first entry is what showed before the walk. After it, the walk frames must run in
        // order and wrap at four.
        for (int i = 1; i < sprites.Count; i++)
            Assert.Equal("walk" + (i - 1) % 4, sprites[i]);
        Assert.Equal(sprites.Count(s => s == "walk1" || s == "walk3"), steps.Count);

        Program.Run("- 40");
        Assert.Equal(HeroStates.Idle, Player.thisState);
        Program.Run("LeftArrow 20");
        Assert.Equal(-1f, Player.transform.localScale.x);
        Program.Run("RightArrow 600");
        Assert.InRange(At.x, 34.5f, 34.7f);
        Program.Run("LeftArrow 700");
        Assert.InRange(At.x, -11.7f, -11.5f);
    }

    [Fact]
    public void JumpingRisesAndLandsButNotFromAnEdgeCollider()
    {
        Program.Begin();
        Program.Run("Space");
        Program.Run("- 20");
        Assert.True(At.y > 1f);
        Assert.Equal(HeroStates.Jumping, Player.thisState);
        Program.Run("- 80");
        Assert.Equal(0f, At.y, 3);
        Assert.Equal(HeroStates.Idle, Player.thisState);

        // A jump late in a walk lands slow enough to stand, and goes on with the idle frames.
        Program.Run("RightArrow 40");
        Program.Run("- 22");
        Program.Run("Space");
        Program.Run("- 80");
        Assert.Equal(HeroStates.Idle, Player.thisState);
        Assert.StartsWith("idle", Shown("player"));

        // Standing on a box named edgeCollider, the player is never grounded; under another name it is.
        var edge = new GameObject("edgeCollider");
        // The new box has the default size of 1, so it reaches up to -0.1. The physics step pushes
        // the player out along y, the axis of least overlap, to -0.1 + 0.5 = 0.4.
        edge.transform.position = new Vector3(At.x, -0.6f, 0f);
        edge.AddComponent<Collider>();
        Program.Run("- 5");
        Program.Run("Space");
        Program.Run("- 20");
        // The jump must not lift the player, so it stays where the box put it.
        Assert.Equal(0.4f, At.y, 3);
        edge.name = "crate";
        Program.Run("Space");
        Program.Run("- 20");
        Assert.True(At.y > 1.4f);
    }

    [Fact]
    public void CameraFollowsOnWholePixelsFromItsLimit()
    {
        Program.Begin();
        // The tolerance of 0.0075 is under half of one 64th of a unit.
        Assert.Equal(1.5f, Camera.main.transform.position.x, 0.0075f);
        Program.Run("RightArrow 60");
        float x = Camera.main.transform.position.x;
        Assert.True(At.x > 3f);
        Assert.Equal(At.x, x, 0.0075f);
        // Here x times 64 must be whole, so the camera sits on a 1/64-unit step.
        Assert.Equal(System.Math.Round(x * 64f), x * 64f, 3);
    }

    [Fact]
    public void LabelShowsWhatIsInReach()
    {
        Program.Begin();
        WalkToWell();
        InteractionObject well = Part<InteractionObject>("well");
        Assert.Same(well, Player.atInteraction);
        // The text and its shadow must both carry the well's examineText, with info_root at full
        // width half a unit up.
        Assert.Equal(well.examineText, Part<TextMesh>("text").text);
        Assert.Equal(well.examineText, Part<TextMesh>("text_shadow").text);
        Assert.Equal(1f, InfoRoot.localScale.x, 2);
        Assert.Equal(0.5f, InfoRoot.localPosition.y, 2);

        Program.Run("RightArrow 50");
        Program.Run("- 40");
        Assert.Same(Part<InteractionObject>("lantern"), Player.atInteraction);
        Assert.Equal(Part<InteractionObject>("lantern").examineText, Part<TextMesh>("text").text);

        // Sixty more frames carry the player past the lantern at x 9, out of reach of every
        // object, and the label shrinks to 0 width.
        Program.Run("RightArrow 60");
        Program.Run("- 40");
        Assert.Null(Player.atInteraction);
        Assert.Equal(0f, InfoRoot.localScale.x);
    }

    [Fact]
    public void DoorsSwapInAndOut()
    {
        Program.Begin();
        WalkToInn();
        Assert.Equal("enter", Player.atDoor.name);
        Program.Run("UpArrow");
        // The key-free frame after each press gives the physics step another pass, in which the
        // newly active door can be touched and reported through OnTriggerEnter.
        Program.Run("-");
        Assert.Null(GameObject.Find("enter"));
        Assert.Equal("exit", Player.atDoor.name);
        foreach (string _ in new[] { "back out", "and nothing at enter" })
        {
            Program.Run("DownArrow");
            Program.Run("-");
            Assert.Null(GameObject.Find("exit"));
            Assert.Equal("enter", Player.atDoor.name);
        }
    }

    [Fact]
    public void EscapeResetsPlayerInnAndLabel()
    {
        Program.Begin();
        WalkToInn();
        Program.Run("UpArrow");
        // The walk leaves the inn, yet exit stays active and the label stays open until Escape.
        Program.Run("RightArrow 100");
        Program.Run("- 40");
        Assert.NotNull(GameObject.Find("exit"));
        Assert.True(Part<InteractionControls>("Interactions").open);

        Program.Run("Escape");
        Assert.Equal(new Vector3(-2f, 0f, -0.15f), At);
        Assert.NotNull(GameObject.Find("enter"));
        Assert.Null(GameObject.Find("exit"));
        Assert.Equal(0f, InfoRoot.localScale.x);
        Assert.False(Part<InteractionControls>("Interactions").open);
    }

    [Fact]
    public void UsingAnObjectPlaysItsEnding()
    {
        Program.Begin();
        Program.Run("Return");
        Assert.True(Player.hasControls);
        Assert.Equal(HeroStates.Idle, Player.thisState);

        WalkToWell();
        float x = At.x;
        Program.Run("Return");
        Assert.False(Player.hasControls);
        Assert.Equal(HeroStates.Using, Player.thisState);
        var sprites = new List<string>();
        var sounds = new List<string>();
        float bgStarts = 0f, bgFull = 0f, linesFull = 0f, continueShown = 0f;
        // RightArrow is held through 180 frames to check that the player barely moves while using.
        // 180 frames are 3.6 s, so used below is the time of the Return frame.
        for (int i = 0; i < 180; i++)
        {
            Program.Run("RightArrow");
            AddChange(sprites, Shown("player"));
            sounds.AddRange(AudioSource.played.Select(p => p.name));
            float bg = Part<SpriteRenderer>("background").color.a;
            if (bgStarts == 0f && bg > 0f) bgStarts = Time.time;
            if (bgFull == 0f && bg == 1f) bgFull = Time.time;
            if (linesFull == 0f && Part<TextMesh>("line0").color.a == 1f) linesFull = Time.time;
            if (continueShown == 0f && Part<TextMesh>("continue").color.a == 1f) continueShown = Time.time;
        }
        float used = Time.time - 3.6f;
        Assert.InRange(At.x - x, 0f, 0.2f);
        // The sprite recorded on the first frame is skipped. After it, each use frame must show
        // once, in order, and the player must stay on the last.
        Assert.Equal(new[] { "use0", "use1", "use2" }, sprites.Skip(1));
        Assert.Equal(0f, InfoRoot.localScale.x);
        Assert.Empty(sounds);
        // Measured from the Return frame: the background starts at about 0.5 s and is full by
        // about 1 s, the lines by about 2.3 s and the continue text by about 3.3 s.
        Assert.InRange(bgStarts - used, 0.48f, 0.58f);
        Assert.InRange(bgFull - used, 0.95f, 1.1f);
        Assert.InRange(linesFull - used, 2.2f, 2.4f);
        Assert.InRange(continueShown - used, 3.2f, 3.4f);

        InteractionObject well = Part<InteractionObject>("well");
        Assert.Equal(well.endingImage, Part<SpriteRenderer>("sprite").sprite);
        Assert.Equal(1f, Part<SpriteRenderer>("sprite").color.a);
        Assert.Equal(well.endingTopic, Part<TextMesh>("topic").text);
        Assert.Equal(1f, Part<TextMesh>("topic").color.a);
        Assert.Equal(well.endingText_Line0, Part<TextMesh>("line0").text);
        Assert.Equal(well.endingText_Line1, Part<TextMesh>("line1").text);
        Assert.Equal(1f, Part<TextMesh>("line1").color.a);
    }

    [Fact]
    public void EscapeWaitsForTheEndingThenResets()
    {
        Program.Begin();
        WalkToWell();
        Program.Run("Return");
        // An Escape about 0.6 s into the ending must be ignored: the player is still using and has
        // not been sent back.
        Program.Run("- 30");
        Program.Run("Escape");
        Assert.Equal(HeroStates.Using, Player.thisState);
        Assert.NotEqual(-2f, At.x);

        // After 150 more frames, 3.6 s in all as in the test above, Escape resets the player and
        // hides the end screen at once.
        Program.Run("- 150");
        Program.Run("Escape");
        Assert.Equal(new Vector3(-2f, 0f, -0.15f), At);
        Assert.True(Player.hasControls);
        Assert.Equal(0f, Part<SpriteRenderer>("background").color.a);
        Assert.Equal(0f, Part<TextMesh>("continue").color.a);
        // Within 1.2 s of the reset the well sounds again.
        Program.Run("- 60");
        Assert.Contains(AudioSource.played, p => p.name == "well_sound");
    }
}
