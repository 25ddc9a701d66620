/*
 * Runs the end-of-game summary screen as a chain of coroutines, each starting the next when it
 * finishes. A cleared game goes through show_me, show_clearTime, show_rewards, show_final_score,
 * the four tally_ steps, evaluate_ranking and then check_top_five. An uncleared game enters at
 * show_uncleared, which shows the level and score at once and then joins the same tally chain
 * through show_rewards_no_clear. The tallies add reward points to the shared PlayerAI score, so
 * every later ranking and high-score comparison uses the boosted total. check_top_five either
 * opens initials entry, which done_entering_high_score later closes before calling show_top_five,
 * or calls show_top_five directly. Update animates the background throughout and, once the table
 * is up, blinks the new row and handles the back-to-title click.
 */
using UnityEngine;
using System.Collections;

public class GameSummaryAI : MonoBehaviour {
	/// <summary>
	/// Looked up in Start through the "player_holder" tag. It supplies the score, the medal totals,
	/// the play time and audio playback, and the tally coroutines write the score back into it.
	/// </summary>
	public PlayerAI _playerAISCRIPT;
	
	// background bits
	public bool _showing = false;
	/// <summary>
	/// Color that Update lerps the background toward. switch_bg_color replaces it with a random
	/// opaque color.
	/// </summary>
	public Color _targetBGCOLOR;
	/// <summary>
	/// Time.time after which Update picks the next background color. The interval is 1 s in normal
	/// mode and 0.05 s in top-five mode.
	/// </summary>
	public float _colorBGDELAY = 0.0f;
	public tk2dSprite _bg;
	public tk2dSprite _youDidIt;
	public tk2dSprite _gameSummaryHeader;
	
	// play time
	public GameObject _clearTime;
	public GameObject _clockColon;
	public tk2dTextMesh _minutes;
	public tk2dTextMesh _seconds;
	
	// rewards
	public GameObject _rewards;
	public tk2dSprite _bronzeCoin;
	public GameObject _bronzeAmountGO;
	public tk2dTextMesh _bronzeAmount;
	public tk2dSprite _silverCoin;
	public GameObject _silverAmountGO;
	public tk2dTextMesh _silverAmount;
	public tk2dSprite _goldCoin;
	public GameObject _goldAmountGO;
	public tk2dTextMesh _goldAmount;
	public tk2dSprite _platinumCoin;
	public GameObject _platinumAmountGO;
	public tk2dTextMesh _platinumAmount;
	public GameObject _rewardMultiplier;
	public tk2dTextMesh _multiplyAmount;
	public tk2dTextMesh _multiplyValue;
	
	// final score
	public GameObject _finalScore;
	public tk2dTextMesh _finalScoreText;
	public GameObject _yourRank;
	public tk2dSprite _badge;
	
	// final placement
	public float clear_showY = 668.0f;
	public float rewards_showY = 491.0f;
	public float score_showY = 318.0f;
	
	public bool _showingClearTime = false;
	/// <summary>
	/// Set by check_top_five when the score places. With _showing false, this switches Update to
	/// fast color changes and a faster fade.
	/// </summary>
	public bool made_top_five = false;
	public GameObject _starController;
	
	public AudioClip _drumRoll;
	public AudioClip _top5Music;
	
	// top 5!?
	
	public GameObject _highestLevel;
	
	public GameObject _highScoreEntry;
	/// <summary>
	/// Filled from HighScoreEntryAI in done_entering_high_score, after initials entry ends.
	/// </summary>
	public string _initials;
	
	public GameObject _done;
	
	public GameObject _finalLevel;
	/// <summary>
	/// Shown only on the uncleared path, as current_goalIndex + 1. For example, goal index 2
	/// displays level 3.
	/// </summary>
	public int _level;
	public tk2dTextMesh _levelText;
	
	public GameObject _highFive;
	public GameObject _high1;
	public GameObject _high2;
	public GameObject _high3;
	public GameObject _high4;
	public GameObject _high5;
	public tk2dSprite _badge1;
	public tk2dSprite _badge2;
	public tk2dSprite _badge3;
	public tk2dSprite _badge4;
	public tk2dSprite _badge5;
	/// <summary>
	/// Row of the high-score table that Update blinks. evaluate_top_five and check_top_five set it
	/// to _high1.._high5 by place, and leave it unchanged when the score does not place.
	/// </summary>
	public GameObject _blinkHigh;
	public tk2dTextMesh _score1;
	public tk2dTextMesh _score2;
	public tk2dTextMesh _score3;
	public tk2dTextMesh _score4;
	public tk2dTextMesh _score5;
	public tk2dTextMesh _intitials1;
	public tk2dTextMesh _intitials2;
	public tk2dTextMesh _intitials3;
	public tk2dTextMesh _intitials4;
	public tk2dTextMesh _intitials5;
	public bool _showingHighs = false;
	/// <summary>
	/// Time.time after which Update next toggles _blinkHigh.
	/// </summary>
	public float highBlinkDelay = 0.0f;
	/// <summary>
	/// Place in the top five from evaluate_top_five: 1 to 5, or 0 when the score beats no stored
	/// score. evaluate_ranking reads it to choose the place badge.
	/// </summary>
	public int _place;
	/// <summary>
	/// Sprite name chosen by evaluate_ranking. It is shown in _badge and passed on to
	/// HighScoreEntryAI.
	/// </summary>
	public string _badgeID;
	
