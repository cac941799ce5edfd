// Stand-in for Unity's engine (no registry serves it): objects, components and behaviours, only the members src/ and example/ call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.transform.position = position;
            foreach (var component in original.components)
            {
                clone.Attach(component.Clone());
            }
            Engine.objects.Add(clone);
            return clone;
        }

        public static void Destroy(GameObject obj)
        {
            // Removes the object at once, while Unity delays destruction until after the current
            // Update loop.
            Engine.objects.Remove(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            // Only objects created while a scene builder runs, or through Instantiate, are
            // registered; Unity puts every new GameObject in the active scene.
            if (Engine.building)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only flips the flag, with no OnEnable or OnDisable as Unity would send.
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Attach(new T());
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { behaviour = this, method = methodName, next = Engine.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.behaviour == this && i.method == methodName);
        }

        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
