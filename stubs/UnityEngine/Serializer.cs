// Stand-in for the engine's serializer: the defaults it gives serialized fields when a component is added,
// and Instantiate's copy of a hierarchy with its references pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsSerialized(FieldInfo f) => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>The fields the engine keeps: serialized ones for scripts, all of them for built-in components.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            bool script = typeof(MonoBehaviour).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type);
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (script ? IsSerialized(f) : !f.IsInitOnly && !f.IsNotSerialized) yield return f;
        }

        /// <summary>Null serialized fields get empty events, lists and arrays, "" and new serializable objects.</summary>
        internal static void ApplyDefaults(object target, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                // A plain serializable class is filled here only while depth is below 3, whereas
                // Unity nests such classes up to ten levels.
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) value = Activator.CreateInstance(t);
                else if (depth < 3 && IsSerializableClass(t)) { value = Activator.CreateInstance(t); ApplyDefaults(value, depth + 1); }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>A copy of a serialized value, objects of the copied hierarchy replaced by their copies.</summary>
        internal static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null field of a serializable class type stays null in this copy; Unity's
                // serializer gives it a new instance instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string s: return s;
                case UnityEventBase e: return e.CopyWith(map);
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map), i);
                    return newArray;
                // Dictionaries are copied entry by entry here, while Unity does not serialize
                // them, so its Instantiate does not carry their contents over.
                case IDictionary dictionary:
                    var newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) newDictionary[entry.Key] = Copy(entry.Value, map);
                    return newDictionary;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            if (!IsSerializableClass(value.GetType())) return value;
            var newObject = Activator.CreateInstance(value.GetType());
            foreach (var f in Fields(value.GetType())) f.SetValue(newObject, Copy(f.GetValue(value), map));
            return newObject;
        }
    }

    static class Cloner
    {
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original is Component c ? c.gameObject : (GameObject)(object)original;
            var map = new Dictionary<object, object>();
            var root = CopyHierarchy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var f in Serializer.Fields(pair.Key.GetType())) f.SetValue(pair.Value, Serializer.Copy(f.GetValue(pair.Key), map));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value)._enabled = b._enabled;
            }
            if (parent != null) root.transform.SetParent(parent, false);
            root.transform.position = position;
            root.transform.rotation = rotation;
            if (root.activeInHierarchy) EngineHost.RefreshActivation(root);
            return original is Component ? (T)map[original] : (T)(object)root;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, _activeSelf = source._activeSelf };
            if (source.transform is RectTransform) copy.transform.BecomeRect();
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source._components.Where(k => !(k is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy._components.Add(clone);
                EngineHost.Components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform._children)
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform._parent = copy.transform;
                copy.transform._children.Add(childCopy.transform);
            }
            return copy;
        }
    }
}
