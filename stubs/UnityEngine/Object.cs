// Stand-in for the Unity engine: objects, their lifetime, the scene's hierarchy and the queries over it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned in this stub, and the rotation argument is ignored.
            // Unity also accepts a component, clones its GameObject and returns the matching copy,
            // and applies the rotation.
            GameObject clone = Clone((GameObject)(Object)original, null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            foreach (MonoBehaviour behaviour in clone.transform.All().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>())
            {
                // Here Awake runs on every MonoBehaviour in the clone, even inactive ones, and
                // OnEnable never runs. Unity sends Awake and OnEnable only to active objects.
                Engine.Send(behaviour, "Awake");
            }
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name) { layer = original.layer, tag = original.tag };
            clone.SetActive(original.activeSelf);
            clone.transform.SetParent(parent);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localScale = original.transform.localScale;
            clone.transform.forward = original.transform.forward;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // This copies every field, serialized or not, and leaves references into the
                // original hierarchy pointing there. Unity copies only serialized fields and
                // remaps such references to their clones.
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                for (Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(copy) != null)
                        {
                            field.SetValue(copy, Activator.CreateInstance(field.FieldType, field.GetValue(copy)));
                        }
                    }
                }
                clone.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, clone.transform);
            }
            return clone;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    DestroyImmediate(component);
                }
                gameObject.transform.SetParent(null);
                Engine.objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour)
                {
                    Engine.Send(behaviour, "OnDestroy");
                }
            }
            obj.destroyed = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.Components(type).ToArray();
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Components(typeof(T)).Cast<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        public readonly Transform transform;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // In the scene: not destroyed, active, and not a prefab or part of one.
        internal bool live { get { return !destroyed && activeInHierarchy && !transform.root.gameObject.prefab; } }

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable, and sends Awake on
        /// first activation.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Send(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.live && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>
        /// This search includes inactive objects, while Unity's default call skips them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Inactive children are searched here too, unlike Unity's default.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return transform.All().Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _forward = Vector3.forward;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 forward { get { return _forward; } set { _forward = value.normalized; } }
        public Vector3 right { get { return Vector3.Cross(Vector3.up, _forward).normalized; } }

        /// <summary>
        /// Parent rotation plays no part here, unlike in Unity. Only the parent's position and
        /// scale map between local and world.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.TransformVector(localPosition); }
            set
            {
                Vector3 scale = _parent == null ? Vector3.one : _parent.lossyScale;
                Vector3 local = _parent == null ? value : value - _parent.position;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Vector3 TransformVector(Vector3 vector) { return Vector3.Scale(lossyScale, vector); }

        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            position = world;
        }

        // This transform and all below it, depth first.
        internal IEnumerable<Transform> All()
        {
            return new[] { this }.Concat(children.ToArray().SelectMany(c => c.All()));
        }
    }
}
