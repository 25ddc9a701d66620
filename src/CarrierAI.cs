/*
 * Moves a flying carrier that change_sprite launches from x = -200 in one of four rows, showing
 * one of three animated sprites. LateUpdate pushes it sideways through the Rigidbody, while Update
 * adds a sine bob and ends the flight once x reaches 580. reset returns it home and deactivates
 * it; remove_me stops it and returns it home but leaves it active. The object survives scene
 * loads, and its speed depends on the difficulty read at game start.
 */
using UnityEngine;

[System.Serializable]
public class CarrierAI : MonoBehaviour
{
	public int _type;

	public int _hammer;

	public int _bomber = 1;

	public int _time = 2;

	public tk2dAnimatedSprite _aSprite;

	public tk2dAnimatedSprite _bSprite;

	public tk2dAnimatedSprite _cSprite;

	public tk2dAnimatedSprite _mySprite;

	public tk2dSprite _item;

	public int _dir = 1;

	public float _speed;

	public bool _isFlying;

	public float counter;

	public float vertFactor;

	public float vertHigh;

	public float vertLow;

	public float vertAmount;

	public float speedMin;

	public float speedMax;

	public CarrierDelegate cDelegate;

	public Vector3 homePosition;

	public bool _gameIsPaused;

	public virtual void  OnGameWon ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}

	public virtual void  OnGameStart ()
	{
		string difficulty;
		difficulty = PlayerPrefs.GetString ("game difficulty");
		// Any difficulty other than easy, novice or hard leaves _speed unchanged.
		if (difficulty == "easy") {
			_speed = 300f;
		}
		if (difficulty == "novice") {
			_speed = 400f;
		}
		if (difficulty == "hard") {
			_speed = 500f;
		}
	}

	public virtual void  OnPauseGame ()
	{
		Vector3 position;
		_gameIsPaused = true;
		if (_mySprite) {
			_mySprite.Stop ();
		}
		position = transform.position;
		position.z = 10;
		transform.position = position;
	}

	public virtual void  OnResumeGame ()
	{
		Vector3 position;
		_gameIsPaused = false;
		if (_mySprite) {
			_mySprite.Play ();
		}
		position = transform.position;
		position.z = -80;
		transform.position = position;
	}

	public virtual void  reset ()
	{
		_isFlying = false;
		transform.position = homePosition;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void  Awake ()
	{
		// The object is kept across scene loads, so it lives until destroy_me or OnGameWon
		// destroys it.
		UnityEngine.Object.DontDestroyOnLoad (gameObject);
	}

	public virtual void  destroy_me ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}

	public virtual void  Start ()
	{
		vertLow = 0.25f;
		vertHigh = 3;
		vertAmount = 0.25f;
		speedMin = 230;
		speedMax = 550;
		cDelegate = (CarrierDelegate)GetComponent (typeof(CarrierDelegate));
	}

	public virtual void  LateUpdate ()
	{
		Vector3 velocity;
		if (!_gameIsPaused) {
			if (_isFlying) {
				velocity = GetComponent<Rigidbody>().velocity;
				// Horizontal velocity is rewritten every frame from _dir and _speed, so collisions
				// and drag never keep it slowed; while paused it is held at zero.
				velocity.x = _dir * _speed;
				GetComponent<Rigidbody>().velocity = velocity;
			}
		} else {
			velocity = GetComponent<Rigidbody>().velocity;
			velocity.x = 0;
			GetComponent<Rigidbody>().velocity = velocity;
		}
	}

	public virtual void  Update ()
	{
		if (!_gameIsPaused) {
			if (_isFlying) {
				counter += vertFactor * Time.deltaTime;
				// The bob moves by sin(counter) * vertAmount each frame, at most 0.25 units per
				// frame. counter advances at vertFactor radians per second, which is 3 after
				// change_sprite.
				transform.Translate (0, Mathf.Sin (counter) * vertAmount, 0);
				Vector3 velocity;
				if (!(transform.position.x < 580)) {
					velocity = GetComponent<Rigidbody>().velocity;
					velocity.x = 0;
					GetComponent<Rigidbody>().velocity = velocity;
					_isFlying = false;
					// Reaching x = 580 stops the animation and calls reset, which also sends the
					// carrier home and deactivates it.
					_mySprite.Stop ();
					reset ();
				}
			}
		}
	}

	public virtual void  change_sprite ( int whichType  )
	{
		Vector3 startPosition;
		int row;
		Vector3 rowPosition;
		_aSprite.Stop ();
		_bSprite.Stop ();
		_cSprite.Stop ();
		_aSprite.gameObject.active = false;
		_bSprite.gameObject.active = false;
		_cSprite.gameObject.active = false;
		// 999 picks a random type; Random.Range(0, 3) on ints yields 0, 1 or 2.
		if (whichType == 999) {
			_type = Mathf.FloorToInt (Random.Range (0, 3));
		} else {
			_type = whichType;
		}
		// The delegate's _type is kept equal to this one.
		cDelegate._type = _type;
		if (_type == 0) {
			_aSprite.gameObject.active = true;
			_mySprite = _aSprite;
		} else {
			if (_type == 1) {
				_bSprite.gameObject.active = true;
				_mySprite = _bSprite;
			} else {
				if (_type == 2) {
					_cSprite.gameObject.active = true;
					_mySprite = _cSprite;
				}
			}
		}
		vertFactor = vertHigh;
		_mySprite.Play ();
		startPosition = transform.position;
		startPosition.x = -200;
		transform.position = startPosition;
		// Rows 0 to 3 map to y = 400, 450, 500 or 550.
		row = Mathf.FloorToInt (Random.Range (0, 4));
		if (row == 0) {
			rowPosition = transform.position;
			rowPosition.y = 400;
			transform.position = rowPosition;
		} else {
			if (row == 1) {
				rowPosition = transform.position;
				rowPosition.y = 450;
				transform.position = rowPosition;
			} else {
				if (row == 2) {
					rowPosition = transform.position;
					rowPosition.y = 500;
					transform.position = rowPosition;
				} else {
					if (row == 3) {
						rowPosition = transform.position;
						rowPosition.y = 550;
						transform.position = rowPosition;
					}
				}
			}
		}
		_isFlying = true;
	}

	public virtual void  remove_me ()
	{
		Vector3 velocity;
		velocity = GetComponent<Rigidbody>().velocity;
		velocity.x = 0;
		GetComponent<Rigidbody>().velocity = velocity;
		_isFlying = false;
		_mySprite.Stop ();
		transform.position = homePosition;
	}

}
