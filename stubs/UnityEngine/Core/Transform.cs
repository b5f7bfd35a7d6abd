// Stand-in for Unity's Transform and RectTransform (no Unity here): a parent/child tree with local and world TRS.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { World, Self }

public class Transform : Component
{
    [NonSerialized] internal Transform _parent;
    [NonSerialized] internal List<Transform> children = new();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get => _parent; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition);
        set => localPosition = _parent == null ? value : Div(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale);
    }
    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    /// <summary>
    /// This is the component-wise product of the local scales, with rotation ignored. Unity derives
    /// lossyScale from the world matrix, so the two differ under a rotated parent with non-uniform
    /// scale.
    /// </summary>
    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;

    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        _parent?.children.Remove(this);
        _parent = parent;
        parent?.children.Add(this);
        if (!worldPositionStays) return;
        position = pos;
        rotation = rot;
        localScale = parent == null ? scale : Div(scale, parent.lossyScale);
    }

    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
    {
        var q = Quaternion.Euler(xAngle, yAngle, zAngle);
        if (relativeTo == Space.Self) localRotation = localRotation * q;
        else rotation = q * rotation;
    }

    static Vector3 Div(Vector3 a, Vector3 b) =>
        new(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
}

// Anchors sit at the parent's centre, so anchoredPosition is the local x, y.
public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; }
    public Vector2 anchoredPosition
    {
        get => new(localPosition.x, localPosition.y);
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
}
