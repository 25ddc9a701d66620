/*
 * Runs a title screen. Start seeds default high scores, fills the score table, sets the camera's
 * volume from a saved setting and starts the title music. It then either waits for taps or, when
 * no titleScreen-tagged object exists, hands control to PlayerAI after two seconds. Update runs
 * every frame: it may play a random chirp, eases this object into place, and on a press dispatches
 * the first collider under the pointer by name to play, options or quit. Every sound goes through
 * the one AudioSource on the main camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MainMenuAI : MonoBehaviour
{
	/// <summary>
	/// Gates all tap handling in Update; it is cleared as soon as play or quit is hit, so a second
	/// tap cannot start another transition.
	/// </summary>
	public bool _isActive = true;

	public bool _isHiding;

	public bool showing_goals;

	public tk2dSprite _startButton;

	public tk2dSprite _bottom;

	public tk2dSprite _top;

	public tk2dSprite _bg;

	public Camera _cam;

	public GameObject _player;

	public GameObject cloudCurtainTop;

	public GameObject cloudCurtainMid;

	public GameObject cloudCurtainBot;

	public GameObject _loadingBird;

	public AudioClip lionSound;

	public AudioClip elephantSound;

	public AudioClip giraffeSound;

	public AudioClip bombSound;

	public AudioClip chirp1;

	public AudioClip chirp2;

	public AudioClip chirp3;

	public AudioClip chirp4;

	/// <summary>
	/// Filled in Start from the four chirp clips and indexed at random by random_chirp.
	/// </summary>
	public Array chirps;

	public AudioClip titleMusic;

	public AudioClip hammerClick1;

	public AudioClip hammerClick2;

	public GameObject _cloud;

	public GameObject _title;

	public tk2dTextMesh memoryText;

	public GameObject _sun;

	public GameObject _optionsTitle;

	public bool _showingOptions;

	public GameObject _birdMenuGroup;

	public GameObject _birdMenu;

	public tk2dTextMesh _intitials1;

	public tk2dTextMesh _score1;

	public tk2dSprite _badge1;

	public tk2dTextMesh _intitials2;

	public tk2dTextMesh _score2;

	public tk2dSprite _badge2;

	public tk2dTextMesh _intitials3;

	public tk2dTextMesh _score3;

	public tk2dSprite _badge3;

	public tk2dTextMesh _intitials4;

	public tk2dTextMesh _score4;

	public tk2dSprite _badge4;

	public tk2dTextMesh _intitials5;

	public tk2dTextMesh _score5;

	public tk2dSprite _badge5;

	public GameObject _highFive;

	public AdMobPlugin _admob;

	public virtual IEnumerator Start()
	{
		// Minus one is Unity's never-sleep value, so the screen stays on while the menu is idle.
		Screen.sleepTimeout = -1;
		chirps = new Array(new object[4] { chirp1, chirp2, chirp3, chirp4 });
		_cam = Camera.mainCamera;
		if (_sun)
		{
			_sun.gameObject.SetActiveRecursively(true);
		}
		// Runs before the first yield, so the seeded table is already filled on the first frame.
		check_top_five();
		if (PlayerPrefs.HasKey("audio volume"))
		{
			string text = PlayerPrefs.GetString("audio volume");
			// Only these four strings are recognised; any other saved value, or no key at all,
			// leaves the volume as set in the scene.
			if (text == "low")
			{
				((AudioSource)_cam.GetComponent(typeof(AudioSource))).volume = 0.1f;
			}
			else if (text == "medium")
			{
				((AudioSource)_cam.GetComponent(typeof(AudioSource))).volume = 0.5f;
			}
			else if (text == "high")
			{
				((AudioSource)_cam.GetComponent(typeof(AudioSource))).volume = 1f;
			}
			else if (text == "off")
			{
				((AudioSource)_cam.GetComponent(typeof(AudioSource))).volume = 0f;
			}
		}
		((AudioSource)_cam.GetComponent(typeof(AudioSource))).clip = titleMusic;
		((AudioSource)_cam.GetComponent(typeof(AudioSource))).Play();
		// Without the tagged object, taps stay disabled and PlayerAI.initialize_game runs after 2
		// s; the title and cloud setup below still follows in both cases.
		if (GameObject.FindGameObjectWithTag("titleScreen"))
		{
			_isActive = true;
		}
		else
		{
			_isActive = false;
			yield return new WaitForSeconds(2f);
			((PlayerAI)_player.GetComponent(typeof(PlayerAI))).initialize_game();
		}
		if (memoryText)
		{
			memoryText.text = "sysmem: " + SystemInfo.systemMemorySize;
			memoryText.Commit();
		}
		make_title_clouds();
		// The title slides to local x -125 over 4 s, starting one second after the clouds spawn.
		yield return new WaitForSeconds(1f);
		if (_title)
		{
			iTween.MoveTo(_title, new Hashtable
			{
				{ "x", -125 },
				{ "time", 4 },
				{ "isLocal", true }
			});
		}
		yield return new WaitForSeconds(2f);
	}

	public virtual void doHammerSound()
	{
		if (_cam)
		{
			// With int arguments Range excludes the maximum, so it returns 1 or 2 and each hammer
			// clip plays half the time.
			int choice = Mathf.FloorToInt(UnityEngine.Random.Range(1, 3));
			if (choice <= 1)
			{
				((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(hammerClick1);
				return;
			}
			((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(hammerClick2);
		}
	}

	/// <summary>
	/// Each of the fifteen keys is written only when it is absent, so saved scores are never
	/// overwritten. The defaults fall from 500000 to 10000, so a fresh table is already in order.
	/// Everything is then read back into the five rows.
	/// </summary>
	public virtual void check_top_five()
	{
		if (PlayerPrefs.HasKey("high score_1"))
		{
		}
		else
		{
			PlayerPrefs.SetInt("high score_1", 500000);
		}
		if (PlayerPrefs.HasKey("high score_2"))
		{
		}
		else
		{
			PlayerPrefs.SetInt("high score_2", 250000);
		}
		if (PlayerPrefs.HasKey("high score_3"))
		{
		}
		else
		{
			PlayerPrefs.SetInt("high score_3", 100000);
		}
		if (PlayerPrefs.HasKey("high score_4"))
		{
		}
		else
		{
			PlayerPrefs.SetInt("high score_4", 40000);
		}
		if (PlayerPrefs.HasKey("high score_5"))
		{
		}
		else
		{
			PlayerPrefs.SetInt("high score_5", 10000);
		}
		if (PlayerPrefs.HasKey("initials score_1"))
		{
		}
		else
		{
			PlayerPrefs.SetString("initials score_1", "ABC");
		}
		if (PlayerPrefs.HasKey("initials score_2"))
		{
		}
		else
		{
			PlayerPrefs.SetString("initials score_2", "DEF");
		}
		if (PlayerPrefs.HasKey("initials score_3"))
		{
		}
		else
		{
			PlayerPrefs.SetString("initials score_3", "GHI");
		}
		if (PlayerPrefs.HasKey("initials score_4"))
		{
		}
		else
		{
			PlayerPrefs.SetString("initials score_4", "JKL");
		}
		if (PlayerPrefs.HasKey("initials score_5"))
		{
		}
		else
		{
			PlayerPrefs.SetString("initials score_5", "MNO");
		}
		if (PlayerPrefs.HasKey("badge_1"))
		{
		}
		else
		{
			PlayerPrefs.SetString("badge_1", "_badge_easy0");
		}
		if (PlayerPrefs.HasKey("badge_2"))
		{
		}
		else
		{
			PlayerPrefs.SetString("badge_2", "_badge_easy0");
		}
		if (PlayerPrefs.HasKey("badge_3"))
		{
		}
		else
		{
			PlayerPrefs.SetString("badge_3", "_badge_easy0");
		}
		if (PlayerPrefs.HasKey("badge_4"))
		{
		}
		else
		{
			PlayerPrefs.SetString("badge_4", "_badge_easy0");
		}
		if (PlayerPrefs.HasKey("badge_5"))
		{
		}
		else
		{
			PlayerPrefs.SetString("badge_5", "_badge_easy0");
		}
		// Each tk2dTextMesh needs Commit after its text changes, or it keeps showing the old text.
		_intitials1.text = PlayerPrefs.GetString("initials score_1");
		_intitials2.text = PlayerPrefs.GetString("initials score_2");
		_intitials3.text = PlayerPrefs.GetString("initials score_3");
		_intitials4.text = PlayerPrefs.GetString("initials score_4");
		_intitials5.text = PlayerPrefs.GetString("initials score_5");
		_intitials1.Commit();
		_intitials2.Commit();
		_intitials3.Commit();
		_intitials4.Commit();
		_intitials5.Commit();
		// Each badge name is looked up in that sprite's own collection.
		_badge1.spriteId = _badge1.GetSpriteIdByName(PlayerPrefs.GetString("badge_1"));
		_badge2.spriteId = _badge2.GetSpriteIdByName(PlayerPrefs.GetString("badge_2"));
		_badge3.spriteId = _badge3.GetSpriteIdByName(PlayerPrefs.GetString("badge_3"));
		_badge4.spriteId = _badge4.GetSpriteIdByName(PlayerPrefs.GetString("badge_4"));
		_badge5.spriteId = _badge5.GetSpriteIdByName(PlayerPrefs.GetString("badge_5"));
		// The format pads to seven digits: 40000 shows as 0040000, and a score longer than seven
		// digits prints in full.
		_score1.text = string.Format("{0:0000000}", PlayerPrefs.GetInt("high score_1"));
		_score1.Commit();
		_score2.text = string.Format("{0:0000000}", PlayerPrefs.GetInt("high score_2"));
		_score2.Commit();
		_score3.text = string.Format("{0:0000000}", PlayerPrefs.GetInt("high score_3"));
		_score3.Commit();
		_score4.text = string.Format("{0:0000000}", PlayerPrefs.GetInt("high score_4"));
		_score4.Commit();
		_score5.text = string.Format("{0:0000000}", PlayerPrefs.GetInt("high score_5"));
		_score5.Commit();
	}

	/// <summary>
	/// Slides the score table in to x 16 and holds it for 8 s. It then resets the birds, slides the
	/// table out to -1200, and after 1 s jumps it to x 1200 so the next slide-in comes from the
	/// right.
	/// </summary>
	public virtual IEnumerator OnTitleBirdsDone()
	{
		iTween.MoveTo(_highFive, new Hashtable
		{
			{ "x", 16 },
			{ "time", 0.5f },
			{ "isLocal", true }
		});
		yield return new WaitForSeconds(8f);
		((BirdMenuAI)_birdMenu.GetComponent(typeof(BirdMenuAI))).reset_birds();
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(_highFive, new Hashtable
		{
			{ "x", -1200 },
			{ "time", 0.5f },
			{ "isLocal", true }
		});
		yield return new WaitForSeconds(1f);
		Vector3 localPosition = _highFive.transform.localPosition;
		localPosition.x = 1200f;
		_highFive.transform.localPosition = localPosition;
	}

	public virtual void Update()
	{
		random_chirp();
		if (_isActive)
		{
			if (!_showingOptions)
			{
				// The pointer is converted to world space through the main camera, for the overlap
				// test below.
				Vector3 pointer = _cam.ScreenToWorldPoint(Input.mousePosition);
				// A factor of deltaTime*20 eases x toward 240: at 60 fps it is about 0.33, so each
				// frame closes roughly a third of the remaining gap.
				Vector3 position = transform.position;
				position.x = Mathf.Lerp(transform.position.x, 240f, Time.deltaTime * 20f);
				transform.position = position;
				if (Input.GetMouseButtonDown(0))
				{
					// A sphere of radius 5 around the pointer; only the first collider returned is
					// dispatched, by its transform name.
					Collider[] hits = Physics.OverlapSphere(pointer, 5f);
					if (hits.Length != 0)
					{
						Collider hit = hits[0];
						if (hit.transform.name == "play")
						{
							// Play hides the ad and starts the 2 s level load. It also disables
							// input, stops the music so the hammer and animal one-shots are heard
							// alone, and closes the curtains.
							_admob.Hide();
							StartCoroutine(initialize_game());
							_isActive = false;
							((AudioSource)_cam.GetComponent(typeof(AudioSource))).Stop();
							doHammerSound();
							StartCoroutine(cloudCurtains());
							do_animalSound();
						}
						else if (hit.transform.name == "options")
						{
							if (_optionsTitle)
							{
								((OptionsMenuTitleAI)_optionsTitle.GetComponent(typeof(OptionsMenuTitleAI))).show_me();
								// Hides the bird menu group and sets _showingOptions, which makes
								// the else branch below pin this object at x 800.
								set_showingOptions(true);
								doHammerSound();
							}
						}
						else if (hit.transform.name == "quit")
						{
							doHammerSound();
							do_explosionSound();
							_isActive = false;
							StartCoroutine(exit_app());
						}
					}
				}
			}
			else
			{
				// While options are shown this object is held at x 800; once _showingOptions is
				// cleared, the branch above eases it back toward 240.
				Vector3 position = transform.position;
				position.x = 800;
				transform.position = position;
			}
		}
		if (_sun && _sun.gameObject.active)
		{
			// The sun rises slowly toward y 871.63, since its lerp factor is just deltaTime.
			Vector3 sunPosition = _sun.transform.position;
			sunPosition.y = Mathf.Lerp(_sun.transform.position.y, 871.63f, Time.deltaTime * 1f);
			_sun.transform.position = sunPosition;
		}
	}

	public virtual IEnumerator exit_app()
	{
		// The half-second delay lets the hammer and bomb one-shots start before the app quits.
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}

	/// <summary>
	/// True hides the bird menu group and marks options as shown; false clears the flag and shows
	/// the group again.
	/// </summary>
	public virtual void set_showingOptions(bool showing)
	{
		if (showing)
		{
			_birdMenuGroup.SetActiveRecursively(false);
			_showingOptions = true;
		}
		else
		{
			_showingOptions = false;
			_birdMenuGroup.SetActiveRecursively(true);
		}
	}

	public virtual void random_chirp()
	{
		int roll = UnityEngine.Random.Range(0, 2000);
		// Range(0, 2000) returns 0 to 1999, so only 1996 to 1999 pass: 4 in 2000 per frame,
		// roughly one chirp every 8 s at 60 fps. The clip index Range(0, length) yields 0 to 3.
		if (roll > 1995)
		{
			((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot((AudioClip)chirps[(int)Mathf.Floor(UnityEngine.Random.Range(0, chirps.length))]);
		}
	}

	/// <summary>
	/// The three curtain clouds close on x 20, -60 and 20 over staggered times of 1, 1.02 and 1.07
	/// s. The loading bird appears after 0.2 s, and the sun is hidden once the slowest cloud
	/// arrives, at about 1.27 s.
	/// </summary>
	public virtual IEnumerator cloudCurtains()
	{
		iTween.MoveTo(cloudCurtainTop, new Hashtable
		{
			{ "x", 20 },
			{ "time", 1 },
			{ "isLocal", true }
		});
		iTween.MoveTo(cloudCurtainMid, new Hashtable
		{
			{ "x", -60 },
			{ "time", 1.02f },
			{ "isLocal", true }
		});
		iTween.MoveTo(cloudCurtainBot, new Hashtable
		{
			{ "x", 20 },
			{ "time", 1.07f },
			{ "isLocal", true }
		});
		yield return new WaitForSeconds(0.2f);
		((LoadingBirdAI)_loadingBird.GetComponent(typeof(LoadingBirdAI))).show_me();
		yield return new WaitForSeconds(1.07f);
		if (_sun)
		{
			_sun.gameObject.SetActiveRecursively(false);
		}
	}

	public virtual IEnumerator initialize_game()
	{
		// Two seconds gives the curtains time to close before LoadLevel replaces the scene with
		// build index 1.
		yield return new WaitForSeconds(2f);
		Application.LoadLevel(1);
	}

	public virtual IEnumerator show_me()
	{
		// Makes the background opaque first and waits 0.05 s before showing the start button and
		// taking taps again.
		_isHiding = false;
		_bg.gameObject.active = true;
		_bg.color = new Color(1f, 1f, 1f, 1f);
		yield return new WaitForSeconds(0.05f);
		_startButton.gameObject.active = true;
		_isActive = true;
	}

	public virtual IEnumerator show_next_level()
	{
		showing_goals = true;
		yield return new WaitForSeconds(2f);
		Array goals = (Array)((PlayerAI)_player.GetComponent(typeof(PlayerAI))).get_goals_information();
	}

	public virtual void do_animalSound()
	{
		// Range(1, 4) with ints gives 1 to 3, one case per animal clip.
		int animal = UnityEngine.Random.Range(1, 4);
		switch (animal)
		{
		case 1:
			((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(lionSound);
			break;
		case 2:
			((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(elephantSound);
			break;
		case 3:
			((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(giraffeSound);
			break;
		}
	}

	public virtual void do_explosionSound()
	{
		((AudioSource)_cam.GetComponent(typeof(AudioSource))).PlayOneShot(bombSound);
	}

	public virtual void make_title_clouds()
	{
		if (_cloud)
		{
			// Eight clones are spawned far off at (-1000, -1000, 1000), and reset is called on
			// each clone's FinalScoreCloudAI right after Instantiate.
			for (int i = 0; i < 8; i++)
			{
				((FinalScoreCloudAI)((GameObject)Instantiate(_cloud, new Vector3(-1000f, -1000f, 1000f), Quaternion.identity)).GetComponent(typeof(FinalScoreCloudAI))).reset();
			}
		}
	}
}
