/*
 * Moves one background cloud rightward across the sky, easing its speed and grey tint each frame
 * and sending it back to the left edge once it passes x_max. Start links the rain dropper and the
 * player, then init scatters the cloud. reset gives it a fresh random size, shade and speed each
 * time it re-enters. Each frame Update rolls for zap_it, which flashes the cloud, plays thunder
 * and may drop a bolt, while the zapping flag allows only one flash at a time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CloudAI : MonoBehaviour {
    public float rscale;
    public float count;
    public float speed;
    public float hideX;
    public float x_min;
    public float x_max;
    public float _targetSpeed;
    public float currTargSpeed;
    public RainDropper _rainDropperScript;
    public float myScale;
    public Color newColor;
    public GameObject lightningZap;
    public bool zapping;
    public tk2dSprite sprite;
    public Camera _cam;
    public GameObject lightningBolt;
    public bool _gameIsPaused;
    public float yscale;
    public AudioClip thunderSound1;
    public AudioClip thunderSound2;
    public AudioClip thunderSound3;
    public PlayerAI _playerScript;
    
    public virtual void OnGameWon() {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Pausing only gates Update; a zap_it coroutine that is already running is not stopped by this
    /// flag.
    /// </summary>
    public void OnPauseGame () {
        _gameIsPaused = true;
    }
    
    public void OnResumeGame () {
        _gameIsPaused = false;
    }
    
    public virtual void Start() {
        // Both lookups run once; if the named object or the tagged object is absent, Find returns
        // null and the line throws.
        _rainDropperScript = ((RainDropper)(GameObject.Find("TheOlRainDropper").GetComponent(typeof(RainDropper))));
        speed = 0;
        _playerScript = ((PlayerAI)(GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI))));
        // Clouds wrap once they pass 736 and come back in at -256, a span of 992 units.
        x_min = -256;
        x_max = 736;
        sprite.color = new Color(0.3f, 0.3f, 0.3f, 1);
        sprite.spriteId = sprite.GetSpriteIdByName("cloud_3_256x256");
        init();
    }
    
    public virtual void Update() {
        if (!_gameIsPaused) {
            if (!(PlayerAI._levelWon)) {
                _targetSpeed = currTargSpeed;
                // Integer Range excludes its upper bound, so zapRoll runs from 0 to 19999. Either
                // branch fires on any roll from 19990 up when the cloud is idle, lightning is
                // allowed and the player is not sunken, so the level test only decides which
                // branch takes rolls 19998 and 19999. That gives 10 in 20000 per frame, about 1.8
                // chances a minute at 60 frames per second.
                int zapRoll = UnityEngine.Random.Range(0, 20000);
                if (((((zapRoll >= 19998) && !(zapping)) && PlayerAI._lightningOK) && (PlayerAI._currLevel <= 20))) {
                    if (!(PlayerAI._isSunken)) {
                        zapping = true;
                        StartCoroutine(zap_it());
                    }
                }
                else {
                    if (((((zapRoll >= 19990) && !(zapping)) && PlayerAI._lightningOK) && !(PlayerAI._isSunken))) {
                        zapping = true;
                        StartCoroutine(zap_it());
                    }
                }
            }
            else {
                // After a win the cloud slows to a quarter of its cruise speed, and returns to
                // full speed once the final score shows.
                if (!(PlayerAI._showingFinalScore)) {
                    _targetSpeed = (currTargSpeed * 0.25f);
                }
                else {
                    _targetSpeed = currTargSpeed;
                }
            }
            count = (count + (UnityEngine.Time.deltaTime * (currTargSpeed * 0.05f)));
            // At 60 frames per second each frame closes about 30% of the gap to the target speed,
            // leaving under 3% after ten frames.
            speed = UnityEngine.Mathf.Lerp(speed, _targetSpeed, (UnityEngine.Time.deltaTime * 18));
            transform.Translate((speed * UnityEngine.Time.deltaTime), 0, 0);
            sprite.scale = new UnityEngine.Vector3(rscale, rscale, 1.0001f);
            if ((transform.position.x > x_max)) {
                reset();
            }
            if (((PlayerAI._levelWon || PlayerAI._showingFinalScore))) {
                sprite.color = UnityEngine.Color.Lerp(sprite.color, new Color(1, 1, 1, 1), (UnityEngine.Time.deltaTime * 2));
            }
            else {
                // The fast rate of 30 also pulls the yellow set by zap_it back to the cloud's grey
                // within a few frames, which keeps the flash brief.
                sprite.color = UnityEngine.Color.Lerp(sprite.color, newColor, (UnityEngine.Time.deltaTime * 30));
            }
        }
    }
    
    public virtual void init() {
        // Integer Range gives x from -500 to 499 and y from 660 to 959.
        transform.position = new UnityEngine.Vector3(UnityEngine.Random.Range(-500, 500), (650 + UnityEngine.Random.Range(10, 300)), 20);
        float gscale;
        if (!(PlayerAI._showingFinalScore)) {
            gscale = UnityEngine.Random.Range(0.3f, 0.4f);
            newColor = new UnityEngine.Color(gscale, gscale, gscale, 1);
        }
        else {
            newColor = new UnityEngine.Color(1, 1, 1, 1);
        }
        sprite.color = newColor;
        // Bigger clouds move slower: rscale 0.75 gives 95 / 0.75 ≈ 126.7 units per second, while
        // rscale 1.2 gives about 79.2.
        rscale = UnityEngine.Random.Range(0.75f, 1.2f);
        yscale = UnityEngine.Random.Range(0.5f, 1.250f);
        currTargSpeed = (95 / rscale);
        // z is overwritten with rscale, replacing the 20 set above, so depth order among the
        // clouds follows their size.
        UnityEngine.Vector3 pos = transform.position;
        pos.z = rscale;
        transform.position = pos;
    }
    
    public virtual void reset() {
        // Unlike init, the cloud always re-enters at x_min, which Start sets before the first
        // call.
        transform.position = new UnityEngine.Vector3(x_min, (650 + UnityEngine.Random.Range(10, 300)), 20);
        float gscale;
        if (!(PlayerAI._showingFinalScore)) {
            gscale = UnityEngine.Random.Range(0.3f, 0.4f);
            newColor = new UnityEngine.Color(gscale, gscale, gscale, 1);
        }
        else {
            newColor = new UnityEngine.Color(1, 1, 1, 1);
        }
        sprite.color = newColor;
        rscale = UnityEngine.Random.Range(0.75f, 1.2f);
        yscale = UnityEngine.Random.Range(0.5f, 1.250f);
        currTargSpeed = (95 / rscale);
        UnityEngine.Vector3 pos = transform.position;
        pos.z = rscale;
        transform.position = pos;
    }
    
    public virtual IEnumerator zap_it() {
        // A bolt can only drop while the cloud's x lies strictly between 80 and 400.
        if (!((transform.position.x <= 80))) {
            if (!((transform.position.x >= 400))) {
                chance_bolt();
            }
        }
        do_thunder_Sound();
        sprite.color = new Color(1, 1, 0, 1);
        GameObject bolt = (GameObject)Instantiate(lightningZap, new UnityEngine.Vector3(0, 0, 30), UnityEngine.Quaternion.identity);
        bolt.transform.parent = transform;
        bolt.transform.localPosition = new UnityEngine.Vector3(UnityEngine.Random.Range(-10, 10), 0, 30);
        int hscale = UnityEngine.Random.Range(0, 2) * 2 - 1;
        UnityEngine.Vector3 boltScale = bolt.transform.localScale;
        boltScale.x = hscale;
        bolt.transform.localScale = boltScale;
        float rvscale = UnityEngine.Random.Range(0.25f, 3);
        boltScale.y = rvscale;
        bolt.transform.localScale = boltScale;
        // rgb sets the camera background flash (grey from 0.55 to 0.9) and also scales the zap
        // sprite's life. With rgb 0.2 the sprite is destroyed after 0.05 to 0.1 seconds, while the
        // coroutine waits the full 0.2.
        float rgb = UnityEngine.Random.Range(0.05f, 0.4f);
        UnityEngine.Camera.main.backgroundColor = new Color((rgb + 0.5f), (rgb + 0.5f), (rgb + 0.5f), 1);
        Destroy(bolt, (rgb * UnityEngine.Random.Range(0.25f, 0.5f)));
        yield return new WaitForSeconds(rgb);
        // The cooldown is 15 seconds from level 20 up and 2 seconds below it, and zapping stays
        // true until it ends.
        if ((PlayerAI._currLevel >= 20)) {
            yield return new WaitForSeconds(15);
        }
        else {
            yield return new WaitForSeconds(2);
        }
        zapping = false;
    }
    
    public virtual void chance_bolt() {
        // Rolls above 250 out of 0 to 999 drop a bolt, which is 749 in 1000, roughly three in
        // four.
        int roll = UnityEngine.Random.Range(0, 1000);
        if ((roll > 250)) {
            // The bolt spawns at the cloud's position, moved to depth 0, and its speed is set to
            // twice the negated RainDropper.speed.
            GameObject bolt = (GameObject)Instantiate(lightningBolt, transform.position, UnityEngine.Quaternion.identity);
            UnityEngine.Vector3 boltPos = bolt.transform.position;
            boltPos.z = 0;
            bolt.transform.position = boltPos;
            ((LightningBoltAI)(bolt.GetComponent(typeof(LightningBoltAI)))).speed = (-RainDropper.speed * 2);
        }
    }
    
    public virtual void do_thunder_Sound() {
        // The integer Range returns 1, 2 or 3 with equal odds, so each thunder clip plays a third
        // of the time.
        int whichThunder = UnityEngine.Mathf.FloorToInt(UnityEngine.Random.Range(1, 4));
        switch (whichThunder) {
            case 1:
                _playerScript.play_sound(thunderSound1);
                break;
            case 2:
                _playerScript.play_sound(thunderSound2);
                break;
            case 3:
                _playerScript.play_sound(thunderSound3);
                break;
        }
    }
}
