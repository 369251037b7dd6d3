// Stand-in for Unity's serializer (not Unity's code): the serialized fields of a new component start
// as Unity leaves them, and Instantiate copies them deeply, pointing references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields are those that are public or marked SerializeField, that are not
    /// NonSerialized or readonly, and that are declared below the engine base classes. Their type
    /// must be a primitive, enum, string, engine object, value type in the UnityEngine namespace or
    /// [Serializable] class, or a one-level array or List of these. InitFields fills null fields
    /// with empty values and nests at most eight levels deep. Copy rebuilds arrays, lists and
    /// classes and maps engine-object references through the clone map.
    /// </summary>
    internal static class Serializer
    {
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray || IsList(t))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            return IsSerializableClass(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static bool IsSerializableClass(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? string.Empty).StartsWith("System");
        }

        static object Create(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Null strings, arrays, lists and [Serializable] classes become empty ones.</summary>
        internal static void InitFields(object target, int depth = 0)
        {
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (IsList(t))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (IsSerializableClass(t) && !typeof(Object).IsAssignableFrom(t))
                {
                    object made = Create(t);
                    InitFields(made, depth + 1);
                    f.SetValue(target, made);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array made = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(Copy(array.GetValue(i), map), i);
                }
                return made;
            }
            if (IsList(t))
            {
                IList made = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    made.Add(Copy(item, map));
                }
                return made;
            }
            if (IsSerializableClass(t) && !t.IsValueType)
            {
                object made = Create(t);
                CopyFields(value, made, map);
                return made;
            }
            return value;
        }
    }
}
