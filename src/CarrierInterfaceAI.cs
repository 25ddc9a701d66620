/*
 * Shows three item gauges on a panel that slides in and out along x: hammer for blue, clock for
 * yellow and dynamite for red, each with levels 0 to 3. update_gauges takes all three levels and
 * swaps each icon to its NONE, ONE, TWO or FULL sprite. It plays a bounce when a level changes to
 * a new non-zero value and sets a tap flag only at full. The use_ coroutines play a one-second
 * blink on one icon and then return it to empty, while reset_gauges clears all three at once.
 * Start hides the panel and resets it, and OnGameStart resets it and slides it in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class CarrierInterfaceAI : MonoBehaviour
{
    /// <summary>
    /// Target x positions for the slide tweens. Start overwrites them, so neither the constructor
    /// values nor any inspector values last into play.
    /// </summary>
    public int showX;
    public int hideX;
    public tk2dSprite clock_sprite;
    public tk2dSprite hammer_sprite;
    public tk2dSprite bomb_sprite;
    public tk2dAnimatedSprite clock_blink;
    public tk2dAnimatedSprite hammer_blink;
    public tk2dAnimatedSprite bomb_blink;
    /// <summary>
    /// Each flag is true only while its gauge is at level 3, and update_gauges is the only method
    /// here that sets them.
    /// </summary>
    public bool repair_tap_OK;
    public bool clock_tap_OK;
    public bool bomb_tap_OK;
    /// <summary>
    /// Last level shown for each gauge. update_gauges compares against it so that the bounce plays
    /// only when the level changes.
    /// </summary>
    public int _blueGaugeVal;
    public int _yellowGaugeVal;
    public int _redGaugeVal;
    public PlayerAI _playerScript;

    public CarrierInterfaceAI()
    {
        showX = 428;
        hideX = 500;
    }
    /// <summary>
    /// Resets before sliding in, so a new game starts with empty gauges.
    /// </summary>
    public void OnGameStart()
    {
        reset_gauges();
        show_me();
    }
    public void Start()
    {
        // Start runs after serialized values are loaded, so these replace both the constructor
        // values and anything set in the inspector.
        showX = 427;
        hideX = 600;
        // An object tagged "player_holder" with a PlayerAI must exist when this component starts.
        _playerScript = (PlayerAI)GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
        hide_me();
        reset_gauges();
    }
    /// <summary>
    /// Gives the same result as Start's setup: the panel moves out to hideX and all gauges are
    /// empty.
    /// </summary>
    public void hide_all()
    {
        hide_me();
        reset_gauges();
    }
    /// <summary>
    /// Only x is given, so the panel slides horizontally over 0.25 s.
    /// </summary>
    public void hide_me()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", hideX,
            "time", 0.25f
            ));
    }
    /// <summary>
    /// Puts all three gauges at empty. Blink animations stop on their first frame and are hidden,
    /// and icons go back to their NONE sprites. Stored levels are zeroed so that the next non-zero
    /// update bounces.
    /// </summary>
    public void reset_gauges()
    {
        clock_blink.StopAndResetFrame();
        hammer_blink.StopAndResetFrame();
        bomb_blink.StopAndResetFrame();
        clock_blink.gameObject.active = false;
        hammer_blink.gameObject.active = false;
        bomb_blink.gameObject.active = false;
        clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_NONE");
        hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_NONE");
        bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_NONE");
        _blueGaugeVal = 0;
        _yellowGaugeVal = 0;
        _redGaugeVal = 0;
    }
    /// <summary>
    /// Gives the same slide as show_me.
    /// </summary>
    public void show_all_gauges()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", showX,
            "time", 0.25f
            ));
    }
    public void show_me()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", showX,
            "time", 0.25f
            ));
    }

    /// <summary>
    /// Hides the static hammer icon and plays its blink for one second, then shows the icon again
    /// on its empty sprite. _blueGaugeVal and repair_tap_OK are not changed here, so they keep
    /// their values until update_gauges runs.
    /// </summary>
    public IEnumerator use_hammer()
    {
        hammer_sprite.gameObject.active = false;
        hammer_blink.gameObject.active = true;
        hammer_blink.Play();
        yield return new WaitForSeconds(1.0f);
        hammer_sprite.gameObject.active = true;
        // Setting the empty sprite after the wait makes the used item look spent once the blink
        // ends.
        hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_NONE");
        hammer_blink.gameObject.active = false;
    }

    /// <summary>
    /// Plays the same one-second blink for the clock icon. _yellowGaugeVal and clock_tap_OK keep
    /// their values.
    /// </summary>
    public IEnumerator use_clock()
    {
        clock_sprite.gameObject.active = false;
        clock_blink.gameObject.active = true;
        clock_blink.Play();
        yield return new WaitForSeconds(1.0f);
        clock_sprite.gameObject.active = true;
        clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_NONE");
        clock_blink.gameObject.active = false;
    }

    /// <summary>
    /// Plays the same one-second blink for the dynamite icon. _redGaugeVal and bomb_tap_OK keep
    /// their values.
    /// </summary>
    public IEnumerator use_bomb()
    {
        bomb_sprite.gameObject.active = false;
        bomb_blink.gameObject.active = true;
        bomb_blink.Play();
        yield return new WaitForSeconds(1.0f);
        bomb_sprite.gameObject.active = true;
        bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_NONE");
        bomb_blink.gameObject.active = false;
    }

    /// <summary>
    /// Each argument is a level from 0 to 3. A value outside that range skips its switch and leaves
    /// that gauge, its stored level and its flag unchanged.
    /// </summary>
    public void update_gauges(int blue_val, int yellow_val, int red_val)
    {
        switch (blue_val)
        {
	        case 0:
                    // Every case turns the blink off, which also hides a blink that a use_
                    // coroutine is still playing.
                    hammer_blink.gameObject.active = false;
                    hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_NONE");
                    repair_tap_OK = false;
                    // Level 0 stores the value with no bounce, so a later rise to 1 animates
                    // again.
                    _blueGaugeVal = 0;
                    break;
	        case 1:
                    hammer_blink.gameObject.active = false;
                    hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_ONE");
                    // Example: calls with 1, then 1, then 2 bounce on the first and third calls
                    // only, because the stored value changes only inside this check.
                    if (_blueGaugeVal != blue_val)
                    {
                    _blueGaugeVal = blue_val;
                    // The icon jumps to double size and eases back to 1 over 0.5 s with a bounce.
                    // isLocal makes the tween work on localScale.
                    hammer_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(hammer_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    repair_tap_OK = false;
                    break;
	        case 2:
                    hammer_blink.gameObject.active = false;
                    hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_TWO");
                    if (_blueGaugeVal != blue_val)
                    {
                    _blueGaugeVal = blue_val;
                    hammer_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(hammer_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    repair_tap_OK = false;
                    break;
	        case 3:
                    hammer_blink.gameObject.active = false;
                    hammer_sprite.spriteId = hammer_sprite.GetSpriteIdByName("HAMMER_FULL");
                    if (_blueGaugeVal != blue_val)
                    {
                    _blueGaugeVal = blue_val;
                    hammer_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(hammer_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    // Only the full level allows the repair tap.
                    repair_tap_OK = true;
                    break;
        }
        // Yellow levels drive the clock icon in the same pattern as blue.
        switch (yellow_val)
        {
	        case 0:
                    clock_blink.gameObject.active = false;
                    clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_NONE");
                    clock_tap_OK = false;
                    _yellowGaugeVal = 0;
                    break;
	        case 1:
                    clock_blink.gameObject.active = false;
                    clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_ONE");
                    if (_yellowGaugeVal != yellow_val)
                    {
                    _yellowGaugeVal = yellow_val;
                    clock_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(clock_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    clock_tap_OK = false;
                    break;
	        case 2:
                    clock_blink.gameObject.active = false;
                    clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_TWO");
                    if (_yellowGaugeVal != yellow_val)
                    {
                    _yellowGaugeVal = yellow_val;
                    clock_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(clock_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    clock_tap_OK = false;
                    break;
	        case 3:
                    clock_blink.gameObject.active = false;
                    clock_sprite.spriteId = clock_sprite.GetSpriteIdByName("CLOCK_FULL");
                    if (_yellowGaugeVal != yellow_val)
                    {
                    _yellowGaugeVal = yellow_val;
                    clock_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(clock_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    // Only the full level allows the clock tap.
                    clock_tap_OK = true;
                    break;
        }
        // Red levels drive the dynamite icon in the same pattern.
        switch (red_val)
        {
	        case 0:
                    bomb_blink.gameObject.active = false;
                    bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_NONE");
                    bomb_tap_OK = false;
                    _redGaugeVal = 0;
                    break;
	        case 1:
                    bomb_blink.gameObject.active = false;
                    bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_ONE");
                    if (_redGaugeVal != red_val)
                    {
                    _redGaugeVal = red_val;
                    bomb_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(bomb_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    bomb_tap_OK = false;
                    break;
	        case 2:
                    bomb_blink.gameObject.active = false;
                    bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_TWO");
                    if (_redGaugeVal != red_val)
                    {
                    _redGaugeVal = red_val;
                    bomb_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(bomb_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    bomb_tap_OK = false;
                    break;
	        case 3:
                    bomb_blink.gameObject.active = false;
                    bomb_sprite.spriteId = bomb_sprite.GetSpriteIdByName("DYNOMITE_FULL");
                    if (_redGaugeVal != red_val)
                    {
                    _redGaugeVal = red_val;
                    bomb_sprite.transform.localScale = new Vector3(2, 2, 1);
                    iTween.ScaleTo(bomb_sprite.gameObject, iTween.Hash(
                        "x", 1,
                        "y", 1,
                        "z", 1,
                        "time",0.5f,
                        "easetype","easeOutBounce",
                        "isLocal",true
                        ));
                    }
                    // Only the full level allows the bomb tap.
                    bomb_tap_OK = true;
                    break;
        }
    }
}
