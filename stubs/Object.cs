// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain state, with invokes, coroutines and messages run by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies only the object's own components, shallowly: children are not copied, a
        /// component's references to parts of the original still point there, and the copy is
        /// active whatever the original's state; Unity copies the hierarchy and remaps such
        /// references.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.components.Clear();
            foreach (var c in original.components)
                copy.components.Add(c.CloneFor(copy));
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var b in copy.components.OfType<MonoBehaviour>())
                Engine.Send(b, "Awake");
            return copy;
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object in the scene, with a Transform and the given components.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            foreach (var t in types) AddComponent(t);
            Engine.scene.Add(this);
        }

        /// <summary>Host side: takes the object out of the scene, to serve as a prefab.</summary>
        public GameObject AsPrefab()
        {
            Engine.scene.Remove(this);
            return this;
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// No Awake is sent here; Unity calls it at once on an active object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.started = false;
            return c;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => Engine.invokes.RemoveAll(c => ReferenceEquals(c.owner, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => ReferenceEquals(c.owner, this) && c.method == methodName);

        public void StartCoroutine(string methodName)
        {
            var routine = new Engine.Routine { owner = this, name = methodName, body = (IEnumerator)Engine.Send(this, methodName) };
            Engine.routines.Add(routine);
            Engine.Step(routine);
        }

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == methodName);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        /// <summary>
        /// Only sets the parent, and position stays independent of it; Unity moves children with
        /// their parent.
        /// </summary>
        public void SetParent(Transform p) => parent = p;

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            var d = relativeTo == Space.Self ? rotation * new Vector3(x, y, z) : new Vector3(x, y, z);
            position = position + d;
        }

        /// <summary>
        /// Turns about z only, ignoring x, y and relativeTo; Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) =>
            rotation = Quaternion.Euler(0, 0, rotation.angle + z);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}
