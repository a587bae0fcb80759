// Stand-in for the Unity engine: scene objects, their components and the scripts' base class.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class GameObject
{
    public string name;
    public string tag = "Untagged";
    bool activeSelf = true;
    internal readonly List<Component> components = new();

    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        World.objects.Add(this);
    }

    /// <summary>Active itself and under active parents; only such objects get messages and are found.</summary>
    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

    public static GameObject Find(string name) => World.objects.Find(o => o.name == name && o.activeInHierarchy);

    public static GameObject FindWithTag(string tag) => World.objects.Find(o => o.tag == tag && o.activeInHierarchy);
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;

    /// <summary>The old shorthand for this object's Rigidbody.</summary>
    public Rigidbody rigidbody => GetComponent(typeof(Rigidbody)) as Rigidbody;

    public Component GetComponent(Type type) => gameObject.GetComponent(type);
}

/// <summary>Position only adds the parent's; rotation and scale are not inherited.</summary>
public class Transform : Component
{
    Transform parentTransform;
    readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);

    public Vector3 up => new Vector3(0f, 1f, 0f);

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    /// <summary>Setting it keeps the world position, as the engine does.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 kept = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = kept;
        }
    }

    /// <summary>A direct child by name, inactive ones included.</summary>
    public Transform Find(string name) => children.Find(child => child.name == name);
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => World.StartCoroutine(routine);
}
