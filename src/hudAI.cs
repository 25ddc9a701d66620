/*
 * Drives a game HUD and pause menu by moving objects in local space with iTween or by setting
 * positions directly. OnPauseGame sets the pause flag, slides the menu items in one after another,
 * hides the HUD through hide() and plays three swipe sounds. OnResumeGame snaps the menu items
 * back and calls show(). While paused, Update turns each left click into a sphere overlap and acts
 * on the names of the colliders it hits. Start fills _cam, _playerScript and seconds, so the sound
 * and tween methods depend on it having run first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class hudAI : MonoBehaviour{
	
	public GameObject goals;
	public GameObject score;
	public GameObject bonus_timer;
	public GameObject pauseButton;
	public GameObject gamePausedText;
	public GameObject audioController;
	public GameObject resume_game;
	public GameObject help_button;
	public GameObject quit_button;
	public GameObject healthBoat;
	
	public Camera _cam;
	public PlayerAI _playerScript;
	public float seconds;
	public GameObject pause_background;
	
	/// <summary>
	/// Gates all click handling in Update. OnPauseGame sets it and OnResumeGame clears it.
	/// </summary>
	public bool _gameIsPaused = false;
	
	public GameObject _gamePool;
	
	public AudioClip hammerClick1;
	public AudioClip hammerClick2;
	public AudioClip bombSound;
		
	/// <summary>
	/// Calling this iterator does not run its body, so it must be started with StartCoroutine. The
	/// tweens start at once, and the swipe sounds follow at 0.1, 0.22 and 0.35 seconds.
	/// </summary>
	public virtual IEnumerator OnPauseGame() {
		
		_gameIsPaused = true;
		
		gamePausedText.gameObject.active = true;
		iTween.MoveTo(gamePausedText, iTween.Hash(
			"isLocal", true,
			"y", 800,
			"time", seconds 
		));
		
		// Each menu item goes to local x 240, with a growing delay so they arrive in turn. With
		// seconds at 0.25, quit_button finishes at 0.15 + 0.25 = 0.4 s.
		iTween.MoveTo(audioController, iTween.Hash(
            "isLocal", true,
			"x", 240,
			"time", seconds, 
			"delay", 0.05f
			       )); 
		
		iTween.MoveTo(resume_game, iTween.Hash(
            "isLocal", true,
			"x", 240,
			"time", seconds, 
			"delay", 0.1f
			       )); 
		
		iTween.MoveTo(help_button, iTween.Hash(
            "isLocal", true,
			"x", 240,
			"time", seconds, 
			"delay", 0.13f
			       )); 
		
		iTween.MoveTo(quit_button, iTween.Hash(
            "isLocal", true,
			"x", 240,
			"time", seconds, 
			"delay", 0.15f
			       )); 
		pause_background.active = true;
		
		hide();
		
		
		
		yield return new WaitForSeconds(0.1f);
		_playerScript.menuSwipeSound();
		yield return new WaitForSeconds(0.12f);
		_playerScript.menuSwipeSound();
		yield return new WaitForSeconds(0.13f);
		_playerScript.menuSwipeSound();
		
	}
	
	
	public virtual void OnResumeGame() {
		_gameIsPaused = false;
		// Positions are set directly rather than tweened, so the menu items jump back at once
		// while show() slides the HUD in.
		gamePausedText.transform.localPosition = new Vector3 (gamePausedText.transform.localPosition.x, 1000, gamePausedText.transform.localPosition.z);
		gamePausedText.gameObject.active = false;
		
		resume_game.transform.localPosition = new Vector3 (-200, resume_game.transform.localPosition.y, resume_game.transform.localPosition.z);
		quit_button.transform.localPosition = new Vector3 (-200, quit_button.transform.localPosition.y, quit_button.transform.localPosition.z);
		help_button.transform.localPosition = new Vector3 (1200, help_button.transform.localPosition.y, help_button.transform.localPosition.z);
		audioController.transform.localPosition = new Vector3 (1000, audioController.transform.localPosition.y, audioController.transform.localPosition.z);
		show();
		pause_background.active = false;
	}
	
	public virtual void doHammerSound() {
		// The int overload of Random.Range excludes its upper bound, so this gives 1 or 2 and
		// FloorToInt leaves it unchanged. A 1 plays hammerClick1 and a 2 plays hammerClick2.
		int hammer_sound = Mathf.FloorToInt(Random.Range (1, 3));
		if (hammer_sound <= 1) {
			_cam.GetComponent<AudioSource>().PlayOneShot(hammerClick1);
		} else {
			_cam.GetComponent<AudioSource>().PlayOneShot(hammerClick2);
		}
	}
	
	public virtual void Start() {
		_gamePool = GameObject.Find("GamePool");
		
		_cam = Camera.mainCamera;
		// Throws if no object carries the player_holder tag.
		_playerScript = (PlayerAI) GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
		// Replaces any inspector value, so every tween that uses seconds lasts 0.25 s.
		seconds = 0.25f;
		gamePausedText.gameObject.active = false;
		pause_background.active = false;
	}
	
	public virtual void Update() {
		if (_gameIsPaused) {
		
		if(Input.GetMouseButtonDown(0)) {
			
			Vector3 hit_pos = _cam.ScreenToWorldPoint(Input.mousePosition);
			// Every collider within 25 world units of the click is checked. Each one plays a
			// hammer sound, so overlapping colliders give several sounds and can fire more than
			// one action.
			Collider[] hit_colliders = Physics.OverlapSphere(hit_pos, 25f);
			foreach (Collider collider in hit_colliders) {
				// Unity's null check also skips colliders that have already been destroyed.
				if (!collider) continue;
				doHammerSound();
				if (collider.transform.name == "resume_game") {
					((PauseButtonAI) pauseButton.GetComponent(typeof(PauseButtonAI))).toggle_pause();
				} else if (collider.transform.name == "quit") {
					StartCoroutine(exit_app());
				} else if (collider.transform.name == "back_to_title") {
					// This path plays two hammer sounds: one from the loop above and one inside
					// reset_game_objects.
					reset_game_objects();
				}
				
			}
					
		}
		}
	}
	
	public virtual void reset_game_objects() {
		doHammerSound();
		go_to_title();
	}	
	public virtual void go_to_title() {
		foreach (GameObject o in FindObjectsOfType(typeof(GameObject))) {
			// Objects without a destroy_me receiver are passed over silently because of
			// DontRequireReceiver.
			o.SendMessage("destroy_me", SendMessageOptions.DontRequireReceiver);
		}
		Application.LoadLevel("titleScreen");
	}
	
	public virtual IEnumerator exit_app() {
		doHammerSound();
		_cam.GetComponent<AudioSource>().PlayOneShot(bombSound);
		// The 1.5 s wait lets the bomb sound play before quitting. Application.Quit has no effect
		// in the editor.
		yield return new WaitForSeconds(1.5f);
		Application.Quit();
	}
	
	/// <summary>
	/// Used by OnPauseGame. Score starts 0.15 s after the other elements.
	/// </summary>
	public virtual void hide() {
		
		iTween.MoveTo(goals, iTween.Hash(
            "isLocal", true,
			"y", -150,
			"time", seconds
			       ));
		
		iTween.MoveTo(score, iTween.Hash(
            "isLocal", true,
			"y", 1200,
			"time", seconds, 
			"delay", 0.15f
			       ));
		
		iTween.MoveTo(bonus_timer, iTween.Hash(
            "isLocal", true,
			"y", 900,
			"time", seconds
			       ));
		
		iTween.MoveTo(pauseButton, iTween.Hash(
            "isLocal", true,
			"x", -600,
			"time", seconds
			       ));
		
		iTween.MoveTo(healthBoat, iTween.Hash(
            "isLocal", true,
			"x", -200,
			"time", seconds
			       ));
	}
	
	public virtual void quickHide() {
		// Same targets as hide() but applied instantly, except goals, which goes to y -250 here
		// instead of -150.
		goals.transform.localPosition = new Vector3 (goals.transform.localPosition.x, -250, goals.transform.localPosition.z);
		bonus_timer.transform.localPosition = new Vector3 (bonus_timer.transform.localPosition.x, 900, bonus_timer.transform.localPosition.z);
		pauseButton.transform.localPosition = new Vector3 (-600, pauseButton.transform.localPosition.y, pauseButton.transform.localPosition.z);
		score.transform.localPosition = new Vector3 (score.transform.localPosition.x, 1200, score.transform.localPosition.z);
		healthBoat.transform.localPosition = new Vector3 (-200, healthBoat.transform.localPosition.y, healthBoat.transform.localPosition.z);
	}
	
	public virtual void hide_timer() {
		iTween.MoveTo(bonus_timer, iTween.Hash(
            "isLocal", true,
			"y", 900,
			"time", seconds
			));
	}
	
	public virtual void show_timer() {
		// Snaps to y 804, the value show() tweens to. hide_timer sends the timer back to 900.
		bonus_timer.transform.localPosition = new Vector3 (bonus_timer.transform.localPosition.x, 804, bonus_timer.transform.localPosition.z);
	}
	
	/// <summary>
	/// Moves back all hidden elements except score. Goals waits 0.25 s, one full tween length, so
	/// it starts after the others finish.
	/// </summary>
	public virtual void show() {
		
		iTween.MoveTo(goals, iTween.Hash(
            "isLocal", true,
			"y", 0,
			"time", seconds, 
		    "delay", 0.25f
			       ));
		
		iTween.MoveTo(bonus_timer, iTween.Hash(
            "isLocal", true,
			"y", 804,
			"time", seconds
			       ));
		
		iTween.MoveTo(pauseButton, iTween.Hash(
            "isLocal", true,
			"x", 36,
			"time", seconds
			       ));
		
		iTween.MoveTo(healthBoat, iTween.Hash(
            "isLocal", true,
			"x", 109,
			"time", seconds
			       ));
	}
	
	/// <summary>
	/// Uses fixed 1 s durations instead of seconds. Score eases to y 740 while the other elements
	/// move to the same spots hide() uses.
	/// </summary>
	public virtual void show_score() {
		
		iTween.MoveTo(score, iTween.Hash(
            "isLocal", true,
			"y", 740,
			"time", 1, 
			"easetype", "easeOutExpo"
			       ));
		
		iTween.MoveTo(goals, iTween.Hash(
            "isLocal", true,
			"y", -150,
			"time", 1
			       ));
		
		iTween.MoveTo(pauseButton, iTween.Hash(
            "isLocal", true,
			"x", -600,
			"time", 1
			       ));
		
		iTween.MoveTo(healthBoat, iTween.Hash(
            "isLocal", true,
			"x", -200,
			"time", 1
			       ));
	}
	
	public virtual void hide_score() {
		
		
		// Score snaps away at once. HealthBoat starts after a 1 s delay and arrives at 2 s. Goals
		// and pauseButton are not moved back here.
		score.transform.localPosition = new Vector3 (score.transform.localPosition.x, 1200, score.transform.localPosition.z);
		iTween.MoveTo(healthBoat, iTween.Hash(
            "isLocal", true,
			"x", 109,
			"time", 1, 
			"delay", 1
			       ));
	}
	
}
