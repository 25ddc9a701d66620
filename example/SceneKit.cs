// Helpers that build a scene in code, the way a Unity scene file would have held it.
using System;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    /// <summary>An active object at local position (x, y) under parent (or at the root).</summary>
    public static GameObject Make(string name, float x, float y, Transform parent = null, string tag = null, int layer = 0)
    {
        GameObject go = new GameObject(name);
        // A child made under an inactive object starts inactive too (each object has its own flag).
        if (parent != null)
        {
            go.transform.parent = parent;
            if (!parent.gameObject.active) go.active = false;
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    /// <summary>An object with a w x h box collider, so a tap at its position hits it by name; a
    /// trigger, so it pushes nothing that falls or flies past.</summary>
    public static BoxCollider Button(string name, float x, float y, float w, float h, Transform parent = null)
    {
        BoxCollider box = Add<BoxCollider>(Make(name, x, y, parent));
        box.size = new Vector3(w, h, 1);
        box.isTrigger = true;
        return box;
    }

    /// <summary>A sound: the art and audio are missing, so a clip is only its name.</summary>
    public static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    /// <summary>A blank sprite object (placeholder art) at local (x, y).</summary>
    public static tk2dSprite Sprite(string name, float x, float y, Transform parent = null, string tag = null, int layer = 0)
    {
        return Add<tk2dSprite>(Make(name, x, y, parent, tag, layer));
    }

    /// <summary>A text object at local (x, y).</summary>
    public static tk2dTextMesh Text(string name, float x, float y, Transform parent = null)
    {
        return Add<tk2dTextMesh>(Make(name, x, y, parent));
    }

    /// <summary>
    /// A prefab: a template out of the scene (it and its children get no calls, are not found and
    /// do not collide); Instantiate makes live copies. Build its children under it as usual.
    /// </summary>
    public static GameObject Prefab(string name, float x = 0, float y = 0, string tag = null, int layer = 0)
    {
        GameObject go = Make(name, x, y, null, tag, layer);
        Engine.Prefab(go);
        return go;
    }

    /// <summary>
    /// Every still-null public field of the MonoBehaviours under root that holds an AudioClip, a
    /// sprite, an animated sprite, a text or a GameObject gets a blank placeholder: a clip named
    /// after the field, or an active child object named after the field holding that component.
    /// Objects that scripts call into are wired by hand, not left to this. Fields named in
    /// leaveEmpty stay null (a scene that left them unassigned).
    /// </summary>
    public static void FillBlanks(GameObject root, params string[] leaveEmpty)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren(typeof(MonoBehaviour), true))
        {
            foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(mb) as UnityEngine.Object != null || Array.IndexOf(leaveEmpty, f.Name) >= 0) continue;
                Type t = f.FieldType;
                if (t == typeof(AudioClip))
                    f.SetValue(mb, Clip(f.Name));
                else if (t == typeof(GameObject))
                    f.SetValue(mb, Make(f.Name, 0, 0, mb.transform));
                else if (t == typeof(tk2dSprite) || t == typeof(tk2dBaseSprite) || t == typeof(tk2dAnimatedSprite) || t == typeof(tk2dTextMesh))
                {
                    GameObject go = Make(f.Name, 0, 0, mb.transform);
                    f.SetValue(mb, go.AddComponent(t == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : t));
                }
            }
        }
    }
}
