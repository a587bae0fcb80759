// Stand-in for the Unity engine: the engine's own part, which holds the scene and runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class World
{
    internal static readonly List<GameObject> objects = new();
    static readonly List<(IEnumerator routine, int yieldedOn, float until)> routines = new();
    static HashSet<(Collider, Collider)> touching = new();
    static int frame;

    /// <summary>Empties the world (objects, time, keys, routines and sounds) for a new scene.</summary>
    public static void Clear()
    {
        objects.Clear();
        routines.Clear();
        touching.Clear();
        Input.held.Clear();
        Input.down.Clear();
        AudioSource.played.Clear();
        frame = 0;
        Time.time = 0f;
    }

    /// <summary>Runs one frame of 0.02 s; the first also wakes and starts every script.</summary>
    public static void Frame()
    {
        if (frame == 0)
        {
            SendAll("Awake");
            SendAll("Start");
        }
        frame++;
        Time.time = frame * Time.deltaTime;
        SendAll("FixedUpdate");
        PhysicsStep();
        SendAll("Update");
        foreach (var waiting in routines.ToArray())
            if (frame > waiting.yieldedOn && Time.time >= waiting.until)
            {
                routines.Remove(waiting);
                StartCoroutine(waiting.routine);
            }
        Input.down.Clear();
    }

    /// <summary>Runs a routine up to its next yield and keeps it until it may go on.</summary>
    internal static void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, frame, routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f));
    }

    static void SendAll(string message)
    {
        foreach (GameObject obj in objects.ToArray())
            Send(obj, message);
    }

    /// <summary>Calls the method of that name, private ones too, on each script of an active object.</summary>
    static void Send(GameObject obj, string message, params object[] args)
    {
        foreach (Component script in obj.components.ToArray())
            if (script is MonoBehaviour && obj.activeInHierarchy)
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>Moves the bodies, pushes them out of solid boxes and tells triggers what they touch.</summary>
    static void PhysicsStep()
    {
        List<GameObject> active = objects.Where(o => o.activeInHierarchy).ToList();
        List<Collider> boxes = active.Select(o => o.GetComponent(typeof(Collider)) as Collider).Where(c => c != null).ToList();
        foreach (GameObject obj in active)
        {
            if (obj.GetComponent(typeof(Rigidbody)) is not Rigidbody body)
                continue;
            body.velocity += (body.force + new Vector3(0f, -9.81f, 0f)) * Time.deltaTime;
            body.force = default;
            body.velocity *= Math.Max(0f, 1f - body.drag * Time.deltaTime);
            obj.transform.position += body.velocity * Time.deltaTime;
            if (obj.GetComponent(typeof(Collider)) is not Collider box || box.isTrigger)
                continue;
            var contacts = new List<ContactPoint>();
            foreach (Collider other in boxes)
            {
                Vector3 depth = Overlap(box, other);
                if (other == box || other.isTrigger || !Touches(depth))
                    continue;
                // Out along the axis of least overlap, onto the face of the other box.
                int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
                Vector3 position = obj.transform.position, otherPosition = other.transform.position;
                float side = position[axis] < otherPosition[axis] ? -1f : 1f;
                position[axis] = otherPosition[axis] + side * (box.size[axis] + other.size[axis]) / 2f;
                obj.transform.position = position;
                Vector3 velocity = body.velocity;
                velocity[axis] = 0f;
                body.velocity = velocity;
                Vector3 point = position;
                point[axis] = otherPosition[axis] + side * other.size[axis] / 2f;
                contacts.Add(new ContactPoint { point = point, otherCollider = other });
            }
            if (contacts.Count > 0)
                Send(obj, "OnCollisionStay", new Collision { contacts = contacts.ToArray() });
        }

        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
                if ((boxes[i].isTrigger || boxes[j].isTrigger) && Touches(Overlap(boxes[i], boxes[j])))
                    now.Add((boxes[i], boxes[j]));
        foreach (var (a, b) in now.Except(touching))
        {
            Send(a.gameObject, "OnTriggerEnter", b);
            Send(b.gameObject, "OnTriggerEnter", a);
        }
        // A pair left because a box was made inactive ends with no message.
        foreach (var (a, b) in touching.Except(now))
            if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
            {
                Send(a.gameObject, "OnTriggerExit", b);
                Send(b.gameObject, "OnTriggerExit", a);
            }
        touching = now;
    }

    /// <summary>How deep two boxes reach into each other on each axis.</summary>
    static Vector3 Overlap(Collider a, Collider b)
    {
        Vector3 gap = a.transform.position - b.transform.position;
        return (a.size + b.size) * 0.5f - new Vector3(Math.Abs(gap.x), Math.Abs(gap.y), Math.Abs(gap.z));
    }

    static bool Touches(Vector3 depth) => depth.x > 0f && depth.y > 0f && depth.z > 0f;
}
