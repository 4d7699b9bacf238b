// Stand-in for the Unity engine: objects, components and their life cycle, in plain code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // False for null and for an object that has been destroyed, as in the engine.
    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) => Engine.destroying.Add(obj);

    public override string ToString() => name;
}

public class GameObject : Object
{
    public int layer;
    public string tag = "Untagged";
    public Transform transform { get; }
    internal readonly List<Component> components = new();
    bool active = true;

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;

    public static GameObject FindGameObjectWithTag(string tag) =>
        Engine.objects.FirstOrDefault(o => o.active && o.tag == tag);

    // Waking up runs Awake and OnEnable of the components that wait for it; going to sleep runs
    // OnDisable and stops this object's coroutines.
    public void SetActive(bool value)
    {
        if (active == value)
            return;
        active = value;
        foreach (var c in components.ToList()) {
            if (value && !c.awoken)
                c.Wake();
            else if (c.awoken && c.Enabled)
                c.Send(value ? "OnEnable" : "OnDisable");
        }
        if (!value)
            Engine.coroutines.RemoveAll(co => co.owner.gameObject == this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Adds what [RequireComponent] asks for first, fills the null serialized fields as a scene
    // would, and wakes the component when this object is active.
    public Component AddComponent(Type componentType)
    {
        foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(required.type) == null)
                AddComponent(required.type);
        var c = (Component)Activator.CreateInstance(componentType);
        c.gameObject = this;
        foreach (var f in componentType.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            Type t = f.FieldType;
            bool serialized = t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
                || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string) && !t.IsSubclassOf(typeof(Delegate));
            if (serialized && f.GetValue(c) == null)
                f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
        }
        components.Add(c);
        if (active)
            c.Wake();
        return c;
    }

    internal void Send(string message, object arg)
    {
        foreach (var c in components.ToList())
            c.Send(message, arg);
    }
}

public class Component : Object
{
    internal bool awoken, started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    internal virtual bool Enabled => true;
    internal bool Running => !destroyed && gameObject.activeSelf && Enabled;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>()
    {
        T found = GetComponent<T>();
        if (found != null)
            return found;
        foreach (var child in transform.children)
            if ((found = child.GetComponentInChildren<T>()) != null)
                return found;
        return default;
    }

    public bool CompareTag(string tag) => gameObject.tag == tag;

    internal void Wake()
    {
        awoken = true;
        Send("Awake");
        if (Enabled)
            Send("OnEnable");
    }

    // The engine's part after the scripts' Update, for components that move on their own.
    internal virtual void AfterUpdate() { }

    internal MethodInfo Method(string name) =>
        GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    // Messages go to scripts by name, private methods too.
    internal void Send(string message, object arg = null)
    {
        var m = this is MonoBehaviour ? Method(message) : null;
        if (m != null)
            Call(m, arg);
    }

    // Passes the argument only to a method that takes one.
    internal object Call(MethodInfo m, object arg) =>
        m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
}

public class Behaviour : Component
{
    bool isEnabled = true;

    public bool enabled {
        get => isEnabled;
        set {
            if (isEnabled == value)
                return;
            isEnabled = value;
            if (awoken && gameObject.activeSelf)
                Send(value ? "OnEnable" : "OnDisable");
        }
    }

    internal override bool Enabled => isEnabled;
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string name;
    internal float resumeTime;
    internal int frame;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) =>
        Engine.Start(new Coroutine { owner = this, routine = routine });

    // The name form can be stopped by that name later.
    public Coroutine StartCoroutine(string methodName, object value = null)
    {
        var routine = (IEnumerator)Call(Method(methodName), value);
        return Engine.Start(new Coroutine { owner = this, routine = routine, name = methodName });
    }

    public void StopCoroutine(string methodName) =>
        Engine.coroutines.RemoveAll(co => co.owner == this && co.name == methodName);

    public void Invoke(string methodName, float time)
    {
        if (Method(methodName)?.GetParameters().Length != 0)
            Debug.Log($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
        else
            Engine.invokes.Add((this, methodName, Time.time + time));
    }
}
