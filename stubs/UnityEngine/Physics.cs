// Stand-in for the Unity engine: plain box physics (axis-aligned boxes, rotation ignored), trigger
// messages and the camera's viewport. No physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;

    internal virtual Vector3 Center => Vector3.zero;
    internal virtual Vector3 Size => Vector3.one;

    // The world box: about the position plus the center, scaled by the world scale.
    internal void Bounds(out Vector3 min, out Vector3 max)
    {
        Vector3 scale = transform.lossyScale;
        Vector3 center = transform.position + Vector3.Scale(Center, scale);
        Vector3 half = Vector3.Scale(Size, scale) * 0.5f;
        half = new Vector3(MathF.Abs(half.x), MathF.Abs(half.y), MathF.Abs(half.z));
        min = center - half;
        max = center + half;
    }
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override Vector3 Center => center;
    internal override Vector3 Size => size;
}

// A box 1 wide and 2 high. Move stops on the top of a collider that it goes down into; walls and
// slopes are not resolved.
public class CharacterController : Collider
{
    public bool isGrounded { get; private set; }

    internal override Vector3 Size => new Vector3(1f, 2f, 1f);

    public void Move(Vector3 motion)
    {
        transform.position += motion;
        isGrounded = false;
        if (motion.y >= 0f)
            return;
        Bounds(out Vector3 min, out Vector3 max);
        float middle = (min.y + max.y) * 0.5f, top = float.NegativeInfinity;
        foreach (var c in Physics.Colliders())
            if (c.gameObject != gameObject && !c.isTrigger && Physics.Overlap(this, c)) {
                c.Bounds(out _, out Vector3 cMax);
                if (cMax.y <= middle && cMax.y > top)
                    top = cMax.y;
            }
        if (top > float.NegativeInfinity) {
            transform.position += new Vector3(0f, top - min.y, 0f);
            isGrounded = true;
        }
    }
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Transform transform;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };

    // The engine's built-in layers.
    public static int NameToLayer(string layerName) =>
        layerName == "Default" ? 0 : layerName == "Ignore Raycast" ? 2 : -1;
}

public static class Physics
{
    public const int DefaultRaycastLayers = ~(1 << 2);
    internal static readonly HashSet<(Collider trigger, Collider other)> touching = new();

    internal static IEnumerable<Collider> Colliders() =>
        Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

    internal static bool Overlap(Collider a, Collider b)
    {
        a.Bounds(out Vector3 aMin, out Vector3 aMax);
        b.Bounds(out Vector3 bMin, out Vector3 bMax);
        for (int i = 0; i < 3; i++)
            if (aMin[i] >= bMax[i] || bMin[i] >= aMax[i])
                return false;
        return true;
    }

    // The nearest collider that the ray enters; one that holds the origin is not hit.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        float nearest = maxDistance;
        foreach (var c in Colliders()) {
            if ((layerMask & 1 << c.gameObject.layer) == 0)
                continue;
            c.Bounds(out Vector3 min, out Vector3 max);
            float enter = 0f, exit = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++) {
                float o = ray.origin[i], d = ray.direction[i];
                inside &= o > min[i] && o < max[i];
                if (d == 0f) {
                    if (o < min[i] || o > max[i])
                        exit = -1f;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                enter = MathF.Max(enter, MathF.Min(t1, t2));
                exit = MathF.Min(exit, MathF.Max(t1, t2));
            }
            if (!inside && enter <= exit && enter <= nearest) {
                nearest = enter;
                hitInfo.transform = c.transform;
            }
        }
        return hitInfo.transform != null;
    }

    public static bool Linecast(Vector3 start, Vector3 end) =>
        Raycast(new Ray(start, end - start), out _, (end - start).magnitude, DefaultRaycastLayers);

    // OnTriggerEnter on the first frame that a trigger's box overlaps another collider,
    // OnTriggerExit on the first frame it no longer does; a deactivated or destroyed side drops
    // the pair with no exit.
    internal static void UpdateTriggers()
    {
        var all = Colliders().ToList();
        var before = touching.ToList();
        touching.Clear();
        foreach (var trigger in all.Where(c => c.isTrigger))
            foreach (var other in all)
                if (other.gameObject != trigger.gameObject && Overlap(trigger, other))
                    touching.Add((trigger, other));
        foreach (var (trigger, other) in touching.ToList())
            if (!before.Contains((trigger, other)))
                trigger.gameObject.Send("OnTriggerEnter", other);
        foreach (var (trigger, other) in before)
            if (!touching.Contains((trigger, other)) && trigger && trigger.gameObject.activeSelf && other && other.gameObject.activeSelf)
                trigger.gameObject.Send("OnTriggerExit", other);
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public float aspect = 16f / 9f;

    public static Camera main =>
        Engine.objects.Where(o => o.activeSelf && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

    // x and y from 0 to 1 across the view, z the distance in front of the camera.
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector3 d = position - transform.position;
        float z = Vector3.Dot(d, transform.forward);
        float height = 2f * z * MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
        return new Vector3(0.5f + Vector3.Dot(d, transform.right) / (height * aspect),
            0.5f + Vector3.Dot(d, transform.up) / height, z);
    }
}
