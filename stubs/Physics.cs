// Stand-in for the Unity engine: bodies and boxes for the frame loop's physics step.
namespace UnityEngine;

/// <summary>A body of mass 1.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
    public float drag;
    internal Vector3 force;

    public void AddForce(Vector3 force) => this.force += force;
}

/// <summary>An axis-aligned box centred on its object.</summary>
public class Collider : Component
{
    public Vector3 size = new Vector3(1f, 1f, 1f);
    public bool isTrigger;
}

public class Collision
{
    public ContactPoint[] contacts;
}

public struct ContactPoint
{
    public Vector3 point;
    public Collider otherCollider;
}
