// Stand-in for the Unity engine: the frame loop that the host runs, and the engine's static services
// (time, input handed in by the host, prefs kept in memory, cursor, logging). No rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// The host's side of the stand-in: Frame runs frames, Reset gives a clean engine.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new();
    internal static readonly List<Object> destroying = new();
    static int frame;

    public static void Reset()
    {
        foreach (var list in new System.Collections.IList[] { objects, coroutines, invokes, destroying })
            list.Clear();
        frame = 0;
        Time.time = 0;
        Time.deltaTime = 0.02f;
        Input.Reset();
        PlayerPrefs.DeleteAll();
        Physics.touching.Clear();
        SceneManager.scenes.Clear();
        SceneManager.pending = null;
        Application.isQuitting = false;
        Cursor.lockState = CursorLockMode.None;
    }

    public static void Frame(int count = 1)
    {
        for (; count > 0; count--) {
            frame++;
            Time.time += Time.deltaTime;
            var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();
            foreach (var c in live)
                if (c.Running && !c.started) {
                    c.started = true;
                    c.Send("Start");
                }
            Physics.UpdateTriggers();
            foreach (var c in live)
                if (c.Running && c.started)
                    c.Send("Update");
            foreach (var c in live)
                if (c.Running)
                    c.AfterUpdate();
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList()) {
                invokes.Remove(due);
                due.owner.Send(due.method);
            }
            foreach (var co in coroutines.ToList())
                if (co.frame < frame && co.resumeTime <= Time.time && coroutines.Contains(co))
                    Resume(co);
            foreach (var obj in destroying.ToList())
                Remove(obj);
            destroying.Clear();
            if (SceneManager.pending is int index) {
                SceneManager.pending = null;
                foreach (var o in objects.ToList())
                    Remove(o);
                SceneManager.scenes[index]();
            }
            Input.Release();
        }
    }

    // Runs the routine to its first yield at once.
    internal static Coroutine Start(Coroutine co)
    {
        coroutines.Add(co);
        Resume(co);
        return co;
    }

    static void Resume(Coroutine co)
    {
        co.frame = frame;
        if (co.routine.MoveNext())
            co.resumeTime = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        else
            coroutines.Remove(co);
    }

    static void Remove(Object obj)
    {
        if (obj is Component component) {
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }
        if (!(obj is GameObject go) || go.destroyed)
            return;
        go.SetActive(false);
        invokes.RemoveAll(i => i.owner.gameObject == go);
        objects.Remove(go);
        go.destroyed = true;
        go.components.ForEach(c => c.destroyed = true);
    }
}

public static class Time
{
    public static float time { get; internal set; }
    // Set by the host for each frame.
    public static float deltaTime { get; set; } = 0.02f;
}

public enum KeyCode { Escape, Minus, Equals }

// Axes stay as the host sets them; buttons and keys pressed by the host last one frame.
public static class Input
{
    static readonly Dictionary<string, float> axes = new();
    static readonly HashSet<object> pressed = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
    /// <summary>
    /// True only on the frame the key was pressed, the same as GetKeyDown; in Unity GetKey stays
    /// true for as long as the key is held.
    /// </summary>
    public static bool GetKey(KeyCode key) => pressed.Contains(key);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    public static void Press(string buttonName) => pressed.Add(buttonName);
    public static void Press(KeyCode key) => pressed.Add(key);

    internal static void Release() => pressed.Clear();

    internal static void Reset()
    {
        axes.Clear();
        pressed.Clear();
    }
}

public enum CursorLockMode { None, Locked, Confined }

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
}

/// <summary>
/// Keeps float values only, in memory and for this run; Unity's PlayerPrefs are saved to disk and
/// also hold ints and strings.
/// </summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, float> floats = new();

    public static bool HasKey(string key) => floats.ContainsKey(key);
    public static float GetFloat(string key, float defaultValue = 0f) => floats.GetValueOrDefault(key, defaultValue);
    public static void SetFloat(string key, float value) => floats[key] = value;
    public static void DeleteAll() => floats.Clear();
}

public static class Application
{
    // The host's loop stops once this is set.
    public static bool isQuitting { get; internal set; }

    /// <summary>
    /// Only sets the flag; in a Unity player Quit shuts the application down.
    /// </summary>
    public static void Quit() => isQuitting = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Draws nothing here; in Unity these draw lines in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawSphere(Vector3 center, float radius) { }
}

public struct Color
{
    public float r, g, b, a;

    public static Color white => new Color { r = 1f, g = 1f, b = 1f, a = 1f };
}
