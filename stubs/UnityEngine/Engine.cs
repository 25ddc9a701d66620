// Stand-in for the Unity player loop (the engine is not available here): not a Unity API but the
// host's handle on the stand-in — it steps frames at a fixed step, loads scenes and resets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public static float fixedDeltaTime = 1f / 60f;          // one frame = one fixed step of game time
        public static Action<int> sceneBuilder;                  // the host builds scene `index` in it
        public static string[] sceneNames = { "titleScreen", "game" };
        public static Action<string> output = Console.WriteLine; // every line a player sees or hears
        public static bool quit;                                 // set by Application.Quit

        internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static int pendingLevel = -1;
        internal static bool atEndOfFrame;

        /// <summary>Turns a built object into a prefab: an asset out of the scene (it and its
        /// children get no calls, are not found and do not collide); Instantiate makes live copies.</summary>
        public static void Prefab(GameObject root)
        {
            root.transform.parent = null;
            root.prefab = true;
        }

        /// <summary>A fresh launch: every object gone, time 0, input cleared.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            Physics.Clear();
            Coroutine.Clear();
            pendingDestroys.Clear();
            pendingLevel = -1;
            atEndOfFrame = false;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Clear();
            quit = false;
        }

        /// <summary>Loads a scene now: every object not kept by DontDestroyOnLoad goes, then the
        /// host builds the scene.</summary>
        public static void LoadLevel(int index)
        {
            pendingLevel = -1;
            // A kept object under a parent that goes is moved to the root first.
            foreach (GameObject go in objects.ToArray())
                if (Kept(go) && go.transform.parent != null && !Kept(go.transform.parent.gameObject)) go.transform.parent = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !Kept(go)) DestroyNow(go);
            output("scene " + sceneNames[index]);
            if (sceneBuilder != null) sceneBuilder(index);
        }

        static bool Kept(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject.keepOnLoad) return true;
            return false;
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, then the
        /// end of the frame (WaitForEndOfFrame, Destroy, a pending LoadLevel, input edges cleared).</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = fixedDeltaTime;
            Time.time += fixedDeltaTime;

            foreach (MonoBehaviour mb in Running())
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Messages.Call(mb, "Start", null);
                }
            Call("FixedUpdate");
            Physics.Step(fixedDeltaTime);
            Call("Update");
            Coroutine.ResumeAll(false);
            Call("LateUpdate");

            atEndOfFrame = true;
            Coroutine.ResumeAll(true);
            foreach (var pending in pendingDestroys.ToArray())
                if (Time.time >= pending.Value - 1e-4f)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            behaviours.RemoveAll(mb => mb.destroyed);
            atEndOfFrame = false;
            if (pendingLevel >= 0) LoadLevel(pendingLevel);
            Input.EndFrame();
        }

        /// <summary>Steps frames until that much game time has passed or the game quits.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (!quit && Time.time < end) Step();
        }

        static MonoBehaviour[] Running() { return behaviours.ToArray(); }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.Live;
        }

        static void Call(string method)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.started && Runs(mb)) Messages.Call(mb, method, null);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.SetParentRaw(null);
                foreach (Component c in go.components.ToArray())
                    if (c is Transform) c.destroyed = true; else DestroyNow(c);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            var component = (Component)obj;
            if (component is Transform) { Debug.LogError("Destroying the Transform component is not allowed."); return; }
            component.destroyed = true;
            component.gameObject.components.Remove(component);
            if (component is MonoBehaviour) Coroutine.StopAll((MonoBehaviour)component);
            if (component is Collider) Physics.colliders.Remove((Collider)component);
            if (component is Rigidbody) Physics.bodies.Remove((Rigidbody)component);
        }
    }
}
