// Stand-in for the Unity engine (UnityEngine): script and inspector attributes.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public abstract class PropertyAttribute : Attribute { }

public sealed class RangeAttribute : PropertyAttribute {
    /// <summary>
    /// Both arguments are ignored here; Unity keeps them in the min and max fields.
    /// </summary>
    public RangeAttribute(float min, float max) { }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    internal readonly Type[] types;
    public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class DisallowMultipleComponent : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }

