// Stand-in for 2D Toolkit (tk2d), a Unity add-on for sprites, sprite animations and text meshes (not
// available here, and neither is the game's art). Written from the game's calls.
// Sprites: every sprite name the game asks for becomes a blank placeholder sprite with its own id in
// one shared placeholder collection; a sprite keeps its id, and CurrentSpriteName tells a host which
// sprite shows. Animations: Play starts a clip from its first frame; a clip lasts clipLength seconds
// of game time (default 1 s, settable) after Play and, unless loop is set, then ends (in the first
// Update of its active object from then on) and runs animationCompleteDelegate.
// Text meshes: Commit makes the text show and prints it.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    // The shared placeholder collection: name -> id and back.
    static readonly List<string> names = new List<string>();
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    // -1: no sprite chosen yet (a host may choose one with spriteId = GetSpriteIdByName(name)).
    public int spriteId = -1;

    // The id of that name in the collection; a name not seen before gets a new blank sprite.
    public int GetSpriteIdByName(string name)
    {
        name = name ?? "";
        lock (names)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = names.Count;
                names.Add(name);
                ids[name] = id;
            }
            return id;
        }
    }

    // Host helper: the name of the sprite shown (null when none was chosen; "#N" for an id the game
    // set directly without asking for a name).
    public string CurrentSpriteName
    {
        get
        {
            if (spriteId < 0) return null;
            lock (names) return spriteId < names.Count ? names[spriteId] : "#" + spriteId;
        }
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
    public AnimationCompleteDelegate animationCompleteDelegate;

    // The clips' art is missing: every clip is clipLength seconds long; a looping one never ends.
    public float clipLength = 1f;
    public bool loop;
    public int clipId;

    bool playing;
    float playedAt;

    public bool IsPlaying => playing;

    // Plays the sprite's clip (clipId) from its first frame.
    public void Play() { playing = true; playedAt = Time.time; }

    // Pauses on the frame shown.
    public void Stop() { playing = false; }

    // Stops and goes back to the clip's first frame.
    public void StopAndResetFrame() { playing = false; }

    void Update()
    {
        if (!playing) return;
        if (loop || Time.time - playedAt + 1e-4f < clipLength) return;
        playing = false;
        animationCompleteDelegate?.Invoke(this, clipId);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    string committed = "";

    // Host helper: the text that shows (the text as of the last Commit).
    public string CommittedText => committed;

    // Makes the text show; prints "text OBJECTNAME: TEXT" (line breaks in the text printed as \n).
    public void Commit()
    {
        committed = text ?? "";
        Engine.output("text " + gameObject.name + ": " + committed.Replace("\r", "").Replace("\n", "\\n"));
    }
}
