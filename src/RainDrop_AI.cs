/*
 * Drives one falling object that responds to collisions with the player, the floor and other such
 * objects. Each LateUpdate writes the rigidbody velocity from speed, v_speed and h_speed, and
 * Update eases those values back, runs the fade or upward "heaven" flight and checks its timers.
 * OnCollisionEnter branches on Props._type: objects of type 1 or higher that land on the player
 * are parented to the player mesh by anchor_me and registered with PlayerAI, and objects of type 2
 * or higher are also snapped to a slot. The bounce, deflect, abandon and remove methods detach the
 * object again. deactivate_me resets it to homePosition and disables it for reuse. Timers hold
 * Time.time plus a huge offset until an event sets a near deadline.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RainDrop_AI : MonoBehaviour
{
	/// <summary>
	/// Base vertical velocity. LateUpdate adds it to v_speed, and Update eases v_speed toward it,
	/// so at rest velocity.y settles at twice this value.
	/// </summary>
	public float speed;

	public float tap_speed;

	/// <summary>
	/// Horizontal velocity that LateUpdate writes each frame. Update decays it slowly toward zero.
	/// </summary>
	public float h_speed;

	/// <summary>
	/// Extra vertical term set by init and the bounce methods. With speed -10 and v_speed 10 after
	/// bounce_me, velocity.y starts at 0 and drifts toward -20.
	/// </summary>
	public float v_speed;

	public Props _props;

	public bool _isActive;

	public float count;

	public int sinDir;

	public float scaler;

	public float myScale;

	public Vector3 myStartPos;

	public GameObject kaboom;

	public GameObject _player;

	public GameObject _playerMesh;

	public tk2dSprite sprite;

	public tk2dSprite _heart;

	public float _heartDelay;

	public int _beatCount;

	public float animal_spacer;

	/// <summary>
	/// Local x positions -75, -25, 25 and 75 under the player mesh. OnCollisionEnter snaps an
	/// anchored object to the nearest one.
	/// </summary>
	public UnityScript.Lang.Array slots;

	public Vector3 offPosition;

	public Vector3 pos;

	public bool _fadingOut;

	public bool dead;

	public bool _alreadyMatched;

	public bool isSkull;

	public bool isRainDrop;

	public bool _wasHit;

	public bool _isAnchored;

	public bool _isRunning;

	public bool _canHaveStacker;

	public bool _okToMatch;

	public bool _collisionStay;

	/// <summary>
	/// Deadline after which Update bounces an object still flagged as in contact.
	/// </summary>
	public float collisionStayCounter;

	public bool canMatch;

	/// <summary>
	/// Deadline after which an anchored object sets canMatch and asks PlayerAI for a match check.
	/// </summary>
	public float canMatchDelay;

	public float leaveX;

	public bool _goingToHeaven;

	public float _heavenSpeed;

	public float _heavenSinCount;

	public bool _gameIsPaused;

	public GameObject _bloodParticles;

	public PlayerAI _playerAIScript;

	/// <summary>
	/// World position that wash_me and deactivate_me move the object back to.
	/// </summary>
	public Vector3 homePosition;

	public RainDrop_AI()
	{
		scaler = 1;
		_canHaveStacker = true;
		_okToMatch = true;
	}

	/// <summary>
	/// Full reset of every gameplay flag, motion value and position, then disables the object and
	/// its children.
	/// </summary>
	public virtual void wash_me()
	{
		_fadingOut = false;
		dead = false;
		_alreadyMatched = false;
		isSkull = false;
		isRainDrop = false;
		_wasHit = false;
		_isAnchored = false;
		_isRunning = false;
		_canHaveStacker = true;
		_okToMatch = true;
		_collisionStay = false;
		canMatch = false;
		// The object is detached first so that homePosition is applied in world space rather than
		// relative to the player mesh.
		transform.parent = null;
		transform.position = homePosition;
		h_speed = 0;
		v_speed = 0;
		speed = 0;
		rigidbody.velocity = Vector3.zero;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void Start()
	{
		// The far-future deadline keeps the contact bounce from firing until a collision sets a
		// deadline 0.25 s ahead.
		collisionStayCounter = Time.time + 1000000;
		_heavenSpeed = UnityEngine.Random.Range(-1.5f, -0.5f);
		// Integer Range excludes the maximum, so this starts the sine phase somewhere from -5 to
		// 4.
		_heavenSinCount = UnityEngine.Random.Range(-5, 5);
		offPosition = transform.position;
		animal_spacer = 50;
		// The slot values are boxed as objects, and OnCollisionEnter unboxes each one with
		// UnboxSingle.
		slots = new UnityScript.Lang.Array(new object[] { -75, -25, 25, 75 });
		_heart.gameObject.active = false;
		_props = (Props)GetComponent(typeof(Props));
		h_speed = 0;
		myScale = transform.localScale.x;
		sinDir = UnityEngine.Random.Range(-1, 1);
		// An object tagged "player_holder" carrying PlayerAI and one tagged "Player" must exist
		// when Start runs, because later calls go through these references.
		_player = GameObject.FindGameObjectWithTag("player_holder");
		_playerAIScript = (PlayerAI)_player.GetComponent(typeof(PlayerAI));
		_playerMesh = GameObject.FindGameObjectWithTag("Player");
		canMatchDelay = Time.time + 1000000;
	}

	public virtual void Awake()
	{
		// Keeps the object across scene loads, so the reset methods reuse it rather than
		// rebuilding it.
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
	}

	public virtual void destroy_me()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void OnPauseGame()
	{
		_gameIsPaused = true;
	}

	public virtual void OnResumeGame()
	{
		_gameIsPaused = false;
	}

	/// <summary>
	/// Takes the object out of play and makes its collider a trigger. It moves the object forward
	/// to z -40, enlarges the sprite and starts the heaven flight. After 0.25 s it swaps the sprite
	/// for the beating heart. Update then deactivates the object once it rises above y 900.
	/// </summary>
	public virtual IEnumerator iMatch(float x)
	{
		_isRunning = false;
		_isAnchored = false;
		_isActive = false;
		collider.isTrigger = true;
		_props.StartCoroutine_Auto(_props.show_big_eyes());
		Vector3 matchPos = transform.position;
		matchPos.z = -40;
		transform.position = matchPos;
		sprite.scale = new Vector3(1.5f, 1.5f, 1);
		_goingToHeaven = true;
		yield return new WaitForSeconds(0.25f);
		sprite.gameObject.active = false;
		show_heart();
	}

	/// <summary>
	/// Starts a fall from the current position. Because v_speed equals speed, the first LateUpdate
	/// sets velocity.y to 2 × speed.
	/// </summary>
	public virtual void init()
	{
		pos = transform.position;
		h_speed = 0;
		v_speed = speed;
		tap_speed = speed * 3;
		_wasHit = false;
		_isActive = true;
		_isRunning = true;
		_fadingOut = false;
		myScale = 1;
		sprite.color = new Color(1, 1, 1, 1);
		Vector3 spritePos = sprite.transform.position;
		spritePos.z = -30;
		sprite.transform.position = spritePos;
		rigidbody.isKinematic = false;
		constrain_rigidBody();
	}

	/// <summary>
	/// Returns the object to its reusable idle state: it is detached, stopped, unscaled and moved
	/// home, and it is disabled last so the earlier rigidbody changes still apply.
	/// </summary>
	public virtual void deactivate_me()
	{
		_isActive = false;
		_isRunning = false;
		_isAnchored = false;
		h_speed = 0;
		v_speed = 0;
		transform.parent = null;
		sprite.scale = new Vector3(1, 1, 1);
		transform.position = homePosition;
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		if (_props._type == 1) _props.deactivate_skull();
		constrain_rigidBody();
		_wasHit = false;
		_canHaveStacker = true;
		canMatch = false;
		// A trigger collider left over from iMatch or abandon_me is turned back into a solid one.
		if (collider) collider.isTrigger = false;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void set_speed(float amount)
	{
		speed = amount;
	}

	public virtual void tapMe()
	{
	}

	/// <summary>
	/// Velocity is written only while the object runs, the level is not won and a rigidbody exists.
	/// It is skipped during contact so physics can resolve the touch.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (_isRunning && !PlayerAI._levelWon && rigidbody)
		{
			if (!_gameIsPaused)
			{
				if (!_collisionStay && !rigidbody.isKinematic)
				{
					Vector3 velocity = rigidbody.velocity;
					velocity.y = speed + v_speed;
					rigidbody.velocity = velocity;
					velocity = rigidbody.velocity;
					velocity.x = h_speed;
					rigidbody.velocity = velocity;
				}
			}
			else if (!rigidbody.isKinematic)
			{
				// While paused, a non-kinematic object is held still each frame instead of keeping
				// its velocity.
				Vector3 velocity = rigidbody.velocity;
				velocity.y = 0;
				rigidbody.velocity = velocity;
				velocity = rigidbody.velocity;
				velocity.x = 0;
				rigidbody.velocity = velocity;
			}
		}
	}

	public virtual void Update()
	{
		if (!_gameIsPaused)
		{
			// Lerping alpha toward 0 at a rate of deltaTime × 5 makes the sprite fade out
			// gradually rather than at a fixed speed.
			if (_fadingOut) sprite.color = Color.Lerp(sprite.color, new Color(1, 1, 1, 0), Time.deltaTime * 5);
			else if (_goingToHeaven)
			{
				Vector3 heavenPos = transform.position;
				heavenPos.y = transform.position.y + _heavenSpeed;
				transform.position = heavenPos;
				// The sine of a growing phase shifts the object by up to ±1 unit sideways each
				// frame, so it sways as it rises.
				transform.Translate(Mathf.Sin(_heavenSinCount), 0, 0);
				_heavenSinCount += Time.deltaTime * 2;
				// The upward speed keeps growing, twice as fast on Android.
				if (PlayerAI.onAndroid) _heavenSpeed += Time.deltaTime * 20;
				else _heavenSpeed += Time.deltaTime * 10;
				if (!(transform.position.y <= 900))
				{
					_goingToHeaven = false;
					_props.hide_big_eyes();
					_heart.gameObject.active = false;
					deactivate_me();
				}
			}
			if (_isRunning && !PlayerAI._levelWon)
			{
				if (_wasHit && _isActive)
				{
					sprite.transform.Rotate(0, 0, -h_speed * Time.deltaTime * 2);
				}
				// h_speed decays at 0.15 per second while v_speed recovers toward speed at 2 per
				// second, so sideways drift outlasts a vertical kick.
				h_speed = Mathf.Lerp(h_speed, 0, Time.deltaTime * 0.15f);
				v_speed = Mathf.Lerp(v_speed, speed, Time.deltaTime * 2);
				count += Time.deltaTime * 15;
				// Objects that fall below y -20 are recycled, except those of type 0.
				if (!(transform.position.y >= -20) && _props._type != 0) deactivate_me();
				// The object bounces from its own x, which gives an offset of zero: h_speed
				// becomes 0 and v_speed becomes -speed.
				if (_collisionStay && !(Time.time <= collisionStayCounter) && !_isAnchored)
				{
					_collisionStay = false;
					collisionStayCounter = Time.time + 100000;
					bounce_me(transform.position.x);
				}
			}
			else if (_isAnchored)
			{
				// Keeps an anchored object at least 25 local units above the player mesh's origin.
				if (!(transform.localPosition.y >= 25))
				{
					Vector3 anchoredPos = transform.localPosition;
					anchoredPos.y = 25;
					transform.localPosition = anchoredPos;
				}
				// Eases the sprite back toward upright, starting from the object's own local
				// rotation.
				sprite.transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 12);
				// anchor_me sets this deadline 0.25 s ahead. The match check fires once, and then
				// the deadline is pushed far away again.
				if (!(Time.time <= canMatchDelay))
				{
					canMatch = true;
					_playerAIScript.initiate_match_check();
					canMatchDelay = Time.time + 1000000;
				}
			}
			if (_isRunning && PlayerAI._levelWon && !dead) deactivate_me();
			// With _heartDelay 0.15 s apart, heart_beat alternates the heart between two sizes
			// about seven times a second.
			if (_heart.gameObject.active && !(Time.time <= _heartDelay))
			{
				heart_beat();
				_heartDelay = Time.time + 0.15f;
			}
			if (_props._type >= 1)
			{
				// Integer Range gives 0 to 1999, so only 1999 passes the test: about one blink per
				// 2000 frames.
				int blinkRoll = UnityEngine.Random.Range(0, 2000);
				if (blinkRoll > 1998 && gameObject.active) _props.StartCoroutine_Auto(_props.blink());
			}
		}
	}

	public virtual void kill_me()
	{
		_fadingOut = true;
		UnityEngine.Object.Destroy(gameObject, 3);
	}

	public virtual void show_heart()
	{
		_heartDelay = Time.time;
		_heart.gameObject.active = true;
	}

	public virtual void tally_heart()
	{
		// Clones the heart at its current spot, gives the clone a TallyAI worth 200 and hides the
		// original.
		tk2dSprite tallyHeart = (tk2dSprite)UnityEngine.Object.Instantiate(_heart, _heart.transform.position, Quaternion.identity);
		tallyHeart.scale = new Vector3(1, 1, 1);
		tallyHeart.gameObject.AddComponent(typeof(TallyAI));
		((TallyAI)tallyHeart.gameObject.GetComponent(typeof(TallyAI)))._value = 200;
		_heart.gameObject.active = false;
	}

	public virtual void heart_beat()
	{
		_beatCount++;
		if (_beatCount % 2 == 0) _heart.scale = new Vector3(0.75f, 0.75f, 1);
		else _heart.scale = new Vector3(0.4f, 0.4f, 1);
	}

	/// <summary>
	/// The response depends on what was hit: the player layer, the floor layer, or another object
	/// carrying Props.
	/// </summary>
	public virtual void OnCollisionEnter(Collision col)
	{
		Props otherProps = (Props)col.gameObject.GetComponent(typeof(Props));
		RainDrop_AI otherDrop = (RainDrop_AI)col.gameObject.GetComponent(typeof(RainDrop_AI));
		if (col.transform.gameObject.layer == PlayerAI.playerLayer && _isActive && !PlayerAI._isSunken && !PlayerAI._levelWon)
		{
			// Only contacts where this object is more than 0.2 units above the player count, which
			// excludes side hits.
			float heightAbovePlayer = transform.position.y - col.transform.position.y;
			if (!(heightAbovePlayer <= 0.2f))
			{
				_wasHit = true;
				if (_props._type >= 2)
				{
					anchor_me();
					// Finds the nearest slot. For a local x of 10 the distances are 85, 35, 15 and
					// 65, so the object snaps to 25. On a tie the strict comparison keeps the
					// earlier slot, so x 0 goes to -25.
					float nearestDistance = 9999;
					int nearestSlot = 0;
					for (int i = 0; i < slots.length; i++)
					{
						float slotX = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(slots[i]);
						float distance = Mathf.Abs(transform.localPosition.x - slotX);
						if (!(distance >= nearestDistance))
						{
							nearestDistance = distance;
							nearestSlot = i;
						}
					}
					Vector3 slotPos = transform.localPosition;
					slotPos.x = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(slots[nearestSlot]);
					transform.localPosition = slotPos;
					slotPos = transform.localPosition;
					slotPos.y = 25;
					transform.localPosition = slotPos;
					// If the snapped spot overlaps another game item, check_overlap bounces this
					// object off it.
					check_overlap();
				}
				if (_props._type == 0)
				{
					_playerAIScript.do_splash(transform.position);
					// When type 0 hits the player, the floor target drops by 0.05; when it hits
					// the floor, the target rises by 0.05.
					FloorMover.target_level -= 0.05f;
				}
				if (_props._type == 1)
				{
					_isActive = false;
					anchor_me();
					_props.skull_pissed();
					_playerAIScript.play_skull_mad_sound();
				}
			}
		}
		else if (col.transform.gameObject.layer == PlayerAI.floorLayer && _isActive)
		{
			if (_props._type >= 2) deactivate_me();
			else if (_props._type == 1)
			{
				_playerAIScript.bombDunk(transform.position);
				deactivate_me();
			}
			else if (_props._type == 0)
			{
				_playerAIScript.do_splash(transform.position);
				if (!PlayerAI._levelWon) FloorMover.target_level += 0.05f;
			}
			// Every type ends up deactivated on floor contact.
			deactivate_me();
		}
		else if (otherProps && !PlayerAI._levelWon && (object)col != null && !PlayerAI._isSunken)
		{
			// Any contact with another Props object pushes the contact-bounce deadline to 0.25 s
			// ahead.
			collisionStayCounter = Time.time + 0.25f;
			// Stacking needs this object to be parented, which means anchored, and the other
			// object to be active and of type 1 or higher.
			if (otherProps._type >= 1 && transform.parent != null && otherDrop._isActive)
			{
				float otherHeight = col.transform.position.y - transform.position.y;
				float otherOffsetX = col.transform.position.x - transform.position.x;
				// The other object stacks only if it is more than 20 units higher, within 30 units
				// sideways and this object has no stacker yet. It is then anchored 50 units
				// straight above. Otherwise the other object is removed.
				if (!(otherHeight <= 20) && _canHaveStacker && !(Mathf.Abs(otherOffsetX) >= 30))
				{
					_props.StartCoroutine_Auto(_props.eyes_wide());
					otherProps.StartCoroutine_Auto(otherProps.eyes_wide());
					otherDrop.anchor_me();
					Vector3 stackPos = col.transform.localPosition;
					stackPos.x = transform.localPosition.x;
					col.transform.localPosition = stackPos;
					stackPos = col.transform.localPosition;
					stackPos.y = transform.localPosition.y + animal_spacer;
					col.transform.localPosition = stackPos;
					_canHaveStacker = false;
					if (otherProps._type == 1)
					{
						otherProps.skull_pissed();
						_playerAIScript.play_skull_mad_sound();
					}
				}
				else otherDrop.remove_me();
			}
		}
	}

	public virtual void skull_explodes()
	{
		_playerAIScript.abandonShip(transform.position);
		deactivate_me();
	}

	/// <summary>
	/// An anchored type 1 object resting at local y 25 or lower reacts once, because _isActive is
	/// cleared right away.
	/// </summary>
	public virtual void OnCollisionStay(Collision col)
	{
		if (_props._type == 1 && _isAnchored) if (!(transform.localPosition.y > 25) && _isActive)
			{
				_isActive = false;
				anchor_me();
				_props.skull_pissed();
				_playerAIScript.play_skull_mad_sound();
			}
	}

	public virtual void OnCollisionExit(Collision col)
	{
		_collisionStay = false;
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "shark")
		{
			((SharkAI)col.transform.parent.gameObject.GetComponent(typeof(SharkAI))).StartCoroutine_Auto(((SharkAI)col.transform.parent.gameObject.GetComponent(typeof(SharkAI))).make_red());
			// The shark tag sits on a child collider, so SharkAI is looked up on its parent.
			remove_me();
			GameObject blood = CFX_SpawnSystem.GetNextObject(_bloodParticles, true);
			// Blood appears at a random integer offset of -50 to 49 on each axis and is pulled to
			// z -50.
			blood.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), 0);
			Vector3 bloodPos = blood.transform.position;
			bloodPos.z = -50;
			blood.transform.position = bloodPos;
			deactivate_me();
		}
		else if (col.gameObject.layer == PlayerAI.floorLayer)
		{
			_playerAIScript.animalDunk(transform.position);
			_playerAIScript.clockDrop();
			deactivate_me();
		}
	}

	/// <summary>
	/// Lowers the object by 50 local units. _isAnchored stays cleared until the end of the frame so
	/// that Update's lift back to 25 does not run that frame.
	/// </summary>
	public virtual IEnumerator float_drop()
	{
		_isAnchored = false;
		Vector3 dropPos = transform.localPosition;
		dropPos.y = transform.localPosition.y - 50;
		transform.localPosition = dropPos;
		yield return new WaitForEndOfFrame();
		_isAnchored = true;
	}

	public virtual void remove_me()
	{
		transform.parent = null;
		canMatch = false;
		_canHaveStacker = true;
		constrain_rigidBody();
		_playerAIScript.remove_me(gameObject);
		sprite.color = Color.white;
	}

	/// <summary>
	/// Freezes the object, parents it to the player mesh and registers it with PlayerAI. It lowers
	/// _targetDrownLevel by 0.25 for each anchor and schedules the match check 0.25 s later.
	/// </summary>
	public virtual void anchor_me()
	{
		canMatch = false;
		canMatchDelay = Time.time + 0.25f;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		transform.parent = _playerMesh.transform;
		sprite.scale = new Vector3(1, 1, 1);
		_isActive = false;
		_isRunning = false;
		_playerAIScript.add_me(gameObject);
		_isAnchored = true;
		_playerAIScript._targetDrownLevel = _playerAIScript._targetDrownLevel - 0.25f;
		if (_props._type == 1) _props.skull_anchored();
	}

	/// <summary>
	/// Setting speed and v_speed both to -100 gives a velocity.y of -200 on the next LateUpdate.
	/// </summary>
	public virtual void disconnect_me()
	{
		h_speed = 0;
		v_speed = -100;
		speed = -100;
		_isAnchored = false;
		_isRunning = true;
	}

	/// <summary>
	/// A 0.1-radius sphere finds overlapping game items, and the object bounces once away from each
	/// one's x.
	/// </summary>
	public virtual void check_overlap()
	{
		Collider[] hits = UnityEngine.Physics.OverlapSphere(transform.position, 0.1f);
		for (int i = 0; i < hits.Length; i++) if (hits[i].transform != transform && hits[i].transform.gameObject.layer == PlayerAI.gameItem) bounce_me(hits[i].transform.position.x);
	}

	public virtual void buzzard_bounce(float xpos)
	{
		constrain_rigidBody();
		sprite.color = Color.white;
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		_isRunning = true;
		_isActive = true;
		// The push grows with distance: 20 units right of xpos gives an h_speed of 21. The kick is
		// four times the base speed.
		float offsetX = transform.position.x - xpos;
		h_speed = offsetX * 1.05f;
		v_speed = -speed * 4;
	}

	public virtual void bounce_me(float xpos)
	{
		constrain_rigidBody();
		sprite.color = Color.white;
		_props.hide_big_eyes();
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		Quaternion rotation = transform.rotation;
		rotation.z = 0;
		transform.rotation = rotation;
		_isRunning = true;
		_isActive = true;
		// Half the x offset becomes sideways speed. v_speed of -speed cancels the base speed, so
		// velocity.y starts at 0.
		float offsetX = transform.position.x - xpos;
		h_speed = offsetX * 0.5f;
		v_speed = -speed;
	}

	public virtual void abandon_me(float xpos)
	{
		constrain_rigidBody();
		if (rigidbody && rigidbody.collider) rigidbody.collider.isTrigger = true;
		sprite.color = Color.white;
		_canHaveStacker = false;
		transform.parent = null;
		Quaternion rotation = transform.rotation;
		rotation.z = 0;
		transform.rotation = rotation;
		_isAnchored = false;
		_wasHit = true;
		_isRunning = true;
		_isActive = true;
		_fadingOut = true;
		float offsetX = transform.position.x - xpos;
		// Integer Range makes the multipliers 2 to 9 horizontally and 3 to 8 vertically.
		h_speed = offsetX * UnityEngine.Random.Range(2, 10);
		v_speed = -speed * UnityEngine.Random.Range(3, 9);
		if (rigidbody && !rigidbody.isKinematic) rigidbody.AddForce(new Vector3(h_speed, v_speed, 0), ForceMode.Impulse);
		if (gameObject.active) deactivate_me();
	}

	public virtual void boom()
	{
	}

	public virtual void deflect_me(float xpos)
	{
		constrain_rigidBody();
		sprite.color = Color.white;
		remove_me();
		sprite.color = Color.white;
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		Quaternion rotation = transform.rotation;
		rotation.z = 0;
		transform.rotation = rotation;
		_isRunning = true;
		_isActive = true;
		// The sideways speed comes from the player's destinationX rather than from xpos. Clamping
		// -speed gives 30 for a speed of -30 and 21 for a speed of -10.
		h_speed = _playerAIScript.destinationX * -5;
		v_speed = Mathf.Clamp(-speed, 21f, 40f);
	}

	public virtual void activate_match()
	{
		// Marks the object as already used in a match; deactivate_match clears the mark.
		_alreadyMatched = true;
	}

	public virtual void deactivate_match()
	{
		_alreadyMatched = false;
	}

	/// <summary>
	/// Freezes z position and all rotation axes, leaving only x/y movement. It then zeroes the z
	/// component of the rotation quaternion.
	/// </summary>
	public virtual void constrain_rigidBody()
	{
		if (rigidbody)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			Quaternion rotation = transform.rotation;
			rotation.z = 0;
			transform.rotation = rotation;
		}
	}

	public virtual void Main()
	{
	}
}
