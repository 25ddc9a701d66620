/*
 * Runs the game-over overlay. show_me activates the object, sets colour targets and starts the
 * sprite at ten times scale, and Update then eases the sprite and red background toward those
 * targets each frame unless the game is paused. After five seconds show_me starts hide_me, which
 * sets fade-out targets, waits two seconds, opens the game summary and deactivates this object.
 * OnGameStart clears the show and hide flags and hides the overlay, and Start must find the
 * PlayerAI for the sound calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;

[Serializable]
public class GAMEOVER_AI : MonoBehaviour

{
	public Color targetColor;

	public Color targetColorBG;

	public tk2dSprite _sprite;

	public tk2dSprite _redBGSprite;

	public GameObject _menu;

	public bool _dead;

	public bool _isShowing;

	public bool _isHiding;

	public bool _gameIsPaused;

	public PlayerAI _playerAIScript;

	public bool _showingScore;

	public bool _showingLevel;

	public float counter;

	public bool restarting;

	public bool can_continue;

	public GameObject _cloud;

	public GameObject _gameSummary;

	public virtual void OnPauseGame()
	{
		_gameIsPaused = true;
	}

	public virtual void OnResumeGame()
	{
		_gameIsPaused = false;
	}

	public virtual void OnGameStart()
	{
		counter = 0;
		_isShowing = false;
		_isHiding = false;
		_showingScore = false;
		_showingLevel = false;
		gameObject.SetActiveRecursively(false);
	}

	public virtual void Start()
	{
		// This needs an object tagged "player_holder" that carries a PlayerAI; go_to_title_screen
		// and make_clouds call into this reference.
		_playerAIScript = ((PlayerAI)GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI)));
	}

	public virtual void Update()
	{
		if (!(_gameIsPaused))
		{
			if (_isShowing)
			{
				// Lerp with factor deltaTime*2 eases toward the target without reaching it. At 60
				// fps the factor is about 0.033, so each frame closes roughly 3% of the remaining
				// gap.
				_sprite.color = Color.Lerp(_sprite.color, targetColor, (Time.deltaTime * 2));
				_redBGSprite.color = Color.Lerp(_redBGSprite.color, targetColorBG, (Time.deltaTime * 2));
				_sprite.scale = Vector3.Lerp(_sprite.scale, new Vector3(1, 1, 1), (Time.deltaTime * 3));
			}
			else
			{
				if (_isHiding)
				{
					// When hiding, the sprite fades faster (factor 5) than the background (factor
					// 2).
					_sprite.color = Color.Lerp(_sprite.color, targetColor, (Time.deltaTime * 5));
					_redBGSprite.color = Color.Lerp(_redBGSprite.color, targetColorBG, (Time.deltaTime * 2));
				}
			}
		}
		else
		{
			// While paused, the background is set to this translucent blue every frame, and easing
			// resumes from that colour after OnResumeGame.
			_redBGSprite.color = new Color(0, 0, 0.6F, 0.95F);
		}
	}

	public virtual IEnumerator go_to_title_screen()
	{
		_playerAIScript.play_lion_roar();
		yield return new WaitForSeconds(1.5F);
		Application.LoadLevel("titleScreen");
	}

	public virtual void show_mainMenu()
	{
		((MainMenuAI)_menu.GetComponent(typeof(MainMenuAI))).StartCoroutine_Auto(((MainMenuAI)_menu.GetComponent(typeof(MainMenuAI))).show_me());
	}

	public virtual IEnumerator show_me()
	{
		_dead = true;
		gameObject.SetActiveRecursively(true);
		targetColor = new Color(1, 1, 1, 1);
		targetColorBG = new Color(0, 0, 0, 1);
		_isShowing = true;
		// The sprite starts at 10x scale, and the showing branch of Update shrinks it toward 1.
		_sprite.scale = new Vector3(10, 10, 1);
		// Unity stops a coroutine when its GameObject is deactivated, so a deactivation during
		// this wait (as OnGameStart does) means hide_me never starts.
		yield return new WaitForSeconds(5);
		StartCoroutine_Auto(hide_me());
	}

	public virtual IEnumerator hide_me()
	{
		_isShowing = false;
		_isHiding = true;
		targetColor = new Color(1, 1, 1, 0);
		targetColorBG = new Color(0.38F, 0.89F, 1, 1);
		yield return new WaitForSeconds(2);
		// The summary is shown before this object deactivates itself, because the deactivation
		// ends this coroutine.
		_gameSummary.active = true;
		((GameSummaryAI)_gameSummary.GetComponent(typeof(GameSummaryAI))).show_uncleared();
		gameObject.SetActiveRecursively(false);
	}

	public virtual void make_clouds()
	{
		// Eight clouds are spawned off-screen and parented to the background sprite so they move
		// with it.
		for (int i = 0; i < 8; i += 1)
		{
			GameObject cloud = (GameObject)UnityEngine.Object.Instantiate(_cloud, new Vector3(-1000, -1000, 1000), Quaternion.identity);
			cloud.transform.parent = _redBGSprite.transform;
			((FinalScoreCloudAI)cloud.GetComponent(typeof(FinalScoreCloudAI))).reset();
		}
		_playerAIScript.play_finalScore_music();
	}
}
