/*
 * Shows the next level's goals before play starts and waits for a tap to begin. The set_goal
 * coroutine spawns a level bubble and one bubble per needed animal, each group with its own sound.
 * It then sets showing and okToStart and brings in the bouncing "ready" object. Update watches for
 * the starting tap while both flags are true. The tap broadcasts OnGameStart to every GameObject,
 * plays the lightning zap and calls hide_me, which slides the panel away and starts the player's
 * play_level and the island's hide_me coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class NextChallengeListAI : MonoBehaviour {
	public GameObject goalObject;
	public GameObject bubbleObject;
	public GameObject levelObject;
	public tk2dTextMesh _textMesh;
	public tk2dTextMesh _textMeshShadow;
	public GameObject _player;
	public AudioClip sound1;
	public AudioClip sound2;
	public AudioClip sound3;
	public AudioClip sound4;
	public AudioClip sound5;
	public AudioClip sound6;
	public AudioClip sound7;
	public AudioClip zapSound;
	/// <summary>
	/// Indexed by goal group in set_goal, so group 0 and group 1 both play sound1 and group i from
	/// 2 on plays sound(i).
	/// </summary>
	public Array _sounds;
	public float tDelay;
	/// <summary>
	/// Set only by set_goal after its delays, and cleared on the starting tap so one tap cannot
	/// start the game twice.
	/// </summary>
	public bool okToStart;
	public int blink_inc;
	public bool showing;
	public GameObject _sun;
	public GameObject _island;
	public GameObject lightningZap;
	public Vector3 targetScale;
	public tk2dTextMesh _nextLevelMesh;
	public Array challengeText;

	public int challengeTextIndex = -1;
	public GameObject _ready;
	public float _readySpeedY = 200;
	public float _readySpeedX = 200;
	
	public virtual void Start () {
		_sounds = new Array (new object[]{sound1, sound1, sound2, sound3, sound4, sound5, sound6, sound7});
		challengeText = new Array (new object[]{"a new\nchallenege!", "that was way\ntoo easy!", "try this\nbig shot!", "oh really?\ngood luck!", "you're insane\ntry these:", "no turning\nback now!"});
		targetScale = new Vector3(1.7f, 1.7f, 1);
	}
	
	public virtual void Update () {
		if (showing && okToStart) {
			if(Input.GetMouseButtonDown(0))
			{
				object[] t_gameobjectsActive = FindObjectsOfType(typeof(GameObject));
				foreach(GameObject item in t_gameobjectsActive)
				{
					// Sent to every GameObject in the scene; DontRequireReceiver lets objects
					// without an OnGameStart method be skipped silently.
					item.SendMessage("OnGameStart", SendMessageOptions.DontRequireReceiver);			
				}				
				((PlayerAI) _player.GetComponent(typeof(PlayerAI))).menuClick();
				((PlayerAI) _player.GetComponent(typeof(PlayerAI))).playBGMusic();

				// Cleared before hide_me so the tap branch cannot run again while the panel is
				// sliding out.
				okToStart = false;
				_sun.gameObject.SetActiveRecursively(false);
				_ready.gameObject.active = false;
				zap_it();
				hide_me();
			}
			
			if (Time.time > tDelay)
			{
				blink_text();
				tDelay = Time.time + 0.1f;
			}
		}
		
		
		// The ready object bounces inside a box: y between 54 and 800 and x between -100 and 100.
		// When it crosses an edge it is clamped back and that axis's speed changes sign. Example:
		// at y 790 with speed 200 and deltaTime 0.1, y becomes 810, is clamped to 800 and the
		// speed becomes -200.
		if(_ready.gameObject.active)
		{
			
			float t_newY = _ready.transform.localPosition.y + (_readySpeedY * Time.deltaTime);
			_ready.transform.localPosition = new Vector3(_ready.transform.localPosition.x, t_newY, _ready.transform.localPosition.z);

			if(_ready.transform.localPosition.y > 800)
			{
				_ready.transform.localPosition = new Vector3(_ready.transform.localPosition.x, 800, _ready.transform.localPosition.z);
				_readySpeedY *= -1;
			}
			else if(_ready.transform.localPosition.y < 54)
			{
				_ready.transform.localPosition = new Vector3(_ready.transform.localPosition.x, 54, _ready.transform.localPosition.z);
				_readySpeedY *= -1;
			}
			
			float t_newX = _ready.transform.localPosition.x + (_readySpeedX * Time.deltaTime);
			_ready.transform.localPosition = new Vector3(t_newX, _ready.transform.localPosition.y, _ready.transform.localPosition.z);
			
			if(_ready.transform.localPosition.x > 100)
			{
				_ready.transform.localPosition = new Vector3(100, _ready.transform.localPosition.y, _ready.transform.localPosition.z);
				_readySpeedX *= -1;
			}
			else if(_ready.transform.localPosition.x < -100)
			{
				_ready.transform.localPosition = new Vector3(-100, _ready.transform.localPosition.y, _ready.transform.localPosition.z);
				_readySpeedX *= -1;
			}
		}
	}
	
	/// <summary>
	/// Runs as a coroutine. Bubbles are stacked upward from y 1000: the level bubble comes first,
	/// and goal bubbles start at 1200 and rise 130 each. Example: groups needing 2 and 1 put
	/// bubbles at 1200, 1330 and 1460. The int Random.Range overload gives x from 190 to 289.
	/// </summary>
	public virtual IEnumerator set_goal(Array goal_groups)
	{
		_ready.gameObject.active = false;
		_sun.gameObject.SetActiveRecursively(false);
		
		int bubbleY = 1000;
		Vector3 myPosL = new Vector3(Random.Range(190, 290), bubbleY, -150);
		GameObject levelBubble = (GameObject) Instantiate(levelObject, myPosL, Quaternion.identity);
		((BubbleObjectAI) levelBubble.GetComponent(typeof(BubbleObjectAI))).StartCoroutine_Auto(((BubbleObjectAI) levelBubble.GetComponent(typeof(BubbleObjectAI))).set_level(1 + PlayerAI._currLevel));
		levelBubble.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-8, 8));

		bubbleY += 200;
		for(int i=0;i<goal_groups.length;i++)
		{
			// Each group waits a quarter second, so its bubbles and sound come in one after
			// another.
			yield return new WaitForSeconds(0.25f);
			
			((PlayerAI) _player.GetComponent(typeof(PlayerAI))).play_sound((AudioClip) _sounds[i]);
			
			GoalItem gi = (GoalItem) goal_groups[i];
			for(int j=0;j<gi.needed;j++)
			{
				Vector3 myPos = new Vector3(Random.Range(190, 290), bubbleY, -150);	
				GameObject goalBubble = (GameObject) Instantiate(bubbleObject, myPos, Quaternion.identity);
				((BubbleObjectAI) goalBubble.GetComponent(typeof(BubbleObjectAI))).set_animal(gi._type);
				goalBubble.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
				goalBubble.rigidbody.AddTorque(new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5)), ForceMode.Impulse);
				bubbleY += 130;
			}
		}
		
		// The tap is held off for one second after the last bubble, then enabled. The ready object
		// appears one second after that, at (0, 255), where Update starts bouncing it.
		okToStart = false;
		yield return new WaitForSeconds(1);
		showing = true;
		okToStart = true;
		
		yield return new WaitForSeconds(1);
		
		Vector3 readyPosition = _ready.transform.localPosition;
		readyPosition.y = 255;
		_ready.transform.localPosition = readyPosition;
		readyPosition.x = 0;
		_ready.transform.localPosition = readyPosition;
		_ready.active = true;
		
	}
	
	public virtual void blink_text()
	{
	}
	
	/// <summary>
	/// Destroys every child of this panel except the one named "ready", so that object survives
	/// between levels.
	/// </summary>
	public virtual void clear_me()
	{
		foreach(Transform item in transform)
		{
			if(item.name != "ready")
			{
				Destroy(item.gameObject);
			}
		}
	}
	
	/// <summary>
	/// iTween slides the panel to x 800 over half a second. The player and island coroutines are
	/// started right away and do not wait for the slide.
	/// </summary>
	public virtual void hide_me()
	{
		Hashtable moveArgs = new Hashtable();
		moveArgs["x"] = 800;
		moveArgs["time"] = 0.5f;
		iTween.MoveTo(gameObject, moveArgs);
		
		((PlayerAI) _player.GetComponent(typeof(PlayerAI))).StartCoroutine_Auto(((PlayerAI) _player.GetComponent(typeof(PlayerAI))).play_level());
		showing = false;
		
		_ready.SetActiveRecursively(false);
		((EndLevelIslandAI) _island.GetComponent(typeof(EndLevelIslandAI))).StartCoroutine_Auto(((EndLevelIslandAI) _island.GetComponent(typeof(EndLevelIslandAI))).hide_me());
	}
	
	/// <summary>
	/// The zap is spawned at a fixed spot at double scale and destroyed after 0.3 seconds.
	/// </summary>
	public virtual void zap_it()
	{
		((PlayerAI) _player.GetComponent(typeof(PlayerAI))).play_sound(zapSound);
		
		GameObject lightning;
		Vector3 myPosL = new Vector3(380, 854, -100);
		lightning = (GameObject) Instantiate(lightningZap, myPosL, Quaternion.identity);
		lightning.transform.localScale = new Vector3(2,2,1);
		
		Destroy(lightning, 0.3f);
	}
	
	public virtual void Main()
	{
	}
}
