// Stands in for the Unity engine, which is not on these machines: the stand-in's own frame loop
// and plain 2D physics (gravity, boxes, triggers, landing on top), written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Host addition: the scene's objects and the loop that runs them, one frame a call.</summary>
public static class FrameLoop
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<(Object obj, int frame)> removals = new List<(Object, int)>();
    const float Gravity = 9.81f;

    /// <summary>
    /// One frame of 0.02 s: one physics step and one Update, as at Unity's default of 50 physics
    /// steps a second. Scripts' methods are found by name, non-public too, as Unity does.
    /// </summary>
    public static void Step()
    {
        Time.frameCount++;
        foreach (var script in Active<MonoBehaviour>().Where(s => !s.started))
        {
            script.started = true;
            Send(script, "Start");
        }
        foreach (var script in Active<MonoBehaviour>()) Send(script, "FixedUpdate");
        Physics();
        foreach (var script in Active<MonoBehaviour>()) Send(script, "Update");
        foreach (var due in removals.Where(r => r.frame <= Time.frameCount).ToList())
        {
            removals.Remove(due);
            Clear(due.obj);
        }
    }

    internal static void Remove(Object obj, float t) =>
        removals.Add((obj, Time.frameCount + (int)Math.Ceiling(t / Time.deltaTime - 0.001)));

    /// <summary>Removes every object, as a scene load does.</summary>
    internal static void Unload()
    {
        objects.ToList().ForEach(Clear);
        removals.Clear();
    }

    static void Clear(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject gone)
        {
            objects.Remove(gone);
            gone.components.ForEach(c => c.destroyed = true);
        }
    }

    /// <summary>The components of type T on the scene's active objects, as they are now.</summary>
    internal static List<T> Active<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

    static void Send(MonoBehaviour script, string method, params object[] args) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

    static void Message(GameObject target, string method, object arg)
    {
        foreach (var script in target.components.OfType<MonoBehaviour>().ToList()) Send(script, method, arg);
    }

    /// <summary>
    /// Gravity moves each body; a body that starts to overlap a trigger gets OnTriggerEnter2D, one that
    /// meets a solid box gets OnCollisionEnter2D, is held on top of it when it comes down onto it from
    /// above, and gets OnCollisionExit2D when it leaves it. No rotation, friction, bounce or side blocking.
    /// </summary>
    static void Physics()
    {
        var boxes = Active<BoxCollider2D>();
        foreach (var body in Active<Rigidbody2D>())
        {
            var box = body.GetComponent<BoxCollider2D>();
            float bottomBefore = box.Bottom;
            body.velocity.y -= Gravity * Time.deltaTime;
            body.transform.Translate(body.velocity * Time.deltaTime);
            var touching = new List<BoxCollider2D>();
            foreach (var other in boxes.Where(o => o != box && o.Meets(box)))
            {
                if (!other.isTrigger && body.velocity.y <= 0 && bottomBefore >= other.Top - BoxCollider2D.Touch)
                {
                    body.transform.position.y += other.Top - box.Bottom;
                    body.velocity.y = 0;
                }
                touching.Add(other);
            }
            foreach (var other in touching.Except(body.contacts))
                Message(body.gameObject, other.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    other.isTrigger ? other : new Collision2D { gameObject = other.gameObject });
            foreach (var other in body.contacts.Except(touching).Where(o => !o.isTrigger))
                Message(body.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = other.gameObject });
            body.contacts = touching;
        }
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    internal List<BoxCollider2D> contacts = new List<BoxCollider2D>();
}

public class Collider2D : Component
{
    public bool isTrigger;
}

/// <summary>A box of size times the absolute scale, centred on the position.</summary>
public class BoxCollider2D : Collider2D
{
    /// <summary>How near a box resting on another counts as touching it.</summary>
    internal const float Touch = 0.001f;
    public Vector2 size = new Vector2(1, 1);

    float HalfWidth => size.x * Math.Abs(transform.localScale.x) / 2;
    float HalfHeight => size.y * Math.Abs(transform.localScale.y) / 2;
    internal float Top => transform.position.y + HalfHeight;
    internal float Bottom => transform.position.y - HalfHeight;

    internal bool Meets(BoxCollider2D other) =>
        Math.Abs(transform.position.x - other.transform.position.x) < HalfWidth + other.HalfWidth &&
        Math.Abs(transform.position.y - other.transform.position.y) < HalfHeight + other.HalfHeight + Touch;
}

public class Collision2D
{
    public GameObject gameObject;
}
