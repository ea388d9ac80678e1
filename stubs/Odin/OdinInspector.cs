// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): the editor-only
// attributes and enums the scripts use, and SerializedMonoBehaviour. None of them do anything here.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Medium
    }

    public enum InfoMessageType
    {
        Error
    }

    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name, ButtonSizes buttonSize)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName, float order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ValidateInputAttribute : Attribute
    {
        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error)
        {
        }
    }
}

namespace Sirenix.Serialization
{
    // Only imported by the scripts; a type is needed for the namespace to exist in the assembly.
    internal static class NamespaceMarker
    {
    }
}
