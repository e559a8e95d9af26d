// Stand-in for the Unity engine: objects, components, scripts and the transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;

        internal readonly int id = ++_lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Copies the object with its children; references that the copied components hold to the
        /// original's parts point at the copy's parts. Prefabs stand in this scene as inactive
        /// objects, so the copy starts active, as a copy of a prefab asset does.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // A component passed as original becomes null here and the copy fails, unlike Unity,
            // which copies its GameObject and returns the copy's component.
            GameObject copy = _Copy(original as GameObject, null, copies);

            foreach (Object part in copies.Values)
                for (Type type = part.GetType(); part is MonoBehaviour && type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(part) is Object value && copies.TryGetValue(value, out Object mapped))
                            field.SetValue(part, mapped);

            copy.name = original.name + "(Clone)";
            copy.SetActive(true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;

            return copy as T;
        }

        private static GameObject _Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;

            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;

                Component part = (Component)component.Copy();
                part.gameObject = copy;
                copy.components.Add(part);
                copies[component] = part;
            }

            foreach (GameObject child in Engine.objects.ToArray())
                if (child.transform.parent == original.transform)
                    _Copy(child, copy.transform, copies);

            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only a flag is set, so a destroyed component is still returned by GetComponent and,
            // as a script, still gets Update; Unity removes it.
            obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes: Awake waits for the next RunFrame and OnEnable or OnDisable
            // is never sent, unlike Unity, which calls them at once.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next RunFrame here, whereas Unity calls it inside AddComponent
            // on an active object.
            T component = new T();
            component.gameObject = this;
            components.Add(component);

            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;

            return default(T);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws.
            return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
    }

    /// <summary>
    /// Position and rotation are kept relative to the parent; the parent's scale is not applied.
    /// </summary>
    public class Transform : Component
    {
        private Transform _parent;

        internal Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                _parent = value;
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }
}
