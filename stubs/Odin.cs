// Stand-in for Odin Inspector (Sirenix): the serialized base classes and the inspector attributes,
// with no behaviour. What [OnValueChanged] asks of the inspector is done by the host (example/).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OnValueChangedAttribute : Attribute
    {
        public readonly string Action;

        public OnValueChangedAttribute(string action)
        {
            Action = action;
        }
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
