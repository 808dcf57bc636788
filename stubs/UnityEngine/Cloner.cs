// Stand-in for Unity's Instantiate: clones a whole hierarchy the way Unity's serializer does. Public and
// [SerializeField] fields are copied (serializable classes, arrays and lists deeply), references to objects inside
// the cloned hierarchy are re-pointed to their clones, and the clone wakes only once it is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject asset)
            {
                var copy = ScriptableObject.CreateInstance(asset.GetType());
                CopyFields(asset, copy, map);
                copy.name = asset.name + "(Clone)";
                return copy;
            }

            var source = original as GameObject ?? ((Component)original).gameObject;
            var root = Shell(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is GameObject from)
                    foreach (var component in from.components.Where(c => !(c is Transform) && !c.destroyed))
                    {
                        var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                        clone.gameObject = (GameObject)pair.Value;
                        clone.gameObject.components.Add(clone);
                        map[component] = clone;
                    }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, map);

            root.name = source.name + "(Clone)";
            root.active = source.active;
            if (root.activeInHierarchy) EngineHost.ActiveChanged(root, false);
            return original is GameObject ? root : (Object)map[original];
        }

        /// <summary>Creates the inactive objects and transforms of the hierarchy, mapping each original to its clone.</summary>
        private static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            var clone = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            clone.active = false;
            clone.tag = source.tag;
            clone.layer = source.layer;
            // Only local position and rotation are copied here, while Unity's Instantiate also
            // carries the source's local scale over to the clone.
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var child in source.transform.children.ToArray())
            {
                var childClone = Shell(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
                childClone.active = child.gameObject.active;
            }
            return clone;
        }

        /// <summary>A class marked [Serializable], or derived from one (as FSM actions are, which PlayMaker saves).</summary>
        private static bool Serializable(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                if ((t.Attributes & TypeAttributes.Serializable) != 0) return true;
            return false;
        }

        /// <summary>
        /// Public readonly fields pass this filter and are copied, while Unity's serializer skips
        /// readonly fields, so in Unity such a field keeps the value its constructor gave.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                        yield return field;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
            {
                object value;
                if (TryCopy(field.GetValue(from), map, out value))
                    field.SetValue(to, value);
            }
        }

        /// <summary>False when Unity would not serialize the value, so the clone keeps its own initial value.</summary>
        private static bool TryCopy(object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            object mapped;
            if (map.TryGetValue(value, out mapped)) { result = mapped; return true; }
            if (value is Object) return true;

            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    TryCopy(array.GetValue(i), map, out element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object element;
                    TryCopy(item, map, out element);
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (!Serializable(type) || value is Delegate) return false;

            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Recording the copy means a plain serializable object reached through several fields,
            // or through a cycle, stays one shared copy in the clone, while Unity's serializer
            // gives each field its own copy of such an object unless it is marked
            // [SerializeReference].
            map[value] = instance;
            CopyFields(value, instance, map);
            result = instance;
            return true;
        }
    }
}
