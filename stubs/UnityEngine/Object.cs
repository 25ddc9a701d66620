// Stand-in for UnityEngine's Object (the engine is not available here): a name, the "destroyed
// object equals null" test, Instantiate (a deep copy of an object tree), Destroy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// The text in brackets is the short type name, such as "Player (GameObject)", where Unity
        /// gives the namespace-qualified name, "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // A destroyed object compares equal to null and tests false, as in Unity.
        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.keepOnLoad = true;
        }

        // ---- Find ----
        /// <summary>Every live object of that type on active objects in the scene; a GameObject[]
        /// for typeof(GameObject), otherwise an array of the asked component type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.Live) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result[i] = found[i];
            return result;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original)
        {
            Transform t = AsGameObject(original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>Copies the whole object tree of original (a GameObject or a component) with its
        /// components; references into the tree point at the copies. Returns the copy of original.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = AsGameObject(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.AwakeTree();
            return map[original];
        }

        static GameObject AsGameObject(Object o)
        {
            if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
            // Anything that is neither a GameObject nor a Component fails this cast with an
            // InvalidCastException in this stub, while Unity's Instantiate also copies other
            // objects, such as a ScriptableObject.
            return o as GameObject ?? ((Component)o).gameObject;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            map[src.transform] = go.transform;
            go.transform.SetParentRaw(parent);
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        // MonoBehaviours copy what Unity serializes (public fields not [NonSerialized], and
        // [SerializeField] ones); the built-in stand-in components copy all their state fields.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool script = src is MonoBehaviour;
            Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
            for (Type t = src.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (script && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A collection of collections, such as List<int[]> or List<List<int>>, passes this
            // test and the next one, though Unity does not serialize nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field of a serializable class stays null in the copy, where Unity's
            // serializer gives the copy a new default instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object)
            {
                Object copy;
                return map.TryGetValue((Object)v, out copy) ? copy : v;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            // A struct is returned as it is, so Object references held inside a serializable
            // struct still point into the original tree, unlike Unity, which remaps them to the
            // copies.
            if (v.GetType().IsValueType || !Serializable(v.GetType())) return v;
            object obj = Activator.CreateInstance(v.GetType(), true);
            for (Type t = v.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(obj, CopyValue(f.GetValue(v), map));
            return obj;
        }
    }
}
