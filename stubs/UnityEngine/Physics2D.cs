// A plain stand-in for the Unity engine's 2D physics queries, holding only what the scripts and the
// example call. A collider is an axis-aligned box of a given size centred on its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider2D : Component
{
    public Vector2 size;

    /// <summary>The other active colliders whose boxes overlap this one.</summary>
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
