using System.Reflection;
using UnityEngine;

namespace Obtanix.Tests
{
    // Builds objects as a scene file would: serialized fields are set before the component wakes.
    public static class Wiring
    {
        public static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            Set(component, fields);
            go.SetActive(true);
            return component;
        }

        public static void Set(object target, params (string field, object value)[] fields)
        {
            foreach (var (name, value) in fields)
            {
                FieldInfo field = null;
                for (var type = target.GetType(); field == null; type = type.BaseType)
                {
                    field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                field.SetValue(target, value);
            }
        }
    }
}
