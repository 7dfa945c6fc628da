// A plain stand-in for the Unity engine's objects, frame loop, time, input and animator, holding
// only what the scripts and the example call. The host builds and registers its scene, then calls
// PlayerLoop.Frame once a frame.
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
    /// <summary>A clone that joins the scene; the parent is taken, but there is no hierarchy.</summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var clone = new GameObject(original.name + "(Clone)", true) { tag = original.tag, layer = original.layer };
        clone.components.Clear();
        clone.components.AddRange(original.components.Select(component => component.CloneTo(clone)));
        clone.transform = clone.GetComponent<Transform>();
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.SetActive(original.activeSelf);
        PlayerLoop.objects.Add(clone);
        PlayerLoop.Awake(clone);
        return clone;
    }

    /// <summary>The object leaves the scene at the end of the frame.</summary>
    public static void Destroy(Object obj) => PlayerLoop.destroyed.Add((GameObject)obj);

    public static T[] FindObjectsOfType<T>() where T : Component =>
        PlayerLoop.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    public Transform transform;
    internal readonly List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    /// <summary>Joins the loaded scene, unless it is a prefab, which only its clones do.</summary>
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        transform = AddComponent<Transform>();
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

/// <summary>World space only: there is no hierarchy.</summary>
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
    /// <summary>Runs the named coroutine to its first yield; the frame loop resumes it.</summary>
    public void StartCoroutine(string methodName) => PlayerLoop.Resume(this, (IEnumerator)PlayerLoop.Call(this, methodName));
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>The animator controller in plainest form: clips by trigger name, each with a length in
/// seconds and an optional end event, a method called on the behaviours of its object.</summary>
public class Animator : Component
{
    public readonly Dictionary<string, (float length, string endEvent)> clips = new();
    string playing;
    float time;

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
    /// <summary>Writes to standard error, the player's log.</summary>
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

/// <summary>The keys pressed and touches begun that the host gives for one frame.</summary>
public static class Input
{
    public static readonly List<KeyCode> keysDown = new();
    public static readonly List<Touch> touches = new();
    public static int touchCount => touches.Count;

    public static Touch GetTouch(int index) => touches[index];

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

/// <summary>The player's frame loop over the loaded scene.</summary>
public static class PlayerLoop
{
    internal static readonly List<GameObject> objects = new(), destroyed = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float wait)> routines = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in behaviours.Where(started.Add))
        {
            Call(behaviour, "Start");
        }
        foreach (var behaviour in behaviours)
        {
            Call(behaviour, "Update");
        }
        // Coroutines wait in scaled time, and end with their object.
        var waiting = routines.Where(r => objects.Contains(r.owner.gameObject)).ToList();
        routines.Clear();
        foreach (var (owner, routine, wait) in waiting)
        {
            if (wait > Time.deltaTime)
            {
                routines.Add((owner, routine, wait - Time.deltaTime));
            }
            else
            {
                Resume(owner, routine);
            }
        }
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

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, (routine.Current as WaitForSeconds)?.seconds ?? 0));
        }
    }

    internal static void Load(Action build)
    {
        objects.Clear();
        destroyed.Clear();
        started.Clear();
        routines.Clear();
        touching.Clear();
        build();
        objects.ToList().ForEach(Awake);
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

    /// <summary>Calls a behaviour's method by name, private or not, as Unity does.</summary>
    internal static object Call(MonoBehaviour behaviour, string methodName, params object[] args) =>
        behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
}
