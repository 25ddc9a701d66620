/*
 * Animates a background raindrop: Update moves it down by speed each frame, not scaled by time,
 * and respawns it through reset once below y = -100; movement halts while PlayerAI._levelWon is
 * true.
 */
using System;
using UnityEngine;

[Serializable]
public class RainDropParticleAI : MonoBehaviour
{
	public float speed;

	public tk2dSprite sprite;

	public virtual void Start()
	{
		gameObject.layer = 8;
		reset();
	}

	public virtual void Update()
	{
		if (!PlayerAI._levelWon)
		{
			transform.Translate(0, speed, 0);
			if (!(transform.position.y >= -100))
			{
				reset();
			}
		}
	}

	public virtual void reset()
	{
		speed = UnityEngine.Random.Range(-150, -300);
		int length = UnityEngine.Random.Range(2, 18);
		sprite.scale = new Vector3(UnityEngine.Random.Range(0.1f, 0.5f), length, 1);
		// Integer Range excludes the top, so x is -10 to 489 and z is 0 to 24.
		float startX = UnityEngine.Random.Range(-10, 490);
		transform.position = new Vector3(startX, 900, UnityEngine.Random.Range(0, 25));
	}
}
