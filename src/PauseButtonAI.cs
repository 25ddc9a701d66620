/*
 * Toggles a game-wide pause from taps on the object named "PauseButton". Pausing plays a sound and
 * broadcasts OnPauseGame to every GameObject, then blinks the button sprite every 0.15 seconds.
 * Resuming broadcasts OnResumeGame and puts back the plain sprite.
 */
using UnityEngine;


[System.Serializable]
public class PauseButtonAI : MonoBehaviour {
	public bool _isPaused;
	public float _pauseDelay;
	public int blink_count;
	public Camera _cam;
	public tk2dSprite _sprite;
	public PlayerAI _playerAIScript;
	public AudioClip pauseSound;
	
	public virtual void Start ()
	{
		_playerAIScript = (PlayerAI) GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
		_cam = Camera.mainCamera;

	}
	
	public virtual void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 mousePos = _cam.ScreenToWorldPoint(Input.mousePosition);
			// Every collider within 25 units of the tap is checked, and each one named
			// "PauseButton" calls toggle_pause.
			Collider[] hitColliders = Physics.OverlapSphere(mousePos, 25);
			for(int i = 0; i < hitColliders.Length; i++)
			{
				if(!hitColliders[i]) continue;

				if(hitColliders[i].transform.name == "PauseButton") toggle_pause();
			}
		}	
		
		if(_isPaused)
		{
			if (Time.time <= _pauseDelay) return;
			blink();
			_pauseDelay = Time.time + 0.15f;
		}
	}
	
	public virtual void toggle_pause()
	{
		_isPaused = !_isPaused;
		object[] allObjects= UnityEngine.Object.FindObjectsOfType(typeof(GameObject));

		if(_isPaused)
		{
			((AudioSource) _cam.GetComponent(typeof(AudioSource))).volume = AudioControllerAI.audioVolume;
			((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(pauseSound);
			_pauseDelay = Time.time + 0.15f;
			
	
			foreach(GameObject obj in allObjects)
			{
				obj.SendMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
			}	
		}	
		else
		{
			// Resetting blink_count to 0 makes the next pause start its blink cycle from the same
			// state.
			_sprite.spriteId = _sprite.GetSpriteIdByName("pause_game");
			blink_count = 0;
			foreach(GameObject obj in allObjects)
			{
				obj.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
			}	
		}
	}

	public virtual void blink()
	{
		blink_count ++;
		
		// Even counts show the blink sprite and odd counts the plain one. After a reset, the first
		// blink (count 1) shows plain and the second shows the blink sprite.
		if(blink_count % 2 == 0) _sprite.spriteId = _sprite.GetSpriteIdByName("pause_game_blink");
		else _sprite.spriteId = _sprite.GetSpriteIdByName("pause_game");

	}
	
	public virtual void Main()
	{
	}
}
