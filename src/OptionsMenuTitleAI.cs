/*
 * Runs the difficulty options panel. Taps are hit-tested by collider name. Picking a difficulty
 * plays an animal sound, shows that choice's "on" sprite with a bounce, and saves it under the
 * "game difficulty" key. Start restores the saved choice, or "novice" if none is saved, and then
 * hides the panel. Hiding and showing move the panel on or off screen and toggle its background.
 * Hiding also tells the main menu the options are closed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OptionsMenuTitleAI : MonoBehaviour {
	public GameObject _done;
	
	public GameObject _hard;
	public GameObject _novice;
	public GameObject _easy;
	
	public GameObject _hardOn;
	public GameObject _hardOff;
	public GameObject _easyOn;
	public GameObject _easyOff;
	public GameObject _noviceOff;
	public GameObject _noviceOn;
	
	public GameObject _bg;
	
	public AudioClip _monkeySound;
	public AudioClip _giraffeSound;
	public AudioClip _lionSound;
	
	public AudioClip hammerClick1;
	public AudioClip hammerClick2;
	public bool _isActive;
	public GameObject _mainMenu;
	public Camera _cam;
	
	public virtual void Start ()
	{
		_cam = Camera.mainCamera;
		// Start ends with hide_me, so it also calls the main menu's set_showingOptions(false) and
		// doHammerSound on load.
		if(PlayerPrefs.HasKey("game difficulty"))
		{
			set_difficulty(PlayerPrefs.GetString("game difficulty"));
		}
		else
		{
			set_difficulty("novice");
		}
		
		hide_me();
	}
	
	public virtual void Update ()
	{		
		if(_isActive)
		{
			// The world point under the mouse is tested with a radius 5 sphere, and only the first
			// collider found is checked by name. Overlapping buttons therefore resolve by
			// whichever collider Physics returns first.
			Vector3 mousePos = _cam.ScreenToWorldPoint(Input.mousePosition);
			if(Input.GetMouseButtonDown(0))
			{
				Collider[] hitColliders = Physics.OverlapSphere(mousePos, 5);
				if(hitColliders.Length > 0)
				{
					Collider myCol = hitColliders[0];
					if(myCol.transform.name == "DONE")
					{
						doHammerSound();
						hide_me();
					}
					else if(myCol.transform.name == "hard_hit")
					{
						doHammerSound();
						((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(_lionSound);
						set_difficulty("hard");
					}
					else if(myCol.transform.name == "novice_hit")
					{
						doHammerSound();
						((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(_monkeySound);
						set_difficulty("novice");
					}
					else if(myCol.transform.name == "easy_hit")
					{
						doHammerSound();
						((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(_giraffeSound);
						set_difficulty("easy");
					}
				}
			}
		}
	}
	
	public virtual void doHammerSound()
	{
		if(_cam)
		{
			// The int Random.Range(1, 3) returns 1 or 2, so the two clicks play with about equal
			// odds. FloorToInt leaves the value unchanged.
			int whichClick = Mathf.FloorToInt(Random.Range(1, 3));
			if(whichClick <= 1) ((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(hammerClick1);
			else ((AudioSource) _cam.GetComponent(typeof(AudioSource))).PlayOneShot(hammerClick2);
		}
	}
	
	/// <summary>
	/// Each choice turns its own "on" sprite on and the other two "off" sprites on, then pops it
	/// and scales it back to 1 with iTween. Hard starts at scale 2 over 0.15 seconds, novice at 1.5
	/// over 0.35, and easy at 1.15 over 0.75 with an elastic ease. An unmatched string changes no
	/// sprites but is still saved.
	/// </summary>
	public virtual void set_difficulty(string difficulty)
	{
		switch(difficulty)
		{
		case "easy": 
			_hardOn.active = false;
			_hardOff.active = true;
			_noviceOn.active = false;
			_noviceOff.active = true;
			_easyOff.active = false;
			_easyOn.active = true;
			_easyOn.transform.localScale = new Vector3(1.15f, 1.15f, 1);
			Hashtable easyArgs = new Hashtable();
			easyArgs["x"] = 1;
			easyArgs["y"] = 1;
			easyArgs["z"] = 1;
			easyArgs["isLocal"] = true;
			easyArgs["time"] = 0.75f;
			easyArgs["easetype"] = "easeOutElastic";
			iTween.ScaleTo(_easyOn, easyArgs);
			break;
			
		case "novice": 
			_hardOn.active = false;
			_hardOff.active = true;
			_easyOff.active = true;
			_easyOn.active = false;
			_noviceOn.active = true;
			_noviceOff.active = false;
			_noviceOn.transform.localScale = new Vector3( 1.5f, 1.5f, 1);
			Hashtable noviceArgs = new Hashtable();
			noviceArgs["x"] = 1;
			noviceArgs["y"] = 1;
			noviceArgs["z"] = 1;
			noviceArgs["isLocal"] = true;
			noviceArgs["time"] = 0.35f;
			noviceArgs["easetype"] = "easeOutBounce";
			iTween.ScaleTo(_noviceOn, noviceArgs);
			break;
			
		case "hard": 
			_hardOn.active = true;
			_hardOff.active = false;
			_easyOff.active = true;
			_easyOn.active = false;
			_noviceOn.active = false;
			_noviceOff.active = true;
			_hardOn.transform.localScale = new Vector3( 2f, 2f, 1);
			Hashtable hardArgs = new Hashtable();
			hardArgs["x"] = 1;
			hardArgs["y"] = 1;
			hardArgs["z"] = 1;
			hardArgs["isLocal"] = true;
			hardArgs["time"] = 0.15f;
			hardArgs["easetype"] = "easeOutBounce";
			iTween.ScaleTo(_hardOn, hardArgs);
			break;
		}
		
		PlayerPrefs.SetString("game difficulty", difficulty);
	}
	
	/// <summary>
	/// Hiding parks the panel at x -4000 and clears _isActive, so Update ignores taps until show_me
	/// puts it back at x 0.
	/// </summary>
	public virtual void hide_me()
	{
		Vector3 me_position = transform.position;
		me_position.x = -4000;
		transform.position = me_position;
		_bg.active = false;
		((MainMenuAI) _mainMenu.GetComponent(typeof(MainMenuAI))).set_showingOptions(false);
		((MainMenuAI) _mainMenu.GetComponent(typeof(MainMenuAI))).doHammerSound();
		
		_isActive = false;
	}
	
	public virtual void show_me()
	{
		Vector3 me_position = transform.position;
		me_position.x = 0;
		transform.position = me_position;
		_bg.active = true;
		_isActive = true;
	}
	
	public virtual void Main()
	{
	}
}
