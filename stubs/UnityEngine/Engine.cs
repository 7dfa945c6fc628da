// A plain stand-in for the Unity engine's objects, frame loop, time, input, animator and 2D physics,
// holding only what the scripts and the example call. The host builds and registers its scene, then
// calls PlayerLoop.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public enum Space { World, Self }

public class Object
{
    /// <summary>The parent is taken, but there is no hierarchy.</summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var clone = (GameObject)original.MemberwiseClone();
        clone.name += "(Clone)";
        clone.components = original.components.Select(component => component.CloneTo(clone)).ToList();
        (clone.transform.position, clone.transform.rotation) = (position, rotation);
        PlayerLoop.objects.Add(clone);
        PlayerLoop.Awake(clone);
        return clone;
    }

    /// <summary>
    /// Only a whole object can go: a component passed here throws InvalidCastException, while Unity
    /// removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => PlayerLoop.destroyed.Add((GameObject)obj);

    public static T[] FindObjectsOfType<T>() where T : Component =>
        PlayerLoop.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    internal List<Component> components = new();
    public bool activeSelf { get; private set; } = true;
    public Transform transform => GetComponent<Transform>();

    /// <summary>Joins the loaded scene, unless it is a prefab, which only its clones do.</summary>
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        AddComponent<Transform>();
        if (!prefab)
        {
            PlayerLoop.objects.Add(this);
        }
    }

    public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only the flag flips: no OnEnable or OnDisable is sent, and an object later turned on gets no
    /// Awake, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.tag == tag;

    internal Component CloneTo(GameObject owner)
    {
        var clone = (Component)MemberwiseClone();
        clone.gameObject = owner;
        return clone;
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 eulerAngles => rotation.eulerAngles;

    public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
        position += relativeTo == Space.World ? translation : rotation * translation;

    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

    public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

    public void Rotate(float xAngle, float yAngle, float zAngle) => rotation *= Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(string methodName) => PlayerLoop.Resume(this, (IEnumerator)PlayerLoop.Call(this, methodName));
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>Clips by trigger name, each with a length and an optional end event.</summary>
public class Animator : Component
{
    public readonly Dictionary<string, (float length, string endEvent)> clips = new();
    string playing;
    double time;

    public void SetTrigger(string name) => (playing, time) = (name, 0);

    internal void Advance(float seconds)
    {
        if (playing != null && (time += seconds) >= clips[playing].length)
        {
            string endEvent = clips[playing].endEvent;
            playing = null;
            if (endEvent != null)
            {
                PlayerLoop.Send(gameObject, endEvent);
            }
        }
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
}

public static class Debug
{
    /// <summary>Writes to the player's log, standard error.</summary>
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Random
{
    static readonly System.Random random = new();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public enum KeyCode { X }

public enum TouchPhase { Began }

public struct Touch
{
    public TouchPhase phase;
}

/// <summary>What the host gives for one frame.</summary>
public static class Input
{
    public static readonly List<KeyCode> keysDown = new();
    public static readonly List<Touch> touches = new();
    public static int touchCount => touches.Count;

    public static Touch GetTouch(int index) => touches[index];

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class PlayerLoop
{
    internal static readonly List<GameObject> objects = new(), destroyed = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new();
    /// <summary>Seconds of scaled time, the clock that coroutines wait on.</summary>
    static double time;
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        time += Time.deltaTime;
        foreach (var behaviour in Start())
        {
            Call(behaviour, "Update");
        }
        foreach (var due in routines.Where(r => r.at <= time).ToList())
        {
            routines.Remove(due);
            // A coroutine ends with its object.
            if (objects.Contains(due.owner.gameObject))
            {
                // A coroutine of an inactive object still resumes here, while Unity stops it when
                // the object is deactivated.
                Resume(due.owner, due.routine);
            }
        }
        // Any two overlapping boxes count, with no trigger flag or Rigidbody2D needed as in Unity,
        // and no OnTriggerExit2D is sent.
        var now = Object.FindObjectsOfType<Collider2D>().SelectMany(a => a.Overlapping().Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(touching))
        {
            Send(a.gameObject, "OnTriggerEnter2D", b);
        }
        touching = now;
        foreach (var animator in Object.FindObjectsOfType<Animator>())
        {
            animator.Advance(Time.deltaTime);
        }
        objects.RemoveAll(destroyed.Contains);
        destroyed.Clear();
        Input.keysDown.Clear();
        Input.touches.Clear();
    }

    static MonoBehaviour[] Start()
    {
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in behaviours.Where(started.Add))
        {
            Call(behaviour, "Start");
        }
        return behaviours;
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    internal static void Load(Action build)
    {
        // What is left of the old scene's runs no more, as its objects are gone.
        objects.Clear();
        // The scene is built and awoken at once inside this call, while Unity completes a
        // LoadScene later in the frame.
        build();
        objects.ToList().ForEach(Awake);
        // A loaded scene has started before the player can act.
        Start();
    }

    internal static void Awake(GameObject gameObject)
    {
        if (gameObject.activeSelf)
        {
            Send(gameObject, "Awake");
        }
    }

    internal static void Send(GameObject gameObject, string methodName, params object[] args)
    {
        foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
        {
            Call(behaviour, methodName, args);
        }
    }

    /// <summary>By name, private or not, as Unity does.</summary>
    internal static object Call(MonoBehaviour behaviour, string methodName, params object[] args) =>
        behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
}

public class Collider2D : Component
{
    public Vector2 size;

    /// <summary>
    /// Boxes here ignore the object's rotation and scale, which Unity applies to its colliders.
    /// </summary>
    internal IEnumerable<Collider2D> Overlapping() => FindObjectsOfType<Collider2D>().Where(other => other != this &&
        MathF.Abs(transform.position.x - other.transform.position.x) < (size.x + other.size.x) / 2 &&
        MathF.Abs(transform.position.y - other.transform.position.y) < (size.y + other.size.y) / 2);

    /// <summary>Each normal is the unit vector from the other box's centre to this one's.</summary>
    public int GetContacts(ContactPoint2D[] contacts)
    {
        var others = Overlapping().Take(contacts.Length).ToArray();
        for (int i = 0; i < others.Length; i++)
        {
            contacts[i].normal = (transform.position - others[i].transform.position).normalized;
        }
        return others.Length;
    }
}

public struct ContactPoint2D
{
    public Vector2 normal;
}

public struct LayerMask
{
    public int value;
}

public struct ContactFilter2D
{
    internal LayerMask layerMask;

    public void SetLayerMask(LayerMask layerMask) => this.layerMask = layerMask;
}

public static class Physics2D
{
    public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
    {
        var hits = collider.Overlapping().Where(other => (contactFilter.layerMask.value & 1 << other.gameObject.layer) != 0).Take(results.Length).ToArray();
        hits.CopyTo(results, 0);
        return hits.Length;
    }
}
