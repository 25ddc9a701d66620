/*
 * Stores the screen size in the static WIDTH and HEIGHT at Start, then spawns five copies of
 * _sprite near the top of the screen. The spawned Sprite_script instances read these values in
 * their own Start to set their wrap bounds.
 */
using System;
using UnityEngine;

[Serializable]
public class GameManager_script : MonoBehaviour
{
	public static float WIDTH;
	public static float HEIGHT;
	
	public tk2dSprite _sprite;
	
	// Use this for initialization
	public virtual void  Start ()
	{
		WIDTH = Screen.width;
		HEIGHT = Screen.height;
		
		make_animals(5);
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
	
	}
	
	public virtual void  make_animals ( int  amount  ) 
	{
		for(int i=0;i< amount; i++)
		{	
		// Each copy starts 80 pixels below the top, at a random x kept at least 10 from either
		// edge.
		tk2dSprite animal = (tk2dSprite) Instantiate(_sprite,new Vector3(UnityEngine.Random.Range(10,WIDTH-10),HEIGHT-80,0), Quaternion.identity);
		
		// The int overload of Random.Range excludes its upper bound, so the id is 0 through 7.
		animal.spriteId = UnityEngine.Random.Range(0,8);
		}
	}
}
