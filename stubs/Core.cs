// Stands in for the Unity engine, which is not on these machines: the math types, objects,
// components and transforms that the game's scripts use, written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Imitates Unity's vectors, objects, components and transforms for the game's scripts; == counts a
/// destroyed object as null.
/// </summary>
public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
}

public struct Quaternion
{
    /// <summary>
    /// Gives all zeros in this stub, unlike Unity, whose identity is the no-rotation quaternion (0,
    /// 0, 0, 1).
    /// </summary>
    public static Quaternion identity => default;
}

#pragma warning disable CS0660, CS0661 // == as in Unity: a removed object equals null; Equals stays by reference.
public class Object
{
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>A copy of the prefab put into the scene: public fields copied, private ones fresh.</summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        foreach (var part in original.components)
        {
            var to = part is Transform ? copy.transform : copy.AddComponent(part.GetType());
            foreach (var field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(to, field.GetValue(part));
        }
        // The rotation argument is ignored here, unlike Unity, which applies it to the copy.
        copy.transform.position = position;
        return copy;
    }

    /// <summary>Removes the object at the end of the frame that is t seconds on.</summary>
    public static void Destroy(Object obj, float t = 0) => FrameLoop.Remove(obj, t);

    public static void DestroyObject(Object obj) => Destroy(obj);
}
#pragma warning restore CS0660, CS0661

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name) : this(name, true) { }

    GameObject(string name, bool inScene)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (inScene) FrameLoop.objects.Add(this);
    }

    /// <summary>Host addition: a prefab, kept out of the scene (not found, not run) for Instantiate.</summary>
    public static GameObject Prefab(string name) => new GameObject(name, false);

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        var part = (Component)Activator.CreateInstance(type);
        part.gameObject = this;
        components.Add(part);
        return part;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value) => activeSelf = value;

    /// <summary>The scene's active object of that name, or null.</summary>
    public static GameObject Find(string name) => FrameLoop.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);

    public void Translate(Vector3 translation)
    {
        position.x += translation.x;
        position.y += translation.y;
        position.z += translation.z;
    }

    public void Rotate(float xAngle, float yAngle, float zAngle)
    {
        eulerAngles.x += xAngle;
        eulerAngles.y += yAngle;
        eulerAngles.z += zAngle;
    }
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 in this stub, unlike Unity, where it is the last frame's measured time.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static int frameCount { get; internal set; }
}

public static class Random
{
    static readonly System.Random generator = new System.Random();

    public static float value => (float)generator.NextDouble();
}
