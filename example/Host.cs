// The engine's part and no more: launch the game on the stand-ins, play an input script, print what shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Host
{
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>A fresh launch: scene 0 loaded, game statics as at the first launch.</summary>
    public static void Launch(int seed, string prefsFile, bool android = false)
    {
        RestoreStatics();
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.path = prefsFile;
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Engine.sceneBuilder = index => { if (index == 0) TitleScene.Build(); else GameScene.Build(); };
        Engine.LoadLevel(0);
    }

    /// <summary>Plays a script, one command a line, until its end or until the game quits.</summary>
    public static void Play(TextReader script)
    {
        string line;
        while (!Engine.quit && (line = script.ReadLine()) != null) Do(line);
    }

    /// <summary>
    /// One command: wait SECONDS | tap X Y | axis NAME VALUE | tilt X Y Z | type TEXT |
    /// swipe X1 Y1 X2 Y2 | show [all]. Blank lines and lines starting with # are skipped.
    /// </summary>
    public static void Do(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#") || Engine.quit) return;
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "wait":
                // Whole frames, so a script plays the same frames however its waits are split.
                for (int n = (int)Math.Round(F(w[1]) / Engine.fixedDeltaTime); n > 0 && !Engine.quit; n--) Engine.Step();
                break;
            case "tap":
                Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                Press(true);
                Press(false);
                break;
            case "axis": Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), F(w[w.Length - 1])); break;
            case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); break;
            case "type":
                foreach (char c in line.Substring(4).Trim())
                {
                    if (Engine.quit) break;
                    Input.inputString = c.ToString();
                    Engine.Step();
                }
                break;
            case "swipe":
                Vector3 a = new Vector3(F(w[1]), F(w[2]), 0), b = new Vector3(F(w[3]), F(w[4]), 0);
                Input.mousePosition = a;
                Press(true);
                for (int i = 1; i <= 5 && !Engine.quit; i++)
                {
                    Input.mousePosition = Vector3.Lerp(a, b, i / 5f);
                    Engine.Step();
                }
                Press(false);
                break;
            case "show": Show(w.Length > 1 && w[1] == "all"); break;
            default: throw new ArgumentException("unknown command: " + line);
        }
    }

    static void Press(bool held)
    {
        if (Engine.quit) return;
        Input.SetMouseButton(held);
        Engine.Step();
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints what would be drawn and heard: the active sprites (object, sprite name, position,
    /// colour, scale if not 1), texts (object, position, committed text), audio sources (object,
    /// clip, volume, playing), the ad banner and button colliders (colliders without a rigidbody: name, position).
    /// Only what lies on the screen (with a margin) unless all is true.
    /// </summary>
    public static void Show(bool all = false)
    {
        Camera cam = Camera.main;
        Vector3 o = cam ? cam.transform.position : Vector3.zero;
        Func<Component, bool> seen = c =>
        {
            Vector3 p = c.transform.position - o;
            return all || (p.x > -100 && p.x < Screen.width + 100 && p.y > -100 && p.y < Screen.height + 100);
        };
        Engine.output(string.Format(CultureInfo.InvariantCulture, "show {0:0.00} s", Time.time));
        foreach (tk2dBaseSprite s in UnityEngine.Object.FindObjectsOfType(typeof(tk2dBaseSprite)))
        {
            if (!seen(s)) continue;
            Color c = s.color;
            float scale = s.transform.lossyScale.x;
            float turn = s.transform.eulerAngles.z;
            if (turn > 180) turn -= 360;
            Engine.output(string.Format(CultureInfo.InvariantCulture, "  sprite {0} {1} {2} rgba {3:0.##},{4:0.##},{5:0.##},{6:0.##}{7}{8}",
                s.name, SpriteName(s), P(s.transform.position), c.r, c.g, c.b, c.a,
                Mathf.Abs(scale - 1) > 0.005f ? string.Format(CultureInfo.InvariantCulture, " scale {0:0.##}", scale) : "",
                Mathf.Abs(turn) > 0.5f ? string.Format(CultureInfo.InvariantCulture, " turned {0:0}", turn) : ""));
        }
        foreach (tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
            if (seen(t)) Engine.output(string.Format("  text {0} {1}: {2}", t.name, P(t.transform.position), t.CommittedText));
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            if (a.clip != null) Engine.output(string.Format(CultureInfo.InvariantCulture, "  audio {0} {1} volume {2:0.##}{3}",
                a.name, a.clip.name, a.volume, a.isPlaying ? " playing" : ""));
        foreach (AdMobPlugin ad in UnityEngine.Object.FindObjectsOfType(typeof(AdMobPlugin)))
            Engine.output("  ad " + ad.name + (ad.IsHidden ? " hidden" : " banner"));
        foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
            if (c.enabled && c.attachedRigidbody == null && seen(c))
                Engine.output(string.Format("  button {0} {1}", c.name, P(c.transform.position)));
    }

    static string SpriteName(tk2dBaseSprite s)
    {
        return s.CurrentSpriteName ?? "blank";
    }

    static string P(Vector3 p)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#}", p.x, p.y);
    }

    // The game's scripts keep static fields across a scene load, as in Unity; a new launch in the
    // same process puts them back as they were before the first launch.
    static void RestoreStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(PlayerAI).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
            }
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> kv in initialStatics) kv.Key.SetValue(null, kv.Value);
    }
}
