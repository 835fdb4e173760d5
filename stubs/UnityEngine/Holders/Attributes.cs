// Stand-in for the Unity engine (UnityEngine): the inspector and component attributes the scripts carry. Not the real engine.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public partial class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public partial class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8f) { this.height = height; } }

    [AttributeUsage(AttributeTargets.Field)]
    public partial class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }

    [AttributeUsage(AttributeTargets.Field)]
    public partial class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }

    /// <summary>AddComponent (engine-core) also adds m_Type0 when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the form with one type is given here; Unity's RequireComponent also takes two or
        /// three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
