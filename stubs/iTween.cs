// Stand-in for iTween, a Unity tweening add-on (not available here). Written from the game's calls:
// MoveTo / ScaleTo / RotateTo with a Hashtable (or RotateTo with a Vector3 and a time), Hash, Stop.
// Each tween is an iTween component added to its target; it runs in Update, over game time, only while
// the target is active. Keys (case-insensitive): x, y, z, position, scale, rotation, time (default 1 s),
// delay (default 0), islocal (default false; ScaleTo is always local), easetype (default easeOutExpo;
// linear, easeInExpo, easeOutExpo, easeOutElastic, easeOutBounce), oncomplete, oncompletetarget,
// oncompleteparams. Unset axes keep the value the object has when the tween starts (after its delay).
// A tween that starts ends any running tween of the same kind on that object; Stop ends them all.
// At the end the exact target value is set, then oncomplete is sent with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Scale, Rotate }

    Kind kind;
    bool launched, isLocal, running, finished;
    float duration = 1f, delay, elapsed;
    bool counting;           // false until the first Update after creation
    float createdAt;
    Func<float, float> ease = EaseOutExpo;
    float?[] to = new float?[3];
    Vector3 from, target;
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args, "position");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args, "scale");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args, "rotation");
    public static void RotateTo(GameObject target, Vector3 rotation, float time) =>
        RotateTo(target, Hash("rotation", rotation, "time", time));

    // Ends every tween on the object (running or still waiting out its delay), without oncomplete.
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween t in On(target)) t.End();
    }

    static List<iTween> On(GameObject go)
    {
        var list = new List<iTween>();
        foreach (Component c in go.GetComponentsInChildren(typeof(iTween), true))
            if (c.gameObject == go) list.Add((iTween)c);
        return list;
    }

    static void Launch(GameObject go, Kind kind, Hashtable args, string vectorKey)
    {
        var tw = go.AddComponent<iTween>();
        tw.launched = true;
        tw.kind = kind;
        tw.createdAt = Time.time;
        foreach (DictionaryEntry e in args)
        {
            object v = e.Value;
            switch (e.Key.ToString().ToLowerInvariant())
            {
                case "x": tw.to[0] = Convert.ToSingle(v); break;
                case "y": tw.to[1] = Convert.ToSingle(v); break;
                case "z": tw.to[2] = Convert.ToSingle(v); break;
                case "time": tw.duration = Convert.ToSingle(v); break;
                case "delay": tw.delay = Convert.ToSingle(v); break;
                case "islocal": tw.isLocal = Convert.ToBoolean(v); break;
                case "easetype": tw.ease = Ease(v.ToString()); break;
                case "oncomplete": tw.onComplete = v.ToString(); break;
                case "oncompletetarget": tw.onCompleteTarget = (GameObject)v; break;
                case "oncompleteparams": tw.onCompleteParams = v; break;
                default:
                    if (e.Key.ToString().ToLowerInvariant() != vectorKey)
                        throw new ArgumentException("iTween stand-in: unsupported key " + e.Key);
                    Vector3 p = (Vector3)v;
                    tw.to[0] = p.x; tw.to[1] = p.y; tw.to[2] = p.z;
                    break;
            }
        }
    }

    void Update()
    {
        if (finished) return;
        if (!launched) { End(); return; }   // a copy made by Instantiate: its tween is not copied
        // The first Update comes the frame after the call; count the game time since the call.
        elapsed = counting ? elapsed + Time.deltaTime : Time.time - createdAt;
        counting = true;
        if (!running)
        {
            if (elapsed + 1e-4f < delay) return;
            Begin();
        }
        float t = duration <= 0 ? 1f : (elapsed - delay) / duration;
        if (t + 1e-4f >= 1f)
        {
            Apply(target);
            End();
            if (onComplete != null)
                (onCompleteTarget != null ? onCompleteTarget : gameObject)
                    .SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
            return;
        }
        float k = ease(Mathf.Clamp01(t));
        Vector3 d = target - from;
        Apply(from + d * k);
    }

    void Begin()
    {
        running = true;
        foreach (iTween other in On(gameObject))
            if (other != this && other.running && !other.finished && other.kind == kind) other.End();
        from = Current();
        target = new Vector3(to[0] ?? from.x, to[1] ?? from.y, to[2] ?? from.z);
        if (kind == Kind.Rotate)   // turn each angle the shorter way
            target = from + new Vector3(DeltaAngle(from.x, target.x), DeltaAngle(from.y, target.y), DeltaAngle(from.z, target.z));
    }

    static float DeltaAngle(float a, float b)
    {
        float d = (b - a) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Move: return isLocal ? transform.localPosition : transform.position;
            case Kind.Scale: return transform.localScale;
            default: return (isLocal ? transform.localRotation : transform.rotation).eulerAngles;
        }
    }

    void Apply(Vector3 v)
    {
        switch (kind)
        {
            case Kind.Move: if (isLocal) transform.localPosition = v; else transform.position = v; break;
            case Kind.Scale: transform.localScale = v; break;
            default: if (isLocal) transform.localRotation = Quaternion.Euler(v); else transform.rotation = Quaternion.Euler(v); break;
        }
    }

    void End()
    {
        if (finished) return;
        finished = true;
        Destroy(this);
    }

    static Func<float, float> Ease(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "linear": return t => t;
            case "easeinexpo": return t => t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            case "easeoutexpo": return EaseOutExpo;
            case "easeoutelastic": return EaseOutElastic;
            case "easeoutbounce": return EaseOutBounce;
            default: throw new ArgumentException("iTween stand-in: unsupported easetype " + name);
        }
    }

    static float EaseOutExpo(float t) => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);

    // Overshoots and settles: a decaying sine with a period of 0.3 of the tween.
    static float EaseOutElastic(float t)
    {
        if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
        const float p = 0.3f;
        return 1 + (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * 2 * Math.PI / p));
    }

    // Hits the end and bounces back three times, each bounce smaller.
    static float EaseOutBounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d; return n * t * t + 0.984375f;
    }
}
