// Engine stand-in, not the engine: the object model (objects, components, scripts, transforms)
// with only the members that the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model: a destroyed object reads as false and equals null,
    /// Destroy marks an object and every child under it as dying and queues them on Host.dead,
    /// components are found by type on their GameObject, and activation and enabling hand work to
    /// Host.
    /// </summary>
    public class Object
    {
        internal bool dying, destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (a || b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Host.Clone(original, null);
        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, which gives the copy that
        /// rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position);

        public static void Destroy(Object o)
        {
            if (o is GameObject go) foreach (var t in go.transform.Tree()) t.gameObject.Kill();
            else o.Kill();
        }

        void Kill()
        {
            if (this is GameObject go) foreach (var c in go.components) c.dying = true;
            dying = true;
            Host.dead.Add(this);
        }

        public static void DontDestroyOnLoad(Object o) =>
            ((o as GameObject) ?? ((Component)o).gameObject).transform.root.gameObject.keep = true;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, keep, activeSelfField = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && !dying && (transform.parent ? transform.parent.gameObject.activeInHierarchy : !prefab);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Host.Print(name + (value ? " shown" : " hidden"));
            // Hiding calls no OnDisable in this stub, unlike Unity, which calls it on the object's
            // enabled behaviours.
            if (value) Host.Wake(this, true);
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = Attach((Component)Activator.CreateInstance(type));
            Host.Wake(c);
            return c;
        }

        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string t) => Host.Live().FirstOrDefault(g => g.tag == t && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public void SendMessage(string method) => Host.Send(gameObject, method);
        internal virtual void OnWake() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Setting false calls no OnDisable in this stub, unlike Unity.
                if (value && awoken && gameObject.activeInHierarchy) Host.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);
        public void Invoke(string method, float time) => StartCoroutine(Later(method, time));

        IEnumerator Later(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Call(this, method);
        }
    }

    public class Transform : Component
    {
        [NonSerialized] Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Vector3 lossyScale => _parent ? Vector3.Scale(_parent.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            get => _parent ? _parent.position + Vector3.Scale(_parent.lossyScale, localPosition) : localPosition;
            set
            {
                if (!_parent) { localPosition = value; return; }
                Vector3 d = value - _parent.position, s = _parent.lossyScale;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Transform parent
        {
            get => _parent;
            set
            {
                var p = position;
                SetParent(value);
                position = p;
                Host.Wake(gameObject, false);
            }
        }

        internal void SetParent(Transform p)
        {
            if (_parent) _parent.children.Remove(this);
            _parent = p;
            if (p) p.children.Add(this);
        }

        public Transform root => _parent ? _parent.root : this;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += translation;

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
