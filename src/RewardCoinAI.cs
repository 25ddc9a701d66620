/*
 * Shows the reward coin earned at the end of a round and waits for the player to move on to the
 * next goal. Each of the four tier coroutines runs the same sequence. It fills in the required
 * count, shrinks the object to zero scale and tints the coin black, then fades in the dark base.
 * After one second it bounces the coin up to full size with sparkles and applauds. After a quarter
 * second more it shows the summary text. Every path to the next goal goes through continue_ok: a
 * tap, OnTap or a six-second timeout each clear it, so showNextGoal on the shared PlayerAI starts
 * once per reward.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RewardCoinAI : MonoBehaviour
{	
	public tk2dSprite coinSprite;
	public tk2dTextMesh congrats;
	public tk2dTextMesh you_matched;
	public tk2dTextMesh animalCount;
	
	public tk2dSprite _base;
	public GameObject underShine;
	public GameObject sparkle_topLeft;
	public GameObject sparkle_topRight;
	public GameObject sparkle_botLeft;
	public GameObject sparkle_botRight;
	
	public AudioClip clapSound;
	public AudioClip mediumClapSound;
	public AudioClip bigClapSound;
	public AudioClip cheerSound;
	public AudioClip buildUpSound;
	
	/// <summary>
	/// Found by tag in Start; supplies the tier requirements, plays sounds and owns the coroutine
	/// that advances to the next goal.
	/// </summary>
	public PlayerAI _playerAIScript;
	
	/// <summary>
	/// Set only by show_summary; cleared by whichever of tap, OnTap or timeout comes first.
	/// </summary>
	public bool continue_ok ;
	/// <summary>
	/// Absolute Time.time deadline for auto-continue, not a duration.
	/// </summary>
	public float continueDelay ;
	
	/// <summary>
	/// While true, Update keeps darkening the base.
	/// </summary>
	public bool showBase;
	
	public virtual void OnGameWon() 
	{
		Destroy(gameObject);
	}

	public virtual void OnGameStart() 
	{
		hide_reward();
	}
	
	//Unity call back, received when the scene loads. Used to initialize variables etc.
	public virtual void Start ()
	{
		// Needs an object tagged player_holder with a PlayerAI component; without one the next
		// line fails and the reward never initialises.
		GameObject player_holder = GameObject.FindGameObjectWithTag("player_holder");
		_playerAIScript = (PlayerAI) player_holder.GetComponent(typeof(PlayerAI)); 
		
		hide_reward();
	}	
	
	//Unity call back - runs once a frame, like the main game loop.
	public virtual void Update ()
	{
		// Lerp covers a deltaTime fraction of the remaining gap each frame, so alpha eases toward
		// 0.85 without reaching it exactly. At 60 fps the first step from alpha 0 gives about
		// 0.014.
		if(showBase)
			_base.color = Color.Lerp(_base.color, new Color(0,0,0,0.85f), Time.deltaTime * 1);
		
		if(continue_ok)
		{
			if(Input.GetMouseButtonDown(0))
			{
				continue_ok = false;
				_playerAIScript.StartCoroutine(_playerAIScript.showNextGoal());
			}
			
			// Example: a summary shown at Time.time 10.0 continues on the first frame after 16.0.
			// The inner check stops a second call if a tap already cleared the flag this frame.
			if(Time.time > continueDelay)
			{
				if(continue_ok)
				{
					continue_ok = false;
					_playerAIScript.StartCoroutine(_playerAIScript.showNextGoal());
				}
			}
		}	
	}
	
	/// <summary>
	/// Like Update's tap, this continues only while the summary waits, and clears continue_ok.
	/// </summary>
	public virtual void OnTap()
	{
		if(continue_ok)
		{
			continue_ok = false;
			_playerAIScript.StartCoroutine(_playerAIScript.showNextGoal());
		}
	}
	
	public virtual void hide_reward()
	{
		showBase = false;
		_base.color = new Color(0,0,0,0); 
		
		// Deactivates every child too. The show coroutines therefore switch the root and each
		// needed child back on one by one, and any child they skip stays hidden.
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual IEnumerator showBronze()
	{
		animalCount.text = _playerAIScript.bronze_requirement.ToString();
		gameObject.active = true;
		
		// Zero x and y scale keeps the coin invisible until the bounce tween restores 1,1,1.
		gameObject.transform.localScale = new Vector3(0,0,1);
		// Black tint shows a silhouette during the build-up; white reveals the real colours.
		coinSprite.color = new Color(0,0,0,1);
		coinSprite.spriteId = coinSprite.GetSpriteIdByName("coin_BRONZE");
		
		_playerAIScript.play_sound(buildUpSound);
		
		show_base();
		yield return new WaitForSeconds(1);
		
		coinSprite.gameObject.active = true;
		// The 0.5 s tween starts at 1.0 s, so it is still running when the summary appears at 1.25
		// s.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1,"y",1,"z",1, "time", .5f, "easetype","easeOutBounce","isLocal",true));
		_playerAIScript.play_sound(clapSound);
		coinSprite.color = new Color(1,1,1,1);
		coinSprite.gameObject.active = true;
		underShine.gameObject.SetActiveRecursively(true);
		// Only the top-left sparkle is turned on for this tier; the other three stay as
		// hide_reward left them.
		sparkle_topLeft.gameObject.active = true;
		
		sparkle_topLeft.transform.localPosition = new Vector3(-18.12f,23.7f,-17.7f);
		
		
		yield return new WaitForSeconds(.25f);
		show_summary();
	}
	
	public virtual IEnumerator showSilver()
	{
		animalCount.text = _playerAIScript.silver_requirement.ToString();
		gameObject.active = true;
		
		gameObject.transform.localScale = new Vector3(0,0,1);
		coinSprite.color = new Color(0,0,0,1);
		coinSprite.spriteId = coinSprite.GetSpriteIdByName("coin_SILVER");
		
		_playerAIScript.play_sound(buildUpSound);
		
		show_base();
		yield return new WaitForSeconds(1);
		
		coinSprite.gameObject.active = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1,"y",1,"z",1, "time", .5f, "easetype","easeOutBounce","isLocal",true));
		
		//little bit smaller
		sparkle_topLeft.transform.localPosition = new Vector3(-36.41f,34.8f,-17.7f);
		sparkle_topRight.transform.localPosition = new Vector3(38.2f,35.7f,-17.7f);
		sparkle_botLeft.transform.localPosition = new Vector3(-19.8f,-27.4f,-17.7f);
		sparkle_botRight.transform.localPosition = new Vector3(52.8f,-24.49f,-17.7f);
		
		_playerAIScript.play_sound(mediumClapSound);
		coinSprite.color = new Color(1,1,1,1);
		coinSprite.gameObject.active = true;
		underShine.gameObject.SetActiveRecursively(true);
		sparkle_botLeft.gameObject.active = true;
		sparkle_botRight.gameObject.active = true;
		sparkle_topLeft.gameObject.active = true;
		sparkle_topRight.gameObject.active = true;
		
		yield return new WaitForSeconds(.25f);
		show_summary();
	}
	
	public virtual IEnumerator showGold()
	{
		animalCount.text = _playerAIScript.gold_requirement.ToString();
		gameObject.active = true;
		
		gameObject.transform.localScale = new Vector3(0,0,1);
		coinSprite.color = new Color(0,0,0,1);
		coinSprite.spriteId = coinSprite.GetSpriteIdByName("coin_GOLD");
		
		//biggest
		sparkle_topLeft.transform.localPosition = new Vector3(-48.2f,53,-17.7f);
		sparkle_topRight.transform.localPosition = new Vector3(24.6f,37,-17.7f);
		sparkle_botLeft.transform.localPosition = new Vector3(-17.2f,-47.9f,-17.7f);
		sparkle_botRight.transform.localPosition = new Vector3(24.5f,-45.4f,-17.7f);
		
		_playerAIScript.play_sound(buildUpSound);
		
		show_base();
		yield return new WaitForSeconds(1);
		
		coinSprite.gameObject.active = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1,"y",1,"z",1, "time", .5f, "easetype","easeOutBounce","isLocal",true));
		
		
		_playerAIScript.play_sound(bigClapSound);
		coinSprite.color = new Color(1,1,1,1);
		coinSprite.gameObject.active = true;
		underShine.gameObject.SetActiveRecursively(true);
		sparkle_botLeft.gameObject.active = true;
		sparkle_botRight.gameObject.active = true;
		sparkle_topLeft.gameObject.active = true;
		sparkle_topRight.gameObject.active = true;
		
		yield return new WaitForSeconds(.25f);
		show_summary();
	}
	
	public virtual IEnumerator showPlatinum()
	{
		animalCount.text = _playerAIScript.platinum_requirement.ToString();
		gameObject.active = true;
		
		gameObject.transform.localScale = new Vector3(0,0,1);
		coinSprite.color = new Color(0,0,0,1);
		coinSprite.spriteId = coinSprite.GetSpriteIdByName("coin_PLATINUM");
		
		sparkle_topLeft.transform.localPosition = new Vector3(-42.92416f,57.37537f,-17.7f);
		sparkle_topRight.transform.localPosition = new Vector3(57.77078f,39.504f,-17.7f);
		sparkle_botLeft.transform.localPosition = new Vector3(-38.46149f,-55.5463f,-17.7f);
		sparkle_botRight.transform.localPosition = new Vector3(40.45154f,-54.7345f,-17.7f);
		
		
		_playerAIScript.play_sound(buildUpSound);
		
		show_base();
		yield return new WaitForSeconds(1);
		
		coinSprite.gameObject.active = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1,"y",1,"z",1, "time", .5f, "easetype","easeOutBounce","isLocal",true));
		
		// Both clips go through play_sound in the same frame.
		_playerAIScript.play_sound(cheerSound);
		_playerAIScript.play_sound(bigClapSound);
		
		coinSprite.color = new Color(1,1,1,1);
		coinSprite.gameObject.active = true;
		underShine.gameObject.SetActiveRecursively(true);
		sparkle_botLeft.gameObject.active = true;
		sparkle_botRight.gameObject.active = true;
		sparkle_topLeft.gameObject.active = true;
		sparkle_topRight.gameObject.active = true;
		
		yield return new WaitForSeconds(.25f);
		show_summary();
	}
	
	public virtual void show_base()
	{
		_base.gameObject.active = true;
		showBase = true;
	}
	
	public virtual void show_summary()
	{
		// Commit rebuilds the text mesh so the count set at the start of the coroutine is
		// displayed.
		animalCount.Commit();
		animalCount.gameObject.active = true;
		congrats.gameObject.active = true;
		you_matched.gameObject.active = true;
		
		continue_ok = true;
		// Opens the six-second window in which a tap continues early; Update handles the timeout.
		continueDelay = Time.time + 6;
	}
}
