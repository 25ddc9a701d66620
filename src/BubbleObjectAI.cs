/*
 * Drives a falling crate with its own extra downward acceleration on top of the Rigidbody, and
 * plays a landing sound on hits at moderate speed against walls or other goal crates. Once
 * set_level has waited four seconds, a crate that is touching something gets a small chance each
 * physics step of a random spin and an upward kick. Staying in contact weakens the extra pull each
 * step, and leaving contact resets it to a strong value.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BubbleObjectAI : MonoBehaviour
{
	public tk2dSprite animal1;

	public tk2dSprite animal2;

	public tk2dTextMesh levelTextMesh;

	public AudioSource _camAudio;

	public AudioClip crate_floor;

	public AudioClip crate_crate;

	public bool _collided;

	public float _force;

	public float _sForce;

	public float _randomForceLow;

	public float _randomForceHigh;

	public bool buggy;

	public bool _isLevelCrate;

	public float lowBounce = 500f;

	public float highBounce = 4000f;

	public virtual void  Start ()
	{
		_randomForceLow = -8000f;
		_randomForceHigh = 8000f;
		if (PlayerAI.onAndroid) {
			_force = -12500f;
			// The stronger pull and the wider spin range apply only on Android devices that report
			// less than 700 MB of memory.
			if (SystemInfo.systemMemorySize < 700) {
				_force = -25500f;
				_randomForceLow = -12000f;
				_randomForceHigh = 12000f;
			}
		} else {
			_force = -4500f;
		}
		_sForce = -20000f;
		_camAudio = (AudioSource)Camera.mainCamera.GetComponent (typeof(AudioSource));
	}

	public virtual IEnumerator  set_level ( int level  )
	{
		levelTextMesh.text = level.ToString ();
		levelTextMesh.Commit ();
		yield return new WaitForSeconds (3f + 1f);
		buggy = true;
	}

	public virtual void  set_animal ( string animal  )
	{
		animal1.spriteId = animal1.GetSpriteIdByName (animal + "_texture");
		animal2.spriteId = animal2.GetSpriteIdByName (animal + "_texture");
	}

	public virtual void  FixedUpdate ()
	{
		// Adds _force * deltaTime to the vertical speed every physics step; with -4500 and a 0.02
		// s step, that is -90 per step.
		float fallSpeed = GetComponent<Rigidbody>().velocity.y + (_force * Time.deltaTime);
		Vector3 velocity = GetComponent<Rigidbody>().velocity;
		velocity.y = fallSpeed;
		GetComponent<Rigidbody>().velocity = velocity;
		if (buggy && _collided) {
			int roll = Random.Range (0, 2000);
			// Range(0, 2000) yields 0 to 1999, so 1971 to 1999 is 29 values, a 1.45% chance per
			// step.
			if (roll > 1970) {
				GetComponent<Rigidbody>().AddTorque (new Vector3 (0, 0, Random.Range (_randomForceLow, _randomForceHigh)), ForceMode.Impulse);
				float bounceSpeed = GetComponent<Rigidbody>().velocity.y + Random.Range (lowBounce, highBounce);
				Vector3 bounceVelocity = GetComponent<Rigidbody>().velocity;
				bounceVelocity.y = bounceSpeed;
				GetComponent<Rigidbody>().velocity = bounceVelocity;
			}
		}
	}

	public virtual void  OnCollisionEnter ( Collision  col  )
	{
		if (col.gameObject.tag == "physicWall") {
			// The sound plays only for squared speeds between 80000 and 500000, a speed of about
			// 283 to 707.
			if (!(GetComponent<Rigidbody>().velocity.sqrMagnitude <= 80000f)) {
				if (!(GetComponent<Rigidbody>().velocity.sqrMagnitude >= 500000f)) {
					_camAudio.Stop ();
					_camAudio.PlayOneShot (crate_floor);
					_collided = true;
				}
			}
		} else {
			if (col.gameObject.tag == "goalCrates") {
				if (!(GetComponent<Rigidbody>().velocity.sqrMagnitude <= 80000f)) {
					if (!(GetComponent<Rigidbody>().velocity.sqrMagnitude >= 500000f)) {
						_camAudio.Stop ();
						_camAudio.PlayOneShot (crate_crate);
						_collided = true;
					}
				}
			}
		}
	}

	public virtual void  OnCollisionStay ( Collision  col  )
	{
		// Each contact step raises the pull by 300 toward zero; starting from -4500, it reaches 0
		// after 15 steps.
		_force += 300f;
		_force = Mathf.Clamp (_force, -25500f, 0);
		if (col.gameObject.tag == "physicWall" || col.gameObject.tag == "goalCrates") {
			_collided = true;
		}
	}

	public virtual void  OnCollisionExit ( Collision  col  )
	{
		_force = _sForce;
		_collided = false;
	}

}
