/*
 * Flies a carrier bird across the screen with one of three item icons and keeps relaunching it.
 * startFlying picks the item, a start side and one of four heights, then sets _isFlying. While
 * that flag is set, LateUpdate fixes the horizontal velocity, and Update adds a sine bob and tilt
 * and watches for the far edge. Reaching the edge runs stop_me, which halts the bird, waits four
 * seconds and calls startFlying again with a random item. remove_me parks the bird off screen, and
 * change_sprite copies the item type to the CarrierDelegate on the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class CarrierBirdItemAI : MonoBehaviour
{
    public GameObject _birdGroup;
    public tk2dAnimatedSprite _mySprite;
    public tk2dSprite _bomb;
    public tk2dSprite _clock;
    public tk2dSprite _hammer;
    /// <summary>
    /// Sign of the horizontal velocity: 1 moves right and -1 moves left. The edge test in Update
    /// also reads it.
    /// </summary>
    public int _dir = 1;
    public float _speed;
    public bool _isFlying;
    /// <summary>
    /// Phase of the sine wave that drives both the bob and the tilt. It is never reset, so each
    /// flight carries on the wave where the last one stopped.
    /// </summary>
    public float counter;
    public float vertFactor;
    public float vertHigh;
    public float vertLow;
    public float vertAmount;
    public float speedMin;
    public float speedMax;
    public int _type;

    public void Start()
    {
        _isFlying = false;
        vertLow = 0.25f;
        vertHigh = 1f;
        vertAmount = 0.05f;
        speedMin = 150f;
        speedMax = 250f;

        vertFactor = Random.Range(vertLow, vertHigh);
        // Speed is between 150 and 250 units per second, and change_sprite picks it again for
        // every flight.
        _speed = Random.Range(speedMin, speedMax);
    }

    public void LateUpdate()
    {
        if (_isFlying)
        {
            // Only x is overwritten, so y and z keep what the rigidbody already has. Doing this
            // every frame holds the speed steady against physics.
            Vector3 velocity = this.rigidbody.velocity;
            velocity.x = _dir*_speed;
            this.rigidbody.velocity = velocity;
        }
    }

    public void Update()
    {
        if (_isFlying)
        {
            // The phase grows by 5 radians per second, so one full bob and tilt cycle takes about
            // 2π/5 ≈ 1.26 s.
            counter += 5*Time.deltaTime;
            this.transform.Translate(0, Mathf.Sin(counter)*vertAmount, 0);
            // Tilt swings between -12 and +12 degrees around z, in step with the bob.
            _birdGroup.transform.rotation = Quaternion.Euler(0, 0, Mathf.Sin(counter)*12);

            if (_dir == 1)
            {
                // stop_me clears _isFlying at once, so this check fires only once per flight even
                // though the coroutine then waits before relaunching.
                if (this.transform.position.x >= 600) StartCoroutine(stop_me());
            }
            else
            {
                if (this.transform.position.x <= -200) StartCoroutine(stop_me());
            }
        }
    }

    public void startFlying(int theItem)
    {
        _dir = 1;
        change_sprite(theItem);
        _mySprite.Play();

        if (Random.Range(0f, 10f) > 15)
        {
            _dir = -1;
            Vector3 startPos = this.transform.position;
            startPos.x = 665;
            this.transform.position = startPos;
            _mySprite.scale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            _dir = 1;
            // Integer Range excludes its top value, so x starts between -280 and -181, behind the
            // left edge.
            var startX = Random.Range(-280, -180);
            Vector3 startPos = this.transform.position;
            startPos.x = startX;
            this.transform.position = startPos;
            _mySprite.scale = new Vector3(1f, 1f, 1f);
        }
        // Integer Range(0, 4) gives 0 to 3, one value for each height case below.
        var alt = (Mathf.FloorToInt(Random.Range(0, 4)));
        Vector3 altPos = this.transform.position;
        switch (alt)
        {
	        case 0:
                    altPos.y = 300;
                    this.transform.position = altPos;
                    break;
	        case 1:
                    altPos.y = 400;
                    this.transform.position = altPos;
                    break;
	        case 2:
                    altPos.y = 450;
                    this.transform.position = altPos;
                    break;
	        case 3:
                    altPos.y = 500;
                    this.transform.position = altPos;
                    break;
        }
        _isFlying = true;
    }

    public void change_sprite(int item)
    {
        // All three icons are hidden first so that exactly one shows afterwards. An item value
        // outside 0 to 2 leaves none of them visible.
        _bomb.gameObject.active = false;
        _clock.gameObject.active = false;
        _hammer.gameObject.active = false;
        _type = item;
        switch (_type)
        {
	        case 0:
                    _hammer.gameObject.active = true;
                    break;
	        case 1:
                    _bomb.gameObject.active = true;
                    break;
	        case 2:
                    _clock.gameObject.active = true;
                    break;
        }
        ((CarrierDelegate) this.GetComponent(typeof(CarrierDelegate)))._type = _type;
        _speed = Random.Range(speedMin, speedMax);
        vertFactor = Random.Range(vertLow, vertHigh);
    }

    public IEnumerator stop_me()
    {
        _isFlying = false;
        Vector3 velocity = this.rigidbody.velocity;
        velocity.x = 0;
        this.rigidbody.velocity = velocity;
        _mySprite.Stop();
        yield return new WaitForSeconds(4.0f);
        // Integer Range(0, 3) gives 0 to 2, matching the three icons in change_sprite.
        startFlying(Mathf.FloorToInt(Random.Range(0, 3)));
    }

    /// <summary>
    /// Unlike stop_me, this schedules no relaunch, so the bird stays at x -600 until startFlying is
    /// called again.
    /// </summary>
    public void remove_me()
    {
        Vector3 velocity = this.rigidbody.velocity;
        velocity.x = 0;
        this.rigidbody.velocity = velocity;
        _isFlying = false;
        _mySprite.Stop();
        Vector3 hidePos = this.transform.position;
        hidePos.x = -600;
        this.transform.position = hidePos;
    }
}
