// Stand-in for UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour, ScriptableObject
// and CharacterController: a plain object model with no engine behind it. Instantiate clones a
// GameObject with its components (field by field) and children; Destroy works at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = Clone(original);
            TransformOf(copy).SetParent(parent);
            return (T)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Clone(original);
            TransformOf(copy).position = position;
            TransformOf(copy).rotation = rotation;
            return (T)copy;
        }

        private static Transform TransformOf(Object obj) => (obj as GameObject)?.transform ?? ((Component)obj).transform;

        /// <summary>
        /// Clones the whole GameObject of a component or GameObject and returns the clone's
        /// counterpart: the GameObject, or the component at the same place.
        /// </summary>
        private static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = source.Clone();
            copy.name = source.name + "(Clone)";
            return original is GameObject ? copy : copy.Components[source.Components.IndexOf((Component)original)];
        }

        /// <summary>
        /// Destroy acts at once here, whereas Unity delays it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            // Only a GameObject is taken out of the scene, with its children. A Component passed
            // here stays attached, unlike Unity, which removes it.
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                gameObject.RemoveFromScene();
            }
        }

        /// <summary>
        /// Every live object of the scene with a component of type T, prefabs included.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.Scene.SelectMany(gameObject => gameObject.Components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Scene.Add(this);
        }

        private GameObject()
        {
            Scene.Add(this);
        }

        public Transform transform => (Transform)Components[0];

        private Component Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
            return component;
        }

        /// <summary>
        /// No Awake or OnEnable reaches the new component, unlike Unity, which calls them on an
        /// added MonoBehaviour.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(required.Type.IsInstanceOfType))
                {
                    AddComponent(required.Type);
                }
            }
            return Attach((Component)Activator.CreateInstance(type));
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = Components.OfType<T>().ToList();
            foreach (Transform child in transform)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named method, public or not, on every component that has one; logs an error
        /// when none has.
        /// </summary>
        public void SendMessage(string methodName)
        {
            var received = false;
            foreach (var component in Components.ToArray())
            {
                for (var type = component.GetType(); type != null; type = type.BaseType)
                {
                    var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
                                                            BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                                null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        method.Invoke(component, null);
                        received = true;
                        break;
                    }
                }
            }

            if (!received)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        internal GameObject Clone()
        {
            var copy = new GameObject { name = name };
            foreach (var component in Components)
            {
                copy.Components.Add(component is Transform from ? from.CopyPose(copy) : component.CloneComponent(copy));
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone().transform.SetParent(copy.transform);
            }
            return copy;
        }

        internal void RemoveFromScene()
        {
            Scene.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.RemoveFromScene();
            }
        }
    }

    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;

        public override string name
        {
            get => Owner.name;
            set => Owner.name = value;
        }

        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => Owner.GetComponentsInChildren<T>();
        public void SendMessage(string methodName) => Owner.SendMessage(methodName);

        internal Component CloneComponent(GameObject owner)
        {
            // This is a shallow copy: the clone shares list and array fields with the original,
            // and references to objects in the copied hierarchy still point at the originals.
            // Unity instead copies serialized fields and remaps such references to the clone.
            var copy = (Component)MemberwiseClone();
            copy.Owner = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        /// <summary>
        /// World position; a parent's move does not carry its children.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        public void SetParent(Transform parent)
        {
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
        }

        /// <summary>
        /// Walks a snapshot of the children, so destroying them on the way is safe.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        internal Transform CopyPose(GameObject owner)
        {
            return new Transform { Owner = owner, position = position, rotation = rotation, localScale = localScale };
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called here, unlike Unity's CreateInstance, and the type needs a
        /// public parameterless constructor.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// No physics: Move adds the motion to the position.
    /// </summary>
    public class CharacterController : Component
    {
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }
    }
}
