/*
 * A bolt dropped by CloudAI.chance_bolt, which sets speed (negative, so it falls). Each frame it
 * moves down and looks for a carried item (layer gameItem, anchored on the boat) around its
 * position; the first one it finds is handed to PlayerAI.bolt_check and the bolt is gone. A bolt
 * that falls below the screen is gone too.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LightningBoltAI : MonoBehaviour {

	public float speed;
	public float _radius = 10;
	public PlayerAI _playerScript;
	public bool _gameIsPaused;

	public virtual void OnPauseGame () {
		_gameIsPaused = true;
	}

	public virtual void OnResumeGame () {
		_gameIsPaused = false;
	}

	public virtual void Start () {
		_playerScript = (PlayerAI)GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
	}

	public virtual void Update () {
		if (_gameIsPaused)
			return;

		transform.Translate(0, speed * Time.deltaTime, 0);

		Collider[] hits = Physics.OverlapSphere(transform.position, _radius);
		foreach (Collider hit in hits) {
			if (!hit)
				continue;
			if (hit.transform.gameObject.layer == PlayerAI.gameItem) {
				// Only a piece riding the boat is struck; falling pieces and stunt doubles are
				// passed through.
				RainDrop_AI item = (RainDrop_AI)hit.transform.GetComponent(typeof(RainDrop_AI));
				if (item && item._isAnchored) {
					// Destroy takes effect at the end of the frame; asked for first, so the bolt
					// strikes once.
					Destroy(gameObject);
					_playerScript.bolt_check(hit.transform.gameObject);
					return;
				}
			}
		}

		// The screen's bottom edge is y 0.
		if (transform.position.y < -100)
			Destroy(gameObject);
	}
}
