/*
 * Runs an enemy bird that, while not paused and not active, randomly spawns at one screen edge and
 * flies across until it leaves the span from -280 to 680. When an unanchored RainDrop_AI on the
 * game-item layer touches it, the drop is bounced, the buzzard shows a hit sprite for 0.4 seconds
 * and then turns round. Pause and resume messages freeze and release it, and the game-won message
 * destroys it.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BuzzardAI : MonoBehaviour
{
	public tk2dAnimatedSprite _sprite;

	public tk2dSprite _hitSprite;

	public bool _gameIsPaused;

	public float speed;

	public int dir;

	public bool _isActive;

	public AudioClip buzzardHit;

	public PlayerAI _playerScript;

	public virtual void  Start ()
	{
		dir = 1;
		_playerScript = (PlayerAI)GameObject.FindGameObjectWithTag ("player_holder").GetComponent (typeof(PlayerAI));
	}

	public virtual void  Update ()
	{
		if (!_gameIsPaused) {
			if (_isActive) {
				transform.Translate (speed * dir * Time.deltaTime, 0, 0);
				if (transform.position.x > 680 || !(transform.position.x >= -280)) {
					_isActive = false;
				}
			} else {
				// Random.Range(0, 10000) returns values 0 to 9999, so 9991 to 9999 gives a 0.09%
				// chance per frame to spawn; not during the hit pause, while the hit sprite shows.
				if (Random.Range (0, 10000) > 9990 && !_hitSprite.gameObject.active) {
					activate_me ();
				}
			}
		}
	}

	public virtual void  OnGameWon ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}

	public virtual void  OnPauseGame ()
	{
		_gameIsPaused = true;
	}

	public virtual void  OnResumeGame ()
	{
		_gameIsPaused = false;
	}

	public virtual void  activate_me ()
	{
		// Spawning happens only when the static _buzzardsOK holds "yes"; otherwise the buzzard
		// stays inactive.
		if (PlayerAI._buzzardsOK == "yes") {
			speed = Random.Range (150, 425);
			int height = Random.Range (250, 700);
			Vector3 position = transform.position;
			position.y = height;
			transform.position = position;
			// Values 6 to 9 place it on the right, 4 of the 10 values, so 60% of spawns start on
			// the left.
			int side = Random.Range (0, 10);
			if (side > 5) {
				Vector3 rightPosition = transform.position;
				rightPosition.x = 680;
				transform.position = rightPosition;
			} else {
				Vector3 leftPosition = transform.position;
				leftPosition.x = -280;
				transform.position = leftPosition;
			}
			// Direction follows the chosen edge: a buzzard left of 240 flies right at normal
			// scale, otherwise it flies left mirrored.
			if (!(transform.position.x >= 240)) {
				_sprite.scale = new Vector3 (1, 1, 1);
				dir = 1;
			} else {
				_sprite.scale = new Vector3 (-1, 1, 1);
				dir = -1;
			}
			_isActive = true;
		}
	}

	public virtual IEnumerator  switch_direction ()
	{
		_playerScript.play_sound (buzzardHit);
		_sprite.gameObject.active = false;
		_hitSprite.scale = _sprite.scale;
		_hitSprite.gameObject.active = true;
		yield return new WaitForSeconds (0.4f);
		_hitSprite.gameObject.active = false;
		dir *= -1;
		if (dir > 0) {
			_sprite.scale = new Vector3 (1, 1, 1);
		} else {
			_sprite.scale = new Vector3 (-1, 1, 1);
		}
		_sprite.gameObject.active = true;
		_isActive = true;
	}

	public virtual void  OnTriggerEnter ( Collider  col  )
	{
		if (col) {
			if (col.transform.gameObject.layer == PlayerAI.gameItem) {
				if (_isActive) {
					if (col.transform.GetComponent (typeof(RainDrop_AI))) {
						if (!((RainDrop_AI)col.transform.GetComponent (typeof(RainDrop_AI)))._isAnchored) {
							((RainDrop_AI)col.transform.GetComponent (typeof(RainDrop_AI))).buzzard_bounce (transform.position.x);
							// Going inactive stops movement during the hit; switch_direction sets
							// it active again with the reversed direction.
							_isActive = false;
							StartCoroutine_Auto (switch_direction ());
						}
					}
				}
			}
		}
	}

}
