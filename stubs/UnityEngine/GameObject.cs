// Stand-in for UnityEngine's GameObject (the engine is not available here): an object in the scene
// with a Transform and components, a name, tag, layer and its own active flag (Unity 3 style).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;   // DontDestroyOnLoad
        internal bool prefab;       // Engine.Prefab: an asset, out of the scene
        readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            _transform = (Transform)Attach(new Transform());
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>In the scene (not a prefab), not destroyed, and its own flag set.</summary>
        internal bool Live { get { return !destroyed && activeFlag && !transform.root.gameObject.prefab; } }

        // ---- Active ----
        /// <summary>The object's own flag: a parent's flag does not switch its children (Unity 3).</summary>
        public bool active
        {
            get { return activeFlag; }
            set
            {
                if (activeFlag == value) return;
                activeFlag = value;
                // Activating runs Awake on components not yet awoken, and deactivating stops
                // coroutines. Unlike Unity, neither one sends OnEnable or OnDisable to the
                // components.
                if (value) AwakeComponents();
                else Coroutine.StopAll(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        void AwakeComponents()
        {
            if (!Live) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !((MonoBehaviour)c).awoken && !c.destroyed && activeFlag)
                {
                    ((MonoBehaviour)c).awoken = true;
                    Messages.Call(c, "Awake", null);
                }
        }

        internal void AwakeTree()
        {
            AwakeComponents();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        // ---- Components ----
        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Collider) Physics.colliders.Add((Collider)c);
            if (c is Rigidbody) Physics.bodies.Add((Rigidbody)c);
            if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            AwakeComponents();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found);
            Component[] result = (Component[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (destroyed || !(includeInactive || activeFlag)) return;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, found);
        }

        // The old shortcuts to built-in components.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // ---- Messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Live) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Messages.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        // ---- Find (live objects in the scene, in creation order) ----
        public static GameObject Find(string name)
        {
            // The name is compared whole, so "Parent/Child" finds only an object literally named
            // that. Unity's Find instead walks the hierarchy by such a path.
            foreach (GameObject go in Engine.objects)
                if (go.Live && go.name == name) return go;
            return null;
        }

        /// <summary>
        /// In this stub, a tag that is not defined gives null here and an empty array from
        /// FindGameObjectsWithTag. Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.Live && go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.Live && go.tag == tag).ToArray();
        }
    }
}
