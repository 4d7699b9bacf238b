// Stand-in for the Unity engine: rendering, audio and UI components that keep their values and
// draw or play nothing (there is no renderer and no audio device), events and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Canvas : Behaviour { }

public class Shader : Object { }

public class Texture : Object { }

public class AudioClip : Object { }

public class Material : Object
{
    public Shader shader;
    readonly Dictionary<string, object> values = new();

    public void SetFloat(string name, float value) => values[name] = value;
    public float GetFloat(string name) => values.TryGetValue(name, out object value) ? (float)value : 0f;
    public void SetTexture(string name, Texture value) => values[name] = value;
}

public class Renderer : Component
{
    public bool enabled = true;
    Material instance;

    // This renderer's own material, made on first use.
    public Material material => instance ??= new Material();
}

public class AudioSource : Behaviour
{
    public float volume = 1f;
    public AudioClip clip;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    internal readonly Type type;

    public RequireComponent(Type requiredComponent) => type = requiredComponent;
}
