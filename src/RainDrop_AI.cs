using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RainDrop_AI : MonoBehaviour
{
	public float speed;

	public float tap_speed;

	public float h_speed;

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

	public float collisionStayCounter;

	public bool canMatch;

	public float canMatchDelay;

	public float leaveX;

	public bool _goingToHeaven;

	public float _heavenSpeed;

	public float _heavenSinCount;

	public bool _gameIsPaused;

	public GameObject _bloodParticles;

	public PlayerAI _playerAIScript;

	public Vector3 homePosition;

	public RainDrop_AI()
	{
		scaler = 1;
		_canHaveStacker = true;
		_okToMatch = true;
	}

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
		// Timers start a million seconds ahead so they never fire until anchor_me or a collision
		// sets a real deadline.
		collisionStayCounter = Time.time + 1000000;
		_heavenSpeed = UnityEngine.Random.Range(-1.5f, -0.5f);
		_heavenSinCount = UnityEngine.Random.Range(-5, 5);
		offPosition = transform.position;
		animal_spacer = 50;
		// Horizontal slot offsets on the boat, 50 units apart, used to snap a caught piece.
		slots = new UnityScript.Lang.Array(new object[] { -75, -25, 25, 75 });
		_heart.gameObject.active = false;
		_props = (Props)GetComponent(typeof(Props));
		h_speed = 0;
		myScale = transform.localScale.x;
		// Random.Range with ints excludes the upper bound, so this yields only -1 or 0.
		sinDir = UnityEngine.Random.Range(-1, 1);
		_player = GameObject.FindGameObjectWithTag("player_holder");
		_playerAIScript = (PlayerAI)_player.GetComponent(typeof(PlayerAI));
		_playerMesh = GameObject.FindGameObjectWithTag("Player");
		canMatchDelay = Time.time + 1000000;
	}

	public virtual void Awake()
	{
		// Pieces outlive scene loads; they are returned with wash_me or deactivate_me rather than
		// rebuilt per level.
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
	/// Takes the matched piece off the boat and sends it up; after 0.25 s the sprite hides and the
	/// heart takes its place.
	/// </summary>
	public virtual IEnumerator iMatch(float x)
	{
		_isRunning = false;
		_isAnchored = false;
		_isActive = false;
		collider.isTrigger = true;
		_props.StartCoroutine_Auto(_props.show_big_eyes());
		Vector3 b = transform.position;
		b.z = -40;
		transform.position = b;
		((tk2dBaseSprite)sprite).scale = new Vector3(1.5f, 1.5f, (float)1);
		_goingToHeaven = true;
		yield return new WaitForSeconds(0.25f);
		sprite.gameObject.active = false;
		show_heart();
	}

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
		((tk2dBaseSprite)sprite).color = new Color((float)1, (float)1, (float)1, (float)1);
		int a = -30;
		Vector3 b = ((Component)sprite).transform.position;
		float c;
		b.z = c = a;
		Vector3 d;
		((Component)sprite).transform.position = d = b;
		rigidbody.isKinematic = false;
		constrain_rigidBody();
	}

	public virtual void deactivate_me()
	{
		_isActive = false;
		_isRunning = false;
		_isAnchored = false;
		h_speed = 0;
		v_speed = 0;
		transform.parent = null;
		((tk2dBaseSprite)sprite).scale = new Vector3((float)1, (float)1, (float)1);
		transform.position = homePosition;
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		if (_props._type == 1) _props.deactivate_skull();
		constrain_rigidBody();
		_wasHit = false;
		_canHaveStacker = true;
		canMatch = false;
		if ((bool)collider) ((Collider)collider).isTrigger = false;
		((Component)this).gameObject.SetActiveRecursively(false);
	}

	public virtual void set_speed(float amount)
	{
		speed = amount;
	}

	public virtual void tapMe()
	{
	}

	/// <summary>
	/// Velocity is rewritten each frame from speed plus v_speed and h_speed, so forces from physics
	/// do not persist while running; paused pieces have velocity zeroed instead.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (_isRunning && !PlayerAI._levelWon && (bool)rigidbody)
		{
			float a;
			Vector3 b;
			float c;
			Vector3 d;
			int g;
			Vector3 l;
			int s;
			Vector3 t;
			if (!_gameIsPaused)
			{
				// Kinematic bodies and pieces in a collision-stay window keep their current
				// velocity.
				if (!_collisionStay && !rigidbody.isKinematic)
				{
					a = speed + v_speed;
					b = rigidbody.velocity;
					float w;
					b.y = w = a;
					Vector3 x;
					rigidbody.velocity = x = b;
					c = h_speed;
					d = rigidbody.velocity;
					float y;
					d.x = y = c;
					Vector3 z;
					rigidbody.velocity = z = d;
				}
			}
			else if (!rigidbody.isKinematic)
			{
				g = 0;
				l = rigidbody.velocity;
				float @as;
				l.y = @as = g;
				Vector3 by;
				rigidbody.velocity = by = l;
				s = 0;
				t = rigidbody.velocity;
				float @do;
				t.x = @do = s;
				Vector3 dr;
				rigidbody.velocity = dr = t;
			}
		}
	}

	public virtual void Update()
	{
		bool qx = true;
		if (!_gameIsPaused)
		{
			int a;
			float b;
			Vector3 c;
			int d;
			Vector3 g;
			if (_fadingOut) ((tk2dBaseSprite)sprite).color = Color.Lerp(((tk2dBaseSprite)sprite).color, new Color((float)1, (float)1, (float)1, (float)0), Time.deltaTime * 5);
			else if (_goingToHeaven)
			{
				// _heavenSpeed starts negative and grows each frame, so the piece first dips then
				// rises, faster on Android.
				b = transform.position.y + _heavenSpeed;
				c = transform.position;
				float s;
				c.y = s = b;
				Vector3 t;
				transform.position = t = c;
				transform.Translate(Mathf.Sin(_heavenSinCount), (float)0, (float)0);
				_heavenSinCount += Time.deltaTime * 2;
				if (PlayerAI.onAndroid) _heavenSpeed += Time.deltaTime * 20;
				else _heavenSpeed += Time.deltaTime * 10;
				// Past y 900 the piece is off screen and goes back to its home position inactive.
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
					((tk2dBaseSprite)sprite).transform.Rotate((float)0, (float)0, -h_speed * Time.deltaTime * 2);
				}
				// Sideways speed decays slowly toward zero while vertical speed eases back to the
				// base speed, so a bounce kick fades over a few seconds.
				h_speed = Mathf.Lerp(h_speed, (float)0, Time.deltaTime * 0.15f);
				v_speed = Mathf.Lerp(v_speed, speed, Time.deltaTime * 2);
				count += Time.deltaTime * 15;
				// Drops (type 0) are exempt here; other pieces below y -20 are recycled.
				if (!(transform.position.y >= -20) && _props._type != 0) deactivate_me();
				if (_collisionStay && !(Time.time <= collisionStayCounter) && !_isAnchored)
				{
					_collisionStay = false;
					collisionStayCounter = Time.time + 100000;
					bounce_me(transform.position.x);
				}
			}
			else if (_isAnchored)
			{
				// Anchored pieces are held no lower than local y 25, the bottom row of the boat.
				if (!(transform.localPosition.y >= 25))
				{
					d = 25;
					g = transform.localPosition;
					float @do;
					g.y = @do = d;
					Vector3 dr;
					transform.localPosition = dr = g;
				}
				((tk2dBaseSprite)sprite).transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler((float)0, (float)0, (float)0), Time.deltaTime * 12);
				// Matching is allowed 0.25 s after anchoring, then the deadline is pushed far
				// ahead so the check triggers only once per anchoring.
				if (!(Time.time <= canMatchDelay))
				{
					canMatch = true;
					_playerAIScript.initiate_match_check();
					canMatchDelay = Time.time + 1000000;
				}
			}
			if (_isRunning && PlayerAI._levelWon && !dead) deactivate_me();
			// With _heartDelay 0.15 s apart and scale alternating each beat, the heart pulses
			// between 0.4 and 0.75.
			if (_heart.gameObject.active == qx && !(Time.time <= _heartDelay))
			{
				heart_beat();
				_heartDelay = Time.time + 0.15f;
			}
			if (_props._type >= 1)
			{
				// Range(0, 2000) excludes 2000, so only 1999 triggers a blink: about one frame in
				// 2000.
				a = UnityEngine.Random.Range(0, 2000);
				if (a > 1998 && ((Component)this).gameObject.active) _props.StartCoroutine_Auto(_props.blink());
			}
		}
	}

	public virtual void kill_me()
	{
		_fadingOut = true;
		UnityEngine.Object.Destroy(gameObject, (float)3);
	}

	public virtual void show_heart()
	{
		_heartDelay = Time.time;
		_heart.gameObject.active = true;
	}

	public virtual void tally_heart()
	{
		tk2dSprite a = (tk2dSprite)UnityEngine.Object.Instantiate(_heart, _heart.transform.position, Quaternion.identity);
		((tk2dBaseSprite)a).scale = new Vector3((float)1, (float)1, (float)1);
		((Component)a).gameObject.AddComponent(typeof(TallyAI));
		((TallyAI)((Component)a).gameObject.GetComponent(typeof(TallyAI)))._value = 200;
		_heart.gameObject.active = false;
	}

	public virtual void heart_beat()
	{
		_beatCount++;
		if (_beatCount % 2 == 0) ((tk2dBaseSprite)_heart).scale = new Vector3(0.75f, 0.75f, (float)1);
		else ((tk2dBaseSprite)_heart).scale = new Vector3(0.4f, 0.4f, (float)1);
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		Props a = (Props)col.gameObject.GetComponent(typeof(Props));
		RainDrop_AI b = (RainDrop_AI)col.gameObject.GetComponent(typeof(RainDrop_AI));
		float c, d;
		int g, l;
		float s, t, w, x, y;
		Vector3 z;
		int @as;
		Vector3 by;
		float @do;
		Vector3 dr;
		float go;
		Vector3 id;
		// The hit only counts when this piece's centre is more than 0.2 units above the player's;
		// side or low contact falls through and does nothing.
		if (((Component)((Component)col.transform)).gameObject.layer == PlayerAI.playerLayer && _isActive && !PlayerAI._isSunken && !PlayerAI._levelWon)
		{
			c = transform.position.y - col.transform.position.y;
			if (!(c <= 0.2f))
			{
				_wasHit = true;
				if (_props._type >= 2)
				{
					// Anchoring first parents the piece to the player mesh, so the localPosition
					// reads that follow are in boat space, which is where the slot offsets apply.
					anchor_me();
					d = 9999;
					g = 0;
					for (l = 0; l < slots.length; l++)
					{
						// Slot offsets are boxed in a UnityScript Array, so each must be unboxed
						// before the distance test; the nearest of -75, -25, 25, 75 wins, and a
						// tie keeps the lower index because only a strictly smaller distance
						// replaces it.
						s = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(slots[l]);
						t = Mathf.Abs(transform.localPosition.x - s);
						if (!(t >= d))
						{
							d = t;
							g = l;
						}
					}
					s = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(slots[g]);
					y = s;
					z = transform.localPosition;
					float on;
					z.x = on = y;
					Vector3 @or;
					transform.localPosition = @or = z;
					@as = 25;
					by = transform.localPosition;
					float qt;
					by.y = qt = @as;
					Vector3 qu;
					transform.localPosition = qu = by;
					// After snapping into a slot, anything else of the gameItem layer within 0.1
					// units is bounced away from this piece's x.
					check_overlap();
				}
				if (_props._type == 0)
				{
					_playerAIScript.do_splash(transform.position);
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
		else if (((Component)((Component)col.transform)).gameObject.layer == PlayerAI.floorLayer && _isActive)
		{
			// deactivate_me also runs after every branch, so drops deactivate here too after
			// raising the target water level by 0.05.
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
			deactivate_me();
		}
		else if ((bool)a && !PlayerAI._levelWon && (object)col != null && !PlayerAI._isSunken)
		{
			// A contact with another piece sets a 0.25 s window; Update bounces this piece once
			// that window passes while _collisionStay is still set and the piece is not anchored.
			collisionStayCounter = Time.time + 0.25f;
			if (a._type >= 1 && transform.parent != null && b._isActive)
			{
				w = col.transform.position.y - transform.position.y;
				x = col.transform.position.x - transform.position.x;
				// A piece counts as stacked only when it lands more than 20 units above this one
				// and within 30 units sideways, and this piece has not already taken a stacker;
				// otherwise the other piece is removed from the boat.
				if (!(w <= 20) && _canHaveStacker && !(Mathf.Abs(x) >= 30))
				{
					_props.StartCoroutine_Auto(_props.eyes_wide());
					a.StartCoroutine_Auto(a.eyes_wide());
					b.anchor_me();
					@do = transform.localPosition.x;
					dr = col.transform.localPosition;
					float ra;
					dr.x = ra = @do;
					Vector3 rb;
					col.transform.localPosition = rb = dr;
					// The stacked piece sits animal_spacer (50) units above this one in boat space
					// and takes this piece's x, so a column of three sits at 25, 75, 125.
					go = transform.localPosition.y + animal_spacer;
					id = col.transform.localPosition;
					float rd;
					id.y = rd = go;
					Vector3 re;
					col.transform.localPosition = re = id;
					_canHaveStacker = false;
					if (a._type == 1)
					{
						a.skull_pissed();
						_playerAIScript.play_skull_mad_sound();
					}
				}
				else b.remove_me();
			}
		}
	}

	public virtual void skull_explodes()
	{
		_playerAIScript.abandonShip(transform.position);
		deactivate_me();
	}

	public virtual void OnCollisionStay(Collision col)
	{
		// A skull resting on the boat at local y 25 or lower is treated like a fresh catch: it
		// stops being active and gets angry.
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
		// Shark collider is a child, so the SharkAI lives on its parent.
		if (((Component)col).gameObject.tag == "shark")
		{
			((SharkAI)((Component)((Component)col).transform.parent).gameObject.GetComponent(typeof(SharkAI))).StartCoroutine_Auto(((SharkAI)((Component)((Component)col).transform.parent).gameObject.GetComponent(typeof(SharkAI))).make_red());
			remove_me();
			GameObject a = CFX_SpawnSystem.GetNextObject(_bloodParticles, true);
			// Blood appears within 50 units of the piece and at z -50 so it draws in front.
			a.transform.position = transform.position + new Vector3((float)UnityEngine.Random.Range(-50, 50), (float)UnityEngine.Random.Range(-50, 50), (float)0);
			int b = -50;
			Vector3 c = a.transform.position;
			float d;
			c.z = d = b;
			Vector3 g;
			a.transform.position = g = c;
			deactivate_me();
		}
		else if (((Component)col).gameObject.layer == PlayerAI.floorLayer)
		{
			_playerAIScript.animalDunk(transform.position);
			_playerAIScript.clockDrop();
			deactivate_me();
		}
	}

	/// <summary>
	/// Drops the piece one row (50 units) and re-anchors after the frame ends, so Update does not
	/// clamp it back to 25 in between.
	/// </summary>
	public virtual IEnumerator float_drop()
	{
		_isAnchored = false;
		Vector3 b = transform.localPosition;
		b.y = transform.localPosition.y - 50;
		transform.localPosition = b;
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
		((tk2dBaseSprite)sprite).color = Color.white;
	}

	public virtual void anchor_me()
	{
		canMatch = false;
		canMatchDelay = Time.time + 0.25f;
		// Freezes all motion while the piece rides the boat; constrain_rigidBody restores free x/y
		// movement when it leaves.
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		transform.parent = _playerMesh.transform;
		((tk2dBaseSprite)sprite).scale = new Vector3((float)1, (float)1, (float)1);
		_isActive = false;
		_isRunning = false;
		_playerAIScript.add_me(gameObject);
		_isAnchored = true;
		// Each caught piece lowers the drown target by 0.25.
		_playerAIScript._targetDrownLevel = _playerAIScript._targetDrownLevel - 0.25f;
		if (_props._type == 1) _props.skull_anchored();
	}

	public virtual void disconnect_me()
	{
		h_speed = 0;
		// Sends the piece down at 100 units/s as a running falling piece again.
		v_speed = -100;
		speed = -100;
		_isAnchored = false;
		_isRunning = true;
	}

	public virtual void check_overlap()
	{
		// A 0.1 radius only finds pieces sitting almost exactly at this position, such as one
		// already in the same slot.
		Collider[] a = UnityEngine.Physics.OverlapSphere(transform.position, (float)0.1f);
		int b = 0;
		Collider[] c = a;
		for (int d = ((Array)c).Length; b < d; b++) if ((UnityEngine.Object)((Component)c[b]).transform != (UnityEngine.Object)transform && ((Component)((Component)c[b]).transform).gameObject.layer == PlayerAI.gameItem) bounce_me(((Component)c[b]).transform.position.x);
	}

	public virtual void buzzard_bounce(float xpos)
	{
		constrain_rigidBody();
		((tk2dBaseSprite)sprite).color = Color.white;
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		_isRunning = true;
		_isActive = true;
		float a = transform.position.x - xpos;
		// The kick scales with distance from xpos: 20 units to the right yields h_speed 21;
		// vertical speed is flipped and quadrupled.
		h_speed = a * 1.05f;
		float b = -speed * 4;
		v_speed = b;
	}

	public virtual void bounce_me(float xpos)
	{
		constrain_rigidBody();
		((tk2dBaseSprite)sprite).color = Color.white;
		_props.hide_big_eyes();
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		float a, b;
		int c = 0;
		Quaternion d = transform.rotation;
		float g;
		d.z = g = c;
		Quaternion l;
		transform.rotation = l = d;
		_isRunning = true;
		_isActive = true;
		a = transform.position.x - xpos;
		// Half the x offset becomes sideways speed, so a piece 40 units right of xpos moves at 20,
		// and speed is flipped upward.
		h_speed = a * 0.5f;
		b = -speed;
		v_speed = b;
	}

	public virtual void abandon_me(float xpos)
	{
		constrain_rigidBody();
		if ((bool)rigidbody && (bool)((Rigidbody)rigidbody).collider) ((Collider)((Rigidbody)rigidbody).collider).isTrigger = true;
		((tk2dBaseSprite)sprite).color = Color.white;
		_canHaveStacker = false;
		transform.parent = null;
		float a, b;
		int c = 0;
		Quaternion d = transform.rotation;
		float g;
		d.z = g = c;
		Quaternion l;
		transform.rotation = l = d;
		_isAnchored = false;
		_wasHit = true;
		_isRunning = true;
		_isActive = true;
		_fadingOut = true;
		a = transform.position.x - xpos;
		// Random int ranges exclude the top value, so multipliers are 2 to 9 and 3 to 8.
		h_speed = a * UnityEngine.Random.Range(2, 10);
		b = -speed * UnityEngine.Random.Range(3, 9);
		v_speed = b;
		if ((bool)rigidbody && !((Rigidbody)rigidbody).isKinematic) ((Rigidbody)rigidbody).AddForce(new Vector3(h_speed, b, (float)0), ForceMode.Impulse);
		// Ends with deactivation whenever the object is active, so the fade and impulse set above
		// do not play on this object.
		if (((Component)this).gameObject.active) deactivate_me();
	}

	public virtual void boom()
	{
	}

	public virtual void deflect_me(float xpos)
	{
		constrain_rigidBody();
		((tk2dBaseSprite)sprite).color = Color.white;
		remove_me();
		((tk2dBaseSprite)sprite).color = Color.white;
		_canHaveStacker = true;
		transform.parent = null;
		_isAnchored = false;
		_wasHit = true;
		float a, b;
		int c = 0;
		Quaternion d = transform.rotation;
		float g;
		d.z = g = c;
		Quaternion l;
		transform.rotation = l = d;
		_isRunning = true;
		_isActive = true;
		a = transform.position.x - xpos;
		h_speed = _playerAIScript.destinationX * -5;
		b = -speed;
		b = Mathf.Clamp(b, (float)21, (float)40);
		v_speed = b;
	}

	public virtual void activate_match()
	{
		_alreadyMatched = true;
	}

	public virtual void deactivate_match()
	{
		_alreadyMatched = false;
	}

	public virtual void constrain_rigidBody()
	{
		if ((bool)rigidbody)
		{
			// Keeps the piece in the 2D plane: no z travel and no physics rotation.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			int a = 0;
			Quaternion b = transform.rotation;
			float c;
			b.z = c = a;
			Quaternion d;
			transform.rotation = d = b;
		}
	}

	public virtual void Main()
	{
	}
}
