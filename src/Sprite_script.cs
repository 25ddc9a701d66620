/*
 * Moves a sprite down at a random speed while spinning it, and wraps it to the opposite edge when
 * it leaves bounds derived from GameManager_script's screen size. The position is kept in pos and
 * written back to the transform every frame, so outside moves of the transform are overwritten.
 */
using System;
using UnityEngine;


[Serializable]
public class Sprite_script : MonoBehaviour
{
	public float _xmin;
	public float _xmax;
	public float _ymin;
	public float _ymax;

	public float _xspeed;
	public float _yspeed;

	public float master_speed;

	public float rotSpeed;
	
	public float startX;
	public float startY;
	
	public Vector3 pos;
	
	// Use this for initialization
	public virtual void  Start ()
	{
		// Bounds extend 5 units past each screen edge.
		_xmin = -5;
		_ymin = -5;
		_xmax = GameManager_script.WIDTH+5;
		_ymax = GameManager_script.HEIGHT+5;
		
		
		startX = transform.position.x;
		startY = transform.position.y;
		
		master_speed = 40;
	
		_xspeed = 0;
		// The vertical speed is negative, so sprites fall. With _xspeed at zero, only the vertical
		// wrap ever triggers.
		_yspeed = UnityEngine.Random.Range(-40,-120);
		
		pos = transform.position;
		
		rotSpeed = UnityEngine.Random.Range(-300,300);
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		pos.x += _xspeed * Time.deltaTime;
		pos.y += _yspeed * Time.deltaTime;
		
		transform.Rotate(0,0,rotSpeed*Time.deltaTime);
		
		// A wrapped sprite lands 5 inside the far bound, which is the screen edge itself. For
		// example, dropping below y = -5 moves it to y = HEIGHT.
		if(pos.x < _xmin) pos.x = _xmax-5;
		else if(pos.x > _xmax) pos.x = _xmin+5;
		
		if(pos.y < _ymin) pos.y = _ymax-5;
		else if(pos.y > _ymax) pos.y = _ymin+5;
		
		
		transform.position = pos;
	}
}
