// Stand-in for Unity's inspector attributes (no Unity here): markers that the serialization stand-in reads.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    public readonly string header;
    public HeaderAttribute(string header) => this.header = header;
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class TextAreaAttribute : Attribute
{
    public readonly int minLines, maxLines;
    /// <summary>
    /// Only this two-number constructor exists here. Unity's TextAreaAttribute also has a
    /// parameterless one.
    /// </summary>
    public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class RangeAttribute : Attribute
{
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class CreateAssetMenuAttribute : Attribute
{
    public string fileName { get; set; }
    public string menuName { get; set; }
    public int order { get; set; }
}
