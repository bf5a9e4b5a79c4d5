// Stand-in for Unity's UnityEngine: objects, components, the hierarchy and MonoBehaviour, only as far as
// the hub's scripts, stubs/Davinci and stubs/Player use them. Not Unity's code; no rendering, physics or
// editor. The life cycle itself (Awake, OnEnable, Start, Update, coroutines) runs in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        #region Variables
        private string objectName = "";
        [NonSerialized] internal bool destroyed;
        #endregion

        #region Methods
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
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

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Host.Instantiate(original, parent);
        }

        /// <summary>
        /// Takes effect at the end of the frame; until then the object stays where it is.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
        #endregion
    }

    public sealed class GameObject : Object
    {
        #region Variables
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        private bool active = true;
        #endregion

        #region Methods
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { owner = this });
            Host.AddRoot(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return active && !isAsset && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Host.Refresh(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.owner = this;
            Serializer.FillDefaults(component);
            components.Add(component);
            Host.Refresh(this);
            return component;
        }

        /// <summary>
        /// Finds an active object of the loaded scene by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only the whole name is matched here, while Unity also reads a name containing '/' as
            // a path through the hierarchy.
            return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        #endregion
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        #region Variables
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        #endregion

        #region Methods
        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        /// <summary>
        /// localPosition stays as it was in this stub, unlike Unity, where SetParent(parent) keeps
        /// the world position and changes the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Detach();
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!gameObject.isAsset)
            {
                Host.AddRoot(gameObject);
            }
            Host.Refresh(gameObject);
        }

        /// <summary>
        /// For a root object this does nothing here, whereas Unity moves a root to the end of the
        /// scene's root objects.
        /// </summary>
        public void SetAsLastSibling()
        {
            List<Transform> siblings = parentTransform != null ? parentTransform.children : null;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Add(this);
            }
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Host.RemoveRoot(gameObject);
            }
            parentTransform = null;
        }
        #endregion
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                Host.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        #region Variables
        [NonSerialized] internal bool awoken, started, live;
        #endregion

        #region Methods
        /// <summary>
        /// Runs the routine up to its first yield now, then on the frames after, as Unity does.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.StopCoroutines(c => c.owner == this && c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.StopCoroutines(c => c.owner == this && c == routine);
        }

        /// <summary>
        /// Unity stops only coroutines started by name here, and nothing starts one by name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(c => c.owner == this);
        }
        #endregion
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeTime;
        internal int stepFrame;
        internal bool finished;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
