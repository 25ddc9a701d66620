/*
 * Slides an island in from the left to open the level summary, then sends it away afterwards.
 * show_me arms the arrival. Update then eases the island toward its target, halts the rain once it
 * is well on screen and starts the player's do_summary coroutine once. hide_me parks the island on
 * the right, clears the stunt doubles, turns the rain back on and deactivates the object. The
 * first show_me or hide_me after Start only clears isNewGame, so the opening call of a new game
 * shows nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndLevelIslandAI : MonoBehaviour {
    public bool _isAnimating;
    public float _targetX;
    public bool _summary;
    public GameObject _player;
    public bool _isArriving;
    public bool _isLeaving;
    public float speed;
    public int dir;
    public bool isNewGame;
    public AudioClip landSound;
    
    public EndLevelIslandAI() {
        speed = 3;
        dir = 1;
        isNewGame = true;
    }
    
    public virtual void Start() {
        speed = 2;
        UnityEngine.Vector3 pos = transform.position;
        pos.x = -800;
        transform.position = pos;
        isNewGame = true;
    }
    
    public virtual void Update() {
        if (_isAnimating) {
            // The lerp moves a fixed fraction of the remaining gap each frame, so the island slows
            // as it nears the target. At speed 8 and 60 frames per second it covers the 1040 units
            // from -800 to within 20 of 240 in about 28 frames.
            UnityEngine.Vector3 pos = transform.position;
            pos.x = UnityEngine.Mathf.Lerp(transform.position.x, _targetX, (UnityEngine.Time.deltaTime * speed));
            transform.position = pos;
            if (_isArriving) {
                if ((transform.position.x > 150)) {
                    RainDropper._canDrop = false;
                }
                // Clearing _summary before starting the coroutine makes do_summary run only once
                // per arrival.
                if (((UnityEngine.Mathf.Abs((transform.position.x - _targetX)) < 20) && _summary)) {
                    _summary = false;
                    ((PlayerAI)(_player.GetComponent(typeof(PlayerAI)))).StartCoroutine(((PlayerAI)(_player.GetComponent(typeof(PlayerAI)))).do_summary());
                }
            }
        }
    }
    
    public virtual void clear_children() {
        UnityEngine.GameObject[] stuntDoubles = GameObject.FindGameObjectsWithTag("stuntDouble");
        int i = 0;
        while ((i < stuntDoubles.Length)) {
            UnityEngine.GameObject child = stuntDoubles[i];
            ((StuntDouble_AI)(child.GetComponent(typeof(StuntDouble_AI)))).deactivate_me();
            ++i;
        }
    }
    
    public virtual void playLandSound() {
        ((PlayerAI)(_player.GetComponent(typeof(PlayerAI)))).play_sound(landSound);
    }
    
    public virtual void show_me() {
        if (!(isNewGame)) {
            if (PlayerAI.onAndroid) {
                speed = 4;
            }
            else {
                speed = 8;
            }
            dir = 1;
            UnityEngine.Vector3 pos = transform.position;
            pos.x = -800;
            transform.position = pos;
            _targetX = 240;
            _summary = true;
            _isLeaving = false;
            _isArriving = true;
            _isAnimating = true;
        }
        else {
            isNewGame = false;
        }
    }
    
    public virtual IEnumerator hide_me() {
        if (!(isNewGame)) {
            UnityEngine.Vector3 pos = transform.position;
            pos.x = 900;
            transform.position = pos;
            clear_children();
            ((PlayerAI)(_player.GetComponent(typeof(PlayerAI))))._tallying = false;
            _summary = true;
            _isAnimating = false;
            // hide_me must be started as a coroutine; rain resumes only after this 0.4 second
            // wait, and then the object is deactivated.
            yield return new WaitForSeconds(0.4f);
            RainDropper._canDrop = true;
            gameObject.active = false;
        }
        else {
            isNewGame = false;
			gameObject.SetActiveRecursively(false);
        }
    }
    
    public virtual void reset() {
        // Stops any slide and disarms the summary, so an interrupted arrival will not start it.
        _summary = false;
        _isAnimating = false;
        UnityEngine.Vector3 pos = transform.position;
        pos.x = -800;
        transform.position = pos;
    }
}
