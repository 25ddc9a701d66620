/*
 * Shows one goal as two sprites of an animal plus a remaining count, and swaps them for a star
 * once the count reaches zero. set_animal must run first, since it sets the count and the sprite
 * ids that decrement_amount counts down. do_particle spawns a pooled effect offset from this
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalObjectAI : MonoBehaviour
{
	public tk2dSprite animal1;
	public tk2dSprite animal2;
	public tk2dSprite _star;
	public tk2dTextMesh howMany;
	public int _amount;
	public GameObject _ps;

	public virtual void Start()
	{
	}

	public virtual void set_animal(string animal, int amount)
	{
		animal1.gameObject.active = true;
		animal2.gameObject.active = true;
		howMany.gameObject.active = true;
		_star.gameObject.active = false;
		
		_amount = amount;
		animal1.spriteId = animal1.GetSpriteIdByName("goal_" + animal);
		animal2.spriteId = animal2.GetSpriteIdByName("goal_" + animal);
		howMany.text = _amount.ToString();
		howMany.Commit();
	}

	public virtual void do_particle()
	{
		var particle = CFX_SpawnSystem.GetNextObject(_ps, true);
		particle.transform.position = transform.position + new Vector3(25, 30, -10);
	}

	public virtual void decrement_amount()
	{
		_amount--;
		
		// Clamping to zero means extra decrements keep the count at zero and repeat the star swap.
		if (_amount <= 0) {
			
			_amount = 0;
			howMany.color = new Color(0, 0, 0, 0);
			howMany.Commit();
			
			_star.gameObject.active = true;
			animal1.gameObject.active = false;
			animal2.gameObject.active = false;
			howMany.gameObject.active = false;
			
		} else {
			
			howMany.text = _amount.ToString();
			howMany.Commit();
		}
	}

	public virtual void Main()
	{
	}
}
