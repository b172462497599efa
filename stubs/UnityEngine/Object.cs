// Stand-in for the Unity engine, written for this project from what its scripts call: not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null</summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = (object)a == null || a.destroyed;
            bool bGone = (object)b == null || b.destroyed;
            if (aGone || bGone)
            {
                return aGone && bGone;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>The object goes at the end of the frame</summary>
        public static void Destroy(Object obj)
        {
            // Only game objects are queued, and a component passed here is left alone. Unity, by
            // contrast, destroys a component on its own.
            if (obj is GameObject go)
            {
                Host.doomed.Add(go);
            }
        }

        /// <summary>Copies a game object with its components and serialized fields, then runs the copy's Awake</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.SetActive(original.activeSelf);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Only the object's own components are copied and child objects are not, whereas
            // Unity's Instantiate copies the whole hierarchy below the original.
            for (int i = 1; i < original.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(original.components[i].GetType(), true);
                c.gameObject = clone;
                clone.components.Add(c);
                Host.Attach(c);
            }
            for (int i = 1; i < original.components.Count; i++)
            {
                foreach (FieldInfo f in SerializedFields(original.components[i].GetType()))
                {
                    f.SetValue(clone.components[i], CopyValue(f.GetValue(original.components[i]), original, clone));
                }
            }
            if (clone.activeInHierarchy)
            {
                Host.AwakePending(clone.components);
            }
            return clone;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Public and [SerializeField] instance fields, as the Unity serializer keeps them</summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Unlike Unity, this stub still copies a public field marked
                        // [NonSerialized], as well as fields of types Unity cannot serialize, such
                        // as dictionaries.
                        if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        {
                            fields.Add(f);
                        }
                    }
                }
                fieldCache[type] = fields;
            }
            return fields;
        }

        /// <summary>Arrays are copied; references to the original or its components point at the clone</summary>
        static object CopyValue(object value, GameObject original, GameObject clone)
        {
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), original, clone), i);
                }
                return copy;
            }
            if (ReferenceEquals(value, original))
            {
                return clone;
            }
            if (value is Component c && ReferenceEquals(c.gameObject, original))
            {
                return clone.components[original.components.IndexOf(c)];
            }
            // Any other value, a List or a class instance included, is shared with the original by
            // reference. Unity gives the copy its own serialized lists and serializable objects.
            return value;
        }
    }

    /// <summary>Marks a private field that the serializer keeps</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private string tagName = "Untagged";
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Host.objects.Add(this);
            Host.Tagged(tagName).Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public string tag
        {
            get { return tagName; }
            set
            {
                // Any string is accepted as a tag here, unlike Unity, which throws for a tag not
                // defined in the project.
                Host.Tagged(tagName).Remove(this);
                tagName = value;
                Host.Tagged(tagName).Add(this);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, and no OnEnable or OnDisable runs, unlike Unity.
            active = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>Adds a component; its Awake runs when the frame loop first finds it active</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Host.Attach(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.Tagged(tag))
            {
                if (go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Host.Tagged(tag))
            {
                if (go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            // Only the reference is stored. position stays a plain field that a moving parent does
            // not carry along, unlike Unity's transforms, which follow their parent.
            parent = p;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine up to its first yield, then on from the frame loop</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
        }
    }
}
