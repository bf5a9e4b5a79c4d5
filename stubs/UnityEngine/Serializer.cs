// Stand-in for what Unity's serializer does to a scene component, not Unity's code: the values it
// leaves in public fields that a scene does not set, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        #region Methods
        /// <summary>
        /// A null string becomes "", a null list or array an empty one, a null [Serializable] class a
        /// new instance; [Serializable] classes are filled the same way, as deep as Unity goes.
        /// </summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 10)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()).Where(f => !IsEngine(f)))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (IsList(type) || IsSerializableClass(type))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    field.SetValue(target, value);
                }
                if (value != null && IsSerializableClass(type))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        /// <summary>
        /// Copies the serialized fields of a component into its copy: every field of the engine's own
        /// components, the public ones of scripts.
        /// </summary>
        internal static void CopyFields(Component source, Component target, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, Clone(field.GetValue(source), copies));
            }
        }

        private static object Clone(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return copies.TryGetValue(obj, out Object copy) ? copy : obj;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneFor(copies);
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Clone(array.GetValue(i), copies), i);
                    }
                    return newArray;
                case IList list when IsList(value.GetType()):
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Clone(item, copies));
                    }
                    return newList;
            }
            if (!IsSerializableClass(value.GetType()))
            {
                return value;
            }
            object instance = Activator.CreateInstance(value.GetType());
            foreach (FieldInfo field in SerializedFields(value.GetType()))
            {
                field.SetValue(instance, Clone(field.GetValue(value), copies));
            }
            return instance;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Scripts' fields are taken here when they are public, whatever their type.
                    // Unity also serializes private fields marked SerializeField and skips types
                    // it cannot serialize, such as dictionaries; here such a field is shared by
                    // the copy made through Clone.
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && (field.IsPublic || IsEngine(field)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsEngine(FieldInfo field)
        {
            return field.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type != typeof(string)
                && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(UnityEventBase).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }
        #endregion
    }
}
