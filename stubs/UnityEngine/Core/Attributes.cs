// Stand-in for the Unity engine (UnityEngine): script and inspector attributes.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public abstract class PropertyAttribute : Attribute { }

public sealed class RangeAttribute : PropertyAttribute {
    public RangeAttribute(float min, float max) { }
}

public sealed class TooltipAttribute : PropertyAttribute {
    public TooltipAttribute(string tooltip) { }
}

public class HeaderAttribute : PropertyAttribute {
    public HeaderAttribute(string header) { }
}

public class SpaceAttribute : PropertyAttribute {
    public SpaceAttribute() { }
    public SpaceAttribute(float height) { }
}

public sealed class TextAreaAttribute : PropertyAttribute {
    public TextAreaAttribute() { }
    public TextAreaAttribute(int minLines, int maxLines) { }
}

public sealed class MultilineAttribute : PropertyAttribute {
    public MultilineAttribute() { }
    public MultilineAttribute(int lines) { }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    internal readonly Type[] types;
    public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) {
        types = new[] { requiredComponent, requiredComponent2, requiredComponent3 };
    }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class DisallowMultipleComponent : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class AddComponentMenu : Attribute {
    public AddComponentMenu(string menuName) { }
}
