// Stand-in for the game engine's editor inspector (UnityEditor): fills serialized fields as a
// scene does, and presses [Button] methods as the inspector does.
using System;
using System.Reflection;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UnityEditor
{
    public static class Inspector
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Sets a public or [SerializeField] field, declared on the type or a base of it.
        /// </summary>
        public static void Set(object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, Members);
                if (field != null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        /// <summary>
        /// Calls a method that carries [Button], and returns what it returns.
        /// </summary>
        public static object Press(object target, string methodName)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, Members, null, Type.EmptyTypes, null);
                if (method != null && method.IsDefined(typeof(ButtonAttribute)))
                {
                    return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            throw new MissingMethodException(target.GetType().Name, methodName);
        }
    }
}
