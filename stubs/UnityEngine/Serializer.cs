// Stand-in for the engine's serializer: it creates the serializable class fields that are left null, and
// clones an object tree for Instantiate, pointing references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Type _type)
        {
            for (Type t = _type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsNotSerialized)
                        yield return field;
        }

        static bool IsSerializableClass(Type _type) =>
            _type.IsClass && _type.IsSerializable && !typeof(Object).IsAssignableFrom(_type) && _type != typeof(string)
            && !_type.IsArray && !typeof(IList).IsAssignableFrom(_type) && !typeof(Delegate).IsAssignableFrom(_type);

        internal static void Fill(object _target, int _depth)
        {
            // Nesting stops once _depth passes 7; Unity's serializer goes down to 10 levels.
            if (_depth > 7) return;
            foreach (FieldInfo field in Fields(_target.GetType()))
            {
                if (field.GetValue(_target) != null || !IsSerializableClass(field.FieldType)) continue;
                object value = Activator.CreateInstance(field.FieldType);
                Fill(value, _depth + 1);
                field.SetValue(_target, value);
            }
        }

        internal static GameObject Clone(GameObject _source, Dictionary<object, object> _map)
        {
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject clone = Create(_source, _map, pairs);
            foreach ((Component source, Component copy) in pairs)
                foreach (FieldInfo field in Fields(source.GetType()))
                    field.SetValue(copy, Copy(field.GetValue(source), _map));
            return clone;
        }

        static GameObject Create(GameObject _source, Dictionary<object, object> _map, List<(Component, Component)> _pairs)
        {
            GameObject clone = new GameObject(_source.name);
            clone.tag = _source.tag;
            if (!_source.activeSelf) clone.SetActive(false);
            // Only the name, tag, own active flag, local position and local rotation are carried
            // over; Unity's Instantiate copies the whole transform, scale included.
            clone.transform.localPosition = _source.transform.localPosition;
            clone.transform.localEulerAngles = _source.transform.localEulerAngles;
            _map[_source] = clone;
            _map[_source.transform] = clone.transform;
            foreach (Component item in _source.components)
            {
                if (item is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(item.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                _map[item] = copy;
                _pairs.Add((item, copy));
            }
            foreach (Transform child in _source.transform.children)
                Create(child.gameObject, _map, _pairs).transform.parent = clone.transform;
            return clone;
        }

        static object Copy(object _value, Dictionary<object, object> _map)
        {
            switch (_value)
            {
                case null:
                case Delegate _:
                    return null;
                case Object item:
                    return _map.TryGetValue(item, out object copy) ? copy : item;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), _map), i);
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object element in list) newList.Add(Copy(element, _map));
                    return newList;
            }
            // A class that isn't serializable is handed to the clone by reference; Unity does not
            // copy such a field, so its clone keeps its own initial value.
            if (!IsSerializableClass(_value.GetType())) return _value;
            object result = Activator.CreateInstance(_value.GetType());
            foreach (FieldInfo field in Fields(_value.GetType()))
                field.SetValue(result, Copy(field.GetValue(_value), _map));
            return result;
        }
    }
}
