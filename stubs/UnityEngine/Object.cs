// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject),
// written for this project's callers. There is no engine: EngineHost runs the lifecycle messages and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) EngineHost.Destroy(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        private string objectTag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineHost.Register(this);
            if (components != null)
                foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                    AddComponent(type);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is kept as a tag here, while Unity throws when the tag is not defined in its
        /// tag manager.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value; } }
        /// <summary>
        /// Any int is kept here, while Unity takes only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool wasActive = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds the [RequireComponent] concrete types first, then wakes the component at once when active.</summary>
        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added here, while Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var needed = require.m_Type0;
                if (!needed.IsInterface && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            EngineHost.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }


        public bool CompareTag(string tag) { return objectTag == tag; }

        /// <summary>Calls the method of that name, at any access level, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.destroyed)
                    EngineHost.Send(behaviour, methodName, value);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that no active object has gives null here, while Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.Objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableSent, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutine(routine); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            return instance;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldedFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
