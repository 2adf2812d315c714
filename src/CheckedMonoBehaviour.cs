using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Marks a field that OnAwake fills with the component of the field's type on the same object.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AutoLinkAttribute : Attribute { }

/// <summary>
/// Allows an inspector array field to be empty.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CanBeEmptyAttribute : Attribute { }

/// <summary>
/// Allows an inspector number field to be zero.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CanBeZeroAttribute : Attribute { }

/// <summary>
/// Allows a field to hold no reference.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CanBeNullAttribute : Attribute { }

/// <summary>
/// Base for scripts whose fields are linked and checked on awake. Subclasses override OnAwake and
/// call base.OnAwake; a subclass that declares its own Awake replaces this one, as in Unity.
/// </summary>
public class CheckedMonoBehaviour : MonoBehaviour
{
    void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Fills every [AutoLink] field, then logs an error for each inspector field left null without
    /// [CanBeNull], each empty array without [CanBeEmpty] and each zero number without [CanBeZero].
    /// </summary>
    protected virtual void OnAwake()
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = GetType(); type != typeof(CheckedMonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (field.IsDefined(typeof(AutoLinkAttribute)))
                {
                    field.SetValue(this, GetComponent(field.FieldType));
                }
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(HideInInspector)))
                {
                    CheckField(field, field.GetValue(this));
                }
            }
        }
    }

    private void CheckField(FieldInfo field, object value)
    {
        string problem = null;
        if ((value == null || (value is Object unityObject && !unityObject)) && !field.IsDefined(typeof(CanBeNullAttribute)))
        {
            problem = "is null";
        }
        else if (value is Array array && array.Length == 0 && !field.IsDefined(typeof(CanBeEmptyAttribute)))
        {
            problem = "is empty";
        }
        else if (value != null && field.FieldType.IsPrimitive && !(value is bool) && !(value is char)
                 && Convert.ToDouble(value) == 0 && !field.IsDefined(typeof(CanBeZeroAttribute)))
        {
            problem = "is zero";
        }
        if (problem != null)
        {
            Debug.LogError(GetType().Name + "." + field.Name + " on '" + name + "' " + problem);
        }
    }
}
