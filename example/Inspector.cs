// The inspector's and Unity's serializer's part: sets private [SerializeField] fields by reflection
// and, as Odin's inspector does, calls the method that an [OnValueChanged] on the field names.
using System;
using System.Collections;
using System.Reflection;
using Sirenix.OdinInspector;

public static class Inspector
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Set(object target, string fieldName, object value)
    {
        var field = target.GetType().GetField(fieldName, Members);
        field.SetValue(target, value);

        var onValueChanged = field.GetCustomAttribute<OnValueChangedAttribute>();
        if (onValueChanged != null)
        {
            target.GetType().GetMethod(onValueChanged.Action, Members).Invoke(target, null);
        }
    }

    /// <summary>
    /// Appends an element to a list field, as the list's "+" does, and sets the element's fields.
    /// </summary>
    public static void Add(object target, string listName, params (string name, object value)[] fields)
    {
        var field = target.GetType().GetField(listName, Members);
        var list = (IList)field.GetValue(target) ?? (IList)Activator.CreateInstance(field.FieldType);
        var element = Activator.CreateInstance(field.FieldType.GetGenericArguments()[0]);
        foreach (var (name, value) in fields)
        {
            Set(element, name, value);
        }

        list.Add(element);
        Set(target, listName, list);
    }
}