	public GameObject _backToTitleButton;
	
	public Camera _cam;
	
	public AudioClip chingSound;
	public AudioClip timeChime;
	
	public AudioClip hammerClick1;
	public AudioClip hammerClick2;
	
	/// <summary>
	/// Caches the camera and the player script, then parks each panel at its start position so the
	/// later iTween MoveTo calls slide it into view. Finally it zeroes the root's z and deactivates
	/// the whole object tree.
	/// </summary>
	public void Start () {
		_cam = Camera.mainCamera;
		
		_playerAISCRIPT = (PlayerAI)GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
		
		reset_clear_time();
		reset_rewards();
		reset_final_score();
		reset_final_level();
		
		Vector3 pos = gameObject.transform.position;
		pos.z = 0;
		gameObject.transform.position = pos;
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Each frame, Color.Lerp closes a fraction of the gap to the target color. At 60 fps,
	/// deltaTime * 2 is about 3.3% of the gap per frame, and deltaTime * 8 in top-five mode is
	/// about 13%.
	/// </summary>
	public void Update () {
		if (_showing) {
			_bg.color = Color.Lerp (_bg.color, _targetBGCOLOR, Time.deltaTime * 2);
			
			if (Time.time > _colorBGDELAY)
			{
				switch_bg_color();
				_colorBGDELAY = Time.time + 1.0f;
			}
		}
		else {
			if (made_top_five) {
				_bg.color = Color.Lerp (_bg.color, _targetBGCOLOR, Time.deltaTime * 8);
			
				if (Time.time > _colorBGDELAY)
				{
					switch_bg_color();
					_colorBGDELAY = Time.time + 0.05f;
				}
			}
		}
		
		if (_showingHighs) {
            // The row toggles every 0.17 s, so one on/off blink takes about 0.34 s. The _blinkHigh
            // check uses Unity's object truth test, which skips a null or destroyed reference.
            if (Time.time > highBlinkDelay && _blinkHigh)
            {
				_blinkHigh.SetActiveRecursively(!_blinkHigh.active);
                highBlinkDelay = Time.time + 0.17f;
            }
			
			// The mouse position is converted to a world point and probed with a sphere of radius
			// 5. Only the first collider returned is compared by name, so a click does nothing
			// when another collider comes first in the array.
			if (Input.GetMouseButtonDown(0)) {
		        Vector3 mousePos = _cam.ScreenToWorldPoint(Input.mousePosition);
				
		        Collider[] hits = Physics.OverlapSphere(mousePos, 5);
		        if (hits.Length > 0) {
		            Collider hit = hits[0];
					
					if (hit.transform.name == "_backToTitleButton") {
						// Shrinking the button to 0.6 is press feedback; go_to_title restores
						// scale 1 after 0.08 s. Each qualifying click while the table is shown
						// starts another go_to_title.
						hit.transform.localScale = new Vector3(0.6f, 0.6f, 1);
						StartCoroutine(go_to_title());
					}
		        }
			}
		}
	}
	
	/// <summary>
	/// Cleared-game entry point. It shows "you did it" for 5 s, swaps in the header, waits 0.5 s
	/// and starts show_clearTime. The first background color change is delayed by one second.
	/// </summary>
	public IEnumerator show_me() {
		_bg.gameObject.active = true;
		_colorBGDELAY = Time.time + 1.0f;
		
		_showing = true;
		
		_youDidIt.gameObject.active = true;
		yield return new WaitForSeconds (5.0f);
		
		_youDidIt.gameObject.active = false;
		_gameSummaryHeader.gameObject.active = true;
		
		yield return new WaitForSeconds (0.5f);
		
		StartCoroutine(show_clearTime());
	}
	/// <summary>
	/// Uncleared-game entry point, which runs without yielding. It starts the final-score music,
	/// slides in the reached level and the pre-tally score together, then starts
	/// show_rewards_no_clear.
	/// </summary>
	public void show_uncleared() {
		
		_playerAISCRIPT.play_finalScore_music();
		
		_bg.gameObject.active = true;
		
		_level = _playerAISCRIPT.current_goalIndex + 1;
		_finalLevel.SetActiveRecursively(true);
		_levelText.text = _level.ToString();
		_levelText.Commit();
		iTween.MoveTo(_finalLevel, iTween.Hash("y", 700, "time", 0.5f, "isLocal", true));
		
		
		// The score is shown before any reward is added. Format "{0:0000000}" pads to seven
		// digits, so 4250 shows as "0004250", and longer scores print in full.
		_finalScore.gameObject.SetActiveRecursively(true);
        _finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
        _finalScoreText.Commit();
		iTween.MoveTo(_finalScore, iTween.Hash("y", score_showY, "isLocal", true, "time", 0.5f));
		
		StartCoroutine(show_rewards_no_clear());
		
		// FindObjectsOfType returns the active loaded objects. DontRequireReceiver lets
		// SendMessage skip objects that have no OnGameWon method instead of logging an error.
		GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
		
		foreach (GameObject go in objects) {
			go.SendMessage("OnGameWon", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void switch_bg_color() {
		// Random.value gives each channel a value in [0, 1]. Alpha stays 1, so the background
		// never fades out.
		_targetBGCOLOR = new Color(Random.value, Random.value, Random.value, 1);
	}
	
	/// <summary>
	/// Splits the total play time into whole minutes and the leftover whole seconds, both
	/// truncated. For example, 125.7 s gives minutes 2 and seconds 5, displayed as "02" and "05".
	/// Minutes above 99 print with three or more digits.
	/// </summary>
	public IEnumerator show_clearTime() {
		float totalTime = _playerAISCRIPT._totalPlayTime;
		int minutes = (int)(totalTime / 60);
		int seconds = (int)(totalTime % 60);
		
		// Zero-pads single digits to two characters. The same rule is applied to minutes below.
		if (seconds <= 9)
			_seconds.text = "0" + seconds;
		else
			_seconds.text = seconds.ToString();
		_seconds.Commit();
		if (minutes <= 9)
			_minutes.text = "0" + minutes;
		else
			_minutes.text = minutes.ToString();
		_minutes.Commit();
		
		_clearTime.gameObject.active = true;
		_minutes.gameObject.active = true;
		_seconds.gameObject.active = true;
		// The panel rises to clear_showY over 0.5 s. After it lands, the digits slide from x -400
		// and 400 inward to -20 and 20.
		iTween.MoveTo(_clearTime, iTween.Hash("y", clear_showY, "isLocal", true, "time", 0.5f));
		
		yield return new WaitForSeconds (0.5f);
		iTween.MoveTo(_minutes.gameObject, iTween.Hash("x", -20, "isLocal", true, "time", 0.3f));
		iTween.MoveTo(_seconds.gameObject, iTween.Hash("x", 20, "isLocal", true, "time", 0.3f));
		yield return new WaitForSeconds (0.3f);
		
		// The colon appears, then both numbers flash white and black three times at 0.1 s steps,
		// ending black.
		_clockColon.gameObject.SetActiveRecursively(true);
		_minutes.color = new Color(1, 1, 1, 1);
		_seconds.color = new Color(1, 1, 1, 1);
		_minutes.Commit();
		_seconds.Commit();
		
		yield return new WaitForSeconds (0.1f);
		
		_minutes.color = new Color(0, 0, 0, 1);
		_seconds.color = new Color(0, 0, 0, 1);
		_minutes.Commit();
		_seconds.Commit();
		yield return new WaitForSeconds (0.1f);
		
		_minutes.color = new Color(1, 1, 1, 1);
		_seconds.color = new Color(1, 1, 1, 1);
		_minutes.Commit();
		_seconds.Commit();
		
		yield return new WaitForSeconds (0.1f);
		
		_minutes.color = new Color(0, 0, 0, 1);
		_seconds.color = new Color(0, 0, 0, 1);
		_minutes.Commit();
		_seconds.Commit();
		yield return new WaitForSeconds (0.1f);
		
		_minutes.color = new Color(1, 1, 1, 1);
		_seconds.color = new Color(1, 1, 1, 1);
		_minutes.Commit();
		_seconds.Commit();
		
		yield return new WaitForSeconds (0.1f);
		
		_minutes.color = new Color(0, 0, 0, 1);
		_seconds.color = new Color(0, 0, 0, 1);
		_minutes.Commit();
		_seconds.Commit();
		
		yield return new WaitForSeconds (0.5f);
		
		// The whole clear-time sequence takes about 2.2 s before the rewards start.
		StartCoroutine(show_rewards());
	}
	
	/// <summary>
	/// Same reveal as show_rewards, but it waits 3 s instead of 2 and goes straight to
	/// tally_bronze. On this path show_uncleared has already shown the final score. Each coin turns
	/// white and its amount label rises to y 128, which takes 0.35 s per coin.
	/// </summary>
	public IEnumerator show_rewards_no_clear() {
		_rewards.SetActiveRecursively(true);
		iTween.MoveTo(_rewards, iTween.Hash("y", rewards_showY, "isLocal", true, "time", 0.5f));
		_bronzeAmount.text = _playerAISCRIPT._totalBronze.ToString();
        _bronzeAmount.Commit();
        _silverAmount.text = _playerAISCRIPT._totalSilver.ToString();
        _silverAmount.Commit();
        _goldAmount.text = _playerAISCRIPT._totalGold.ToString();
        _goldAmount.Commit();
        _platinumAmount.text = _playerAISCRIPT._totalPlatinum.ToString();
        _platinumAmount.Commit();
		
		yield return new WaitForSeconds(3.0f);
		
		_bronzeCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_bronzeAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_silverCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_silverAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_goldCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_goldAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_platinumCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_platinumAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(tally_bronze());
	}
	
	/// <summary>
	/// Sets each coin count label from the player totals, slides the panel up, reveals the coins
	/// one by one, then hands off to show_final_score.
	/// </summary>
	public IEnumerator show_rewards() {
		_rewards.SetActiveRecursively(true);
		iTween.MoveTo(_rewards, iTween.Hash("y", rewards_showY, "isLocal", true, "time", 0.5f));
		_bronzeAmount.text = _playerAISCRIPT._totalBronze.ToString();
        _bronzeAmount.Commit();
        _silverAmount.text = _playerAISCRIPT._totalSilver.ToString();
        _silverAmount.Commit();
        _goldAmount.text = _playerAISCRIPT._totalGold.ToString();
        _goldAmount.Commit();
        _platinumAmount.text = _playerAISCRIPT._totalPlatinum.ToString();
        _platinumAmount.Commit();
		
		yield return new WaitForSeconds(2.0f);
		
		_bronzeCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_bronzeAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_silverCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_silverAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_goldCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_goldAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.2f);
		_platinumCoin.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.15f);
		iTween.MoveTo(_platinumAmountGO, iTween.Hash("y", 128, "isLocal", true, "time", 0.25f));
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(show_final_score());
	}
	
	/// <summary>
	/// Displays the pre-tally score, then waits 1 s before the first tally so the panel can finish
	/// its 0.5 s slide.
	/// </summary>
	public IEnumerator show_final_score() {
		_finalScore.gameObject.SetActiveRecursively(true);
        _finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
        _finalScoreText.Commit();
		iTween.MoveTo(_finalScore, iTween.Hash("y", score_showY, "isLocal", true, "time", 0.5f));
		
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(tally_bronze());
	}
	
	/// <summary>
	/// When bronze is at least 1, this shows "count x 1000" and flashes the coin and amount three
	/// times. It then swaps the amount for the multiplier, flashes that three times and adds count
	/// * 1000 to the score. For example, 7 bronze adds 7000. A count of 0 or below only hides the
	/// amount. Both branches start tally_silver, so the chain continues in either case.
	/// </summary>
	public IEnumerator tally_bronze() {
		if (_playerAISCRIPT._totalBronze >= 1) {
			
			_multiplyAmount.text = _playerAISCRIPT._totalBronze.ToString();
			_multiplyValue.text = "1000";
	        _multiplyAmount.Commit();
	        _multiplyValue.Commit();
			
			_bronzeCoin.gameObject.active = false;
			_bronzeAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_bronzeCoin.gameObject.active = true;
			_bronzeAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_bronzeCoin.gameObject.active = false;
			_bronzeAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_bronzeCoin.gameObject.active = true;
			_bronzeAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_bronzeCoin.gameObject.active = false;
			_bronzeAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_bronzeCoin.gameObject.active = true;
			_bronzeAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			
			_bronzeAmountGO.SetActiveRecursively(false);
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			
			_playerAISCRIPT.play_sound(chingSound);
			// This changes PlayerAI's score itself, not a display copy. evaluate_ranking, the
			// high-score checks and HighScoreEntryAI all see the total including rewards.
			_playerAISCRIPT.score += _playerAISCRIPT._totalBronze * 1000;
			_finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
			// The new score flashes white for 0.5 s, then returns to black with the multiplier
			// hidden.
			_finalScoreText.color = new Color(1, 1, 1, 1);
        	_finalScoreText.Commit();
			
			yield return new WaitForSeconds(0.5f);
			_rewardMultiplier.SetActiveRecursively(false);
			_finalScoreText.color = new Color(0, 0, 0, 1);
			_finalScoreText.Commit();
			
			StartCoroutine(tally_silver());
			
		}
		else {
			_bronzeAmountGO.SetActiveRecursively(false);
			StartCoroutine(tally_silver());
		}
	}
	
	/// <summary>
	/// Same sequence as tally_bronze at 2000 per silver; for example, 3 silver add 6000. It
	/// continues to tally_gold.
	/// </summary>
	public IEnumerator tally_silver() {
		if (_playerAISCRIPT._totalSilver >= 1) {
			
			_multiplyAmount.text = _playerAISCRIPT._totalSilver.ToString();
			_multiplyValue.text = "2000";
	        _multiplyAmount.Commit();
	        _multiplyValue.Commit();
			
			_silverCoin.gameObject.active = false;
			_silverAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_silverCoin.gameObject.active = true;
			_silverAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_silverCoin.gameObject.active = false;
			_silverAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_silverCoin.gameObject.active = true;
			_silverAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_silverCoin.gameObject.active = false;
			_silverAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_silverCoin.gameObject.active = true;
			_silverAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			
			_silverAmountGO.SetActiveRecursively(false);
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			
			_playerAISCRIPT.play_sound(chingSound);
			_playerAISCRIPT.score += _playerAISCRIPT._totalSilver * 2000;
			_finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
			_finalScoreText.color = new Color(1, 1, 1, 1);
        	_finalScoreText.Commit();
			
			yield return new WaitForSeconds(0.5f);
			_rewardMultiplier.SetActiveRecursively(false);
			_finalScoreText.color = new Color(0, 0, 0, 1);
			_finalScoreText.Commit();
			
			StartCoroutine(tally_gold());
			
		}
		else {
			_silverAmountGO.SetActiveRecursively(false);
			StartCoroutine(tally_gold());
		}
	}
	
	/// <summary>
	/// Same sequence at 3000 per gold; for example, 4 gold add 12000. It continues to
	/// tally_platinum.
	/// </summary>
	public IEnumerator tally_gold() {
		if (_playerAISCRIPT._totalGold >= 1) {
			
			_multiplyAmount.text = _playerAISCRIPT._totalGold.ToString();
			_multiplyValue.text = "3000";
	        _multiplyAmount.Commit();
	        _multiplyValue.Commit();
			
			_goldCoin.gameObject.active = false;
			_goldAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_goldCoin.gameObject.active = true;
			_goldAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_goldCoin.gameObject.active = false;
			_goldAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_goldCoin.gameObject.active = true;
			_goldAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_goldCoin.gameObject.active = false;
			_goldAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_goldCoin.gameObject.active = true;
			_goldAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			
			_goldAmountGO.SetActiveRecursively(false);
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			
			_playerAISCRIPT.play_sound(chingSound);
			_playerAISCRIPT.score += _playerAISCRIPT._totalGold * 3000;
			_finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
			_finalScoreText.color = new Color(1, 1, 1, 1);
        	_finalScoreText.Commit();
			
			yield return new WaitForSeconds(0.5f);
			_rewardMultiplier.SetActiveRecursively(false);
			_finalScoreText.color = new Color(0, 0, 0, 1);
			_finalScoreText.Commit();
			
			StartCoroutine(tally_platinum());
			
		}
		else {
			_goldAmountGO.SetActiveRecursively(false);
			StartCoroutine(tally_platinum());
		}
	}
	
	/// <summary>
	/// Same sequence at 5000 per platinum; for example, 2 platinum add 10000. It ends the chain by
	/// starting evaluate_ranking.
	/// </summary>
	public IEnumerator tally_platinum() {
		if (_playerAISCRIPT._totalPlatinum >= 1) {
			
			_multiplyAmount.text = _playerAISCRIPT._totalPlatinum.ToString();
			_multiplyValue.text = "5000";
	        _multiplyAmount.Commit();
	        _multiplyValue.Commit();
			
			_platinumCoin.gameObject.active = false;
			_platinumAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_platinumCoin.gameObject.active = true;
			_platinumAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_platinumCoin.gameObject.active = false;
			_platinumAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_platinumCoin.gameObject.active = true;
			_platinumAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			_platinumCoin.gameObject.active = false;
			_platinumAmountGO.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.05f);
			
			_platinumCoin.gameObject.active = true;
			_platinumAmountGO.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.05f);
			
			
			_platinumAmountGO.SetActiveRecursively(false);
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.1f);
			
			_rewardMultiplier.SetActiveRecursively(true);
			_playerAISCRIPT.play_sound(timeChime);
			yield return new WaitForSeconds(0.1f);
			
			
			_playerAISCRIPT.play_sound(chingSound);
			_playerAISCRIPT.score += _playerAISCRIPT._totalPlatinum * 5000;
			_finalScoreText.text = string.Format("{0:0000000}", _playerAISCRIPT.score);
			_finalScoreText.color = new Color(1, 1, 1, 1);
        	_finalScoreText.Commit();
			
			yield return new WaitForSeconds(0.5f);
			_rewardMultiplier.SetActiveRecursively(false);
			_finalScoreText.color = new Color(0, 0, 0, 1);
			_finalScoreText.Commit();
			
			StartCoroutine(evaluate_ranking());
			
		}
		else {
			_platinumAmountGO.SetActiveRecursively(false);
			StartCoroutine(evaluate_ranking());
		}
	}
	
	/// <summary>
	/// Picks one badge by priority. First comes five or more of every medal (suffix 10), then ten
	/// or more in at least two medals (9), then ten or more platinum, gold, silver or bronze (8
	/// down to 5). Next is a top-five place (suffixes 4 down to 0 for places 1 to 5), and otherwise
	/// a score band. For example, bronze 12, silver 10, gold 4 and platinum 0 give a count of 2, so
	/// the suffix is 9.
	/// </summary>
	public IEnumerator evaluate_ranking() {
		bool in_top_five = false;
		bool ten_or_more_bronze = false;
		bool ten_or_more_silver = false;
		bool ten_or_more_gold = false;
		bool ten_or_more_platinum = false;
		bool ten_or_more_two_medals = false;
		bool five_of_each_medal = false;
		
		// top 5?
		in_top_five = evaluate_top_five();
		
		// medals
		ten_or_more_bronze = _playerAISCRIPT._totalBronze >= 10;
		ten_or_more_silver = _playerAISCRIPT._totalSilver >= 10;
		ten_or_more_gold = _playerAISCRIPT._totalGold >= 10;
		ten_or_more_platinum = _playerAISCRIPT._totalPlatinum >= 10;
		
		// Counts how many medal kinds reach ten. Two or more outranks any single ten-or-more
		// badge.
		var ten_or_more_count = 0;
		if (ten_or_more_bronze) ten_or_more_count += 1;
		if (ten_or_more_silver) ten_or_more_count += 1;
		if (ten_or_more_gold) ten_or_more_count += 1;
		if (ten_or_more_platinum) ten_or_more_count += 1;
		ten_or_more_two_medals = ten_or_more_count >= 2;
		
		five_of_each_medal = _playerAISCRIPT._totalBronze >= 5 &&
							_playerAISCRIPT._totalSilver >= 5 &&
							_playerAISCRIPT._totalGold >= 5 &&
							_playerAISCRIPT._totalPlatinum >= 5;
		
		_badgeID = string.Empty;
		
		// set badge
		if (five_of_each_medal)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"10";
		else if (ten_or_more_two_medals)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"9";
		else if (ten_or_more_platinum)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"8";
		else if (ten_or_more_gold)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"7";
		else if (ten_or_more_silver)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"6";
		else if (ten_or_more_bronze)
			_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"5";
		
		// top five
		else if (in_top_five) {
			if (_place == 1)
				_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"4";
			else if (_place == 2)
				_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"3";
			else if (_place == 3)
				_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"2";
			else if (_place == 4)
				_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"1";
			else if (_place == 5)
				_badgeID = "_badge_"+PlayerPrefs.GetString("game difficulty")+"0";
		}
		// judgement on score
		else {
			// The score bands split the fifth-place high score into thirds. For example, if "high
			// score_5" is 90000, then score_inc is 30000, so scores under 30000 get the bottom
			// badge, scores from 30000 to under 60000 the middle badge, and 60000 or more the top
			// badge. Integer division drops any remainder.
			var score_inc = PlayerPrefs.GetInt("high score_5") / 3;
			// When "high score_5" is below 3, score_inc is 0 and any non-negative score gets
			// _badge_top. The three conditions cover every score, so one band is always chosen.
			var my_score = _playerAISCRIPT.score;
			if (my_score < score_inc)
				_badgeID = "_badge_bottom";
			else if (my_score >= score_inc && my_score < score_inc * 2)
				_badgeID = "_badge_middle";
			else if (my_score >= score_inc * 2)
				_badgeID = "_badge_top";
		}
		
		// The tk2d sprite is looked up by name from _badgeID.
		_badge.spriteId = _badge.GetSpriteIdByName(_badgeID);
		_yourRank.gameObject.SetActiveRecursively(true);
		
		// The current music stops for the drum roll. After 1 s, the rank label and badge slide in
		// over 0.15 s, and 5 s later check_top_five decides what follows.
		_playerAISCRIPT._audioSource.Stop();
		_playerAISCRIPT.play_sound(_drumRoll);
		yield return new WaitForSeconds (1.0f);
		
		iTween.MoveTo(_yourRank.gameObject, iTween.Hash("x", 240, "time", 0.15f, "isLocal", true));
		iTween.MoveTo(_badge.gameObject, iTween.Hash("x", 0, "time", 0.15f, "isLocal", true));
		yield return new WaitForSeconds (5.0f);
		
		check_top_five();
	}
	
	/// <summary>
	/// Compares the score with the stored scores from first to fifth and stops at the first one it
	/// beats. The test is strict, so equalling a stored score does not take its place. For example,
	/// with stored 50000, 40000, 30000, 20000 and 10000, a score of 35000 gets place 3. Missing
	/// keys read as 0, so any positive score beats an empty slot.
	/// </summary>
	public bool evaluate_top_five() {
		bool in_top_five = false;
		_place = 0;
		
		var this_score = _playerAISCRIPT.score;
		if (this_score > PlayerPrefs.GetInt("high score_1")) {
			_place = 1;
			_blinkHigh = _high1;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_2")) {
			_place = 2;
			_blinkHigh = _high2;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_3")) {
			_place = 3;
			_blinkHigh = _high3;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_4")) {
			_place = 4;
			_blinkHigh = _high4;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_5")) {
			_place = 5;
			_blinkHigh = _high5;
			in_top_five = true;
		}
		
		return in_top_five;
	}
	
	/// <summary>
	/// Runs the same comparison into a local place. No tally runs after evaluate_ranking, so the
	/// result matches _place. A placing score opens initials entry; any other score goes straight
	/// to the table.
	/// </summary>
	public void check_top_five() {
		bool in_top_five = false;
		var my_score_place = 0;
		
		var this_score = _playerAISCRIPT.score;
		if (this_score > PlayerPrefs.GetInt("high score_1")) {
			my_score_place = 1;
			_blinkHigh = _high1;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_2")) {
			my_score_place = 2;
			_blinkHigh = _high2;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_3")) {
			my_score_place = 3;
			_blinkHigh = _high3;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_4")) {
			my_score_place = 4;
			_blinkHigh = _high4;
			in_top_five = true;
		}
		else if (this_score > PlayerPrefs.GetInt("high score_5")) {
			my_score_place = 5;
			_blinkHigh = _high5;
			in_top_five = true;
		}
		
		if (in_top_five) {
			// Moves Update into top-five mode, with a new color every 0.05 s and a faster fade.
			_showing = false;
			made_top_five = true;
			
			Vector3 headerPos = _gameSummaryHeader.transform.localPosition;
			// Sets local z to 100 on the header, clear time, rewards and rank panels while keeping
			// their x and y.
			headerPos.z = 100;
			_gameSummaryHeader.transform.localPosition = headerPos;
			Vector3 clearPos = _clearTime.transform.localPosition;
			clearPos.z = 100;
			_clearTime.transform.localPosition = clearPos;
			Vector3 rewardsPos = _rewards.transform.localPosition;
			rewardsPos.z = 100;
			_rewards.transform.localPosition = rewardsPos;
			Vector3 rankPos = _yourRank.transform.localPosition;
			rankPos.z = 100;
			_yourRank.transform.localPosition = rankPos;
			
			_starController.GetComponent<GameWonAI>()._showStars = false;
			
			_playerAISCRIPT._audioSource.clip = _top5Music;
			_playerAISCRIPT._audioSource.Play();
			
			_highScoreEntry.SetActiveRecursively(true);
			// show_me runs before _place, _score and _badgeID are assigned on the line below, so
			// it sees their earlier values when it runs.
			_highScoreEntry.GetComponent<HighScoreEntryAI>().show_me();
			_highScoreEntry.GetComponent<HighScoreEntryAI>()._place = my_score_place;
			_highScoreEntry.GetComponent<HighScoreEntryAI>()._score = this_score;
			_highScoreEntry.GetComponent<HighScoreEntryAI>()._badgeID = _badgeID;
			
			// The _done object stays visible until done_entering_high_score hides it.
			_done.gameObject.active = true;
						
			if (_finalLevel.gameObject.active)
				_finalLevel.SetActiveRecursively(false);
		}
		else
			show_top_five();
	}
	
	/// <summary>
	/// Sends the clear-time panel down to y -400 and the minutes and seconds out to x -400 and 400,
	/// and hides the colon. show_clearTime tweens them back from these positions.
	/// </summary>
	public void reset_clear_time() {
		Vector3 clearPos = _clearTime.transform.localPosition;
		clearPos.y = -400;
		_clearTime.transform.localPosition = clearPos;
		
		_clockColon.gameObject.SetActiveRecursively(false);
		Vector3 minutesPos = _minutes.transform.localPosition;
		minutesPos.x = -400;
		_minutes.transform.localPosition = minutesPos;
		Vector3 secondsPos = _seconds.transform.localPosition;
		secondsPos.x = 400;
		_seconds.transform.localPosition = secondsPos;
	}
	
	public void reset_rewards() {
		Vector3 pos = _rewards.transform.localPosition;
		pos.y = -400;
		_rewards.transform.localPosition = pos;
	}
	
	public void reset_final_score() {
		Vector3 pos = _finalScore.transform.localPosition;
		pos.y = -400;
		_finalScore.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Parks the level panel at y 1200. show_uncleared tweens it down to y 700.
	/// </summary>
	public void reset_final_level() {
		Vector3 pos = _finalLevel.transform.localPosition;
		pos.y = 1200;
		_finalLevel.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Fills all five table rows, including initials, badge sprite and seven-digit score, from
	/// PlayerPrefs as stored when it is called. It then hides the clear time and header and turns
	/// on row blinking. The table slides in while the rewards and level panels slide out to x 1200,
	/// and the back button follows 0.05 s later.
	/// </summary>
	public void show_top_five() {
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
		
        _badge1.spriteId = _badge1.GetSpriteIdByName(PlayerPrefs.GetString("badge_1"));
        _badge2.spriteId = _badge2.GetSpriteIdByName(PlayerPrefs.GetString("badge_2"));
        _badge3.spriteId = _badge3.GetSpriteIdByName(PlayerPrefs.GetString("badge_3"));
        _badge4.spriteId = _badge4.GetSpriteIdByName(PlayerPrefs.GetString("badge_4"));
        _badge5.spriteId = _badge5.GetSpriteIdByName(PlayerPrefs.GetString("badge_5"));
		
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
		
		_highFive.SetActiveRecursively(true);
		// Restarts the final-score music, replacing the drum roll or top-five music that was
		// playing.
		_playerAISCRIPT._audioSource.Stop();
		_playerAISCRIPT.play_finalScore_music();
		_clearTime.gameObject.SetActiveRecursively(false);
		_gameSummaryHeader.gameObject.SetActiveRecursively(false);
		
		_showingHighs = true;
		iTween.MoveTo(_highFive, iTween.Hash("x", 240, "time", 0.35f, "isLocal", true));
		iTween.MoveTo(_rewards, iTween.Hash("x", 1200, "time", 0.35f, "isLocal", true));
		if (_finalLevel.gameObject.active)
			iTween.MoveTo(_finalLevel, iTween.Hash("x", 1200, "time", 0.35f, "isLocal", true));
		
		_backToTitleButton.gameObject.SetActiveRecursively(true);
		iTween.MoveTo(_backToTitleButton, iTween.Hash("x", 240, "time", 0.35f, "isLocal", true, "delay", 0.05f));
	}
	
	/// <summary>
	/// Plays a hammer click, restores the button's scale after 0.08 s, and loads the "titleScreen"
	/// scene by name 0.25 s later.
	/// </summary>
	public IEnumerator go_to_title() {
		doHammerSound();
		yield return new WaitForSeconds(0.08f);
		_backToTitleButton.transform.localScale = new Vector3(1, 1, 1);
		yield return new WaitForSeconds(0.25f);
		Application.LoadLevel("titleScreen");
	}
	
	/// <summary>
	/// Copies the initials before deactivating the entry object, then shows the table.
	/// </summary>
	public void done_entering_high_score() {
		_done.gameObject.active = false;
		_initials = _highScoreEntry.GetComponent<HighScoreEntryAI>()._initials;
		_highScoreEntry.SetActiveRecursively(false);
		show_top_five();
	}
	
	public void doHammerSound() {
		// The integer overload of Random.Range excludes its maximum, so this yields 1 or 2 with
		// equal odds. FloorToInt leaves the integer unchanged.
		var randomizeHammer = Mathf.FloorToInt(Random.Range(1,3));
		if (randomizeHammer <= 1)
			_playerAISCRIPT.play_sound(hammerClick1);
		else
			_playerAISCRIPT.play_sound(hammerClick2);
	}
}
