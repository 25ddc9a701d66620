/*
 * Fades a win sprite in and then out, broadcasts OnGameWon, hands over to a summary screen and
 * scatters star particles over it. show_me sets the _showing and _hiding flags that Update reads
 * to drive the fade. After three seconds it sends OnGameWon to every GameObject, activates the
 * summary and starts its show_me coroutine, then loops forever spawning a star every 0.35 seconds.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GameWonAI : MonoBehaviour
{
	public tk2dSprite _sprite;
	public bool _showing;
	public bool _hiding;
	public GameObject _gameSummary;
	public bool _showStars = true;
	public GameObject _starParticles;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// Lerp by deltaTime times a rate eases toward the target each frame; fading out at 0.5 is
		// four times slower than fading in at 2.
		if (_showing)
			_sprite.color = Color.Lerp(_sprite.color, new Color(1f, 1f, 1f, 1f), Time.deltaTime * 2.0f);
		else if (_hiding)
			_sprite.color = Color.Lerp(_sprite.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime * 0.5f);
	}

	public virtual IEnumerator show_me()
	{
		_showing = true;
		yield return new WaitForSeconds(3f);
		
		var objects = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject obj in objects)
		{
			obj.SendMessage("OnGameWon", SendMessageOptions.DontRequireReceiver);
		}
		
		_showing = false;
		_hiding = true;
		
		_gameSummary.active = true;
		(_gameSummary.GetComponent(typeof(GameSummaryAI)) as GameSummaryAI).StartCoroutine_Auto((_gameSummary.GetComponent(typeof(GameSummaryAI)) as GameSummaryAI).show_me());
		
		while (true)
		{
			yield return new WaitForSeconds(0.35f);
			do_star();
			
		}
	}

	public virtual void do_star()
	{
		if (_showStars) {
			
			var star = CFX_SpawnSystem.GetNextObject(_starParticles, true);
			// Integer Range excludes the max, so x falls in 20..459 and y in 20..833.
			star.transform.position = new Vector3(UnityEngine.Random.Range(20, 460), UnityEngine.Random.Range(20, 834), -5);
			star.transform.parent = _gameSummary.transform;
			
		}
	}

	public virtual void Main()
	{
	}
}
