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
		UnityEngine.Object.Destroy (((Component)this).gameObject);
	}

	public virtual void  OnGameStart ()
	{
		string text;
		// Any stored difficulty other than these three leaves _speed at its current value.
		text = PlayerPrefs.GetString ("game difficulty");
		if (text == "easy") {
			_speed = 300f;
		}
		if (text == "novice") {
			_speed = 400f;
		}
		if (text == "hard") {
			_speed = 500f;
		}
	}

	public virtual void  OnPauseGame ()
	{
		Vector3 position;
		int pausedZ;
		Vector3 newPosition;
		_gameIsPaused = true;
		if ((bool)(UnityEngine.Object)_mySprite) {
			_mySprite.Stop ();
		}
		// Pausing moves the carrier to z 10 and resuming moves it to z -80; these two values must
		// stay paired.
		pausedZ = 10;
		position = transform.position;
		newPosition = transform.position;
		position.z = pausedZ;
		newPosition = position;
		transform.position = newPosition;
	}

	public virtual void  OnResumeGame ()
	{
		Vector3 position;
		int resumedZ;
		Vector3 newPosition;
		_gameIsPaused = false;
		if ((bool)(UnityEngine.Object)_mySprite) {
			_mySprite.Play ();
		}
		resumedZ = -80;
		position = transform.position;
		newPosition = transform.position;
		position.z = resumedZ;
		newPosition = position;
		transform.position = newPosition;
	}

	public virtual void  reset ()
	{
		_isFlying = false;
		transform.position = homePosition;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void  Awake ()
	{
		// The carrier survives scene loads, so OnGameWon or destroy_me must remove it explicitly.
		UnityEngine.Object.DontDestroyOnLoad (((Component)transform).gameObject);
	}

	public virtual void  destroy_me ()
	{
		UnityEngine.Object.Destroy (((Component)this).gameObject);
	}

	public virtual void  Start ()
	{
		vertLow = 0.25f;
		vertHigh = 3;
		vertAmount = 0.25f;
		speedMin = 230;
		speedMax = 550;
		cDelegate = (CarrierDelegate)((Component)this).GetComponent (typeof(CarrierDelegate));
	}

	/// <summary>
	/// Horizontal velocity is rewritten every frame after Update, so it overrides physics drift;
	/// while paused it is held at zero.
	/// </summary>
	public virtual void  LateUpdate ()
	{
		float flySpeed;
		Vector3 velocity;
		Vector3 newVelocity;
		int stopSpeed;
		Vector3 stoppedVelocity;
		Vector3 newStoppedVelocity;
		if (!_gameIsPaused) {
			if (_isFlying) {
				flySpeed = _dir * _speed;
				velocity = GetComponent<Rigidbody>().velocity;
				newVelocity = GetComponent<Rigidbody>().velocity;
				velocity.x = flySpeed;
				newVelocity = velocity;
				GetComponent<Rigidbody>().velocity = newVelocity;
			}
		} else {
			stopSpeed = 0;
			stoppedVelocity = GetComponent<Rigidbody>().velocity;
			newStoppedVelocity = GetComponent<Rigidbody>().velocity;
			stoppedVelocity.x = stopSpeed;
			newStoppedVelocity = stoppedVelocity;
			GetComponent<Rigidbody>().velocity = newStoppedVelocity;
		}
	}

	public virtual void  Update ()
	{
		if (!_gameIsPaused) {
			if (_isFlying) {
				counter += vertFactor * Time.deltaTime;
				// Translate uses the raw sine without deltaTime, so the bob amplitude depends on
				// frame rate.
				transform.Translate (0, Mathf.Sin (counter) * vertAmount, 0);
				int stopSpeed;
				Vector3 velocity;
				// Reaching x 580 ends the flight and reset sends the object home and deactivates
				// it.
				if (!(transform.position.x < 580)) {
					stopSpeed = 0;
					velocity = GetComponent<Rigidbody>().velocity;
					velocity.x = stopSpeed;
					GetComponent<Rigidbody>().velocity = velocity;
					_isFlying = false;
					_mySprite.Stop ();
					reset ();
				}
			}
		}
	}

	public virtual void  change_sprite ( int whichType  )
	{
		int type;
		int startX;
		Vector3 startPosition;
		int row;
		int rowY;
		Vector3 rowPosition;
		_aSprite.Stop ();
		_bSprite.Stop ();
		_cSprite.Stop ();
		_aSprite.gameObject.active = false;
		_bSprite.gameObject.active = false;
		_cSprite.gameObject.active = false;
		// 999 picks a random type from 0 to 2; any other value outside 0 to 2 enables no sprite
		// and leaves _mySprite as before, which may be null.
		if (whichType == 999) {
			_type = Mathf.FloorToInt ((float)Random.Range (0, 3));
		} else {
			_type = whichType;
		}
		// Keeps CarrierDelegate's type in step with the sprite shown.
		cDelegate._type = _type;
		type = _type;
		if (type == 0) {
			_aSprite.gameObject.active = true;
			_mySprite = _aSprite;
		} else {
			if (type == 1) {
				_bSprite.gameObject.active = true;
				_mySprite = _bSprite;
			} else {
				if (type == 2) {
					_cSprite.gameObject.active = true;
					_mySprite = _cSprite;
				}
			}
		}
		vertFactor = vertHigh;
		_mySprite.Play ();
		startX = -200;
		startPosition = transform.position;
		startPosition.x = startX;
		transform.position = startPosition;
		// Random.Range(0, 4) returns 0 to 3, choosing one of four rows from y 400 to 550 in steps
		// of 50.
		row = Mathf.FloorToInt ((float)Random.Range (0, 4));
		if (row == 0) {
			rowY = 400;
			rowPosition = transform.position;
			rowPosition.y = rowY;
			transform.position = rowPosition;
		} else {
			if (row == 1) {
				rowY = 450;
				rowPosition = transform.position;
				rowPosition.y = rowY;
				transform.position = rowPosition;
			} else {
				if (row == 2) {
					rowY = 500;
					rowPosition = transform.position;
					rowPosition.y = rowY;
					transform.position = rowPosition;
				} else {
					if (row == 3) {
						rowY = 550;
						rowPosition = transform.position;
						rowPosition.y = rowY;
						transform.position = rowPosition;
					}
				}
			}
		}
		_isFlying = true;
	}

	/// <summary>
	/// Unlike reset, this returns home but leaves the object active.
	/// </summary>
	public virtual void  remove_me ()
	{
		int stopSpeed;
		Vector3 velocity;
		Vector3 newVelocity;
		stopSpeed = 0;
		velocity = GetComponent<Rigidbody>().velocity;
		newVelocity = GetComponent<Rigidbody>().velocity;
		velocity.x = stopSpeed;
		newVelocity = velocity;
		GetComponent<Rigidbody>().velocity = newVelocity;
		_isFlying = false;
		_mySprite.Stop ();
		transform.position = homePosition;
	}

}
