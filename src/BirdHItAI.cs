/*
 * Flies a hit bird toward a target point. fly picks the sprite for type 0 to 2, fixes the target's
 * z at -80, and starts the flight. Update advances the flight only while PlayerAI reports the game
 * unpaused. It raises the bird by vertSpeed, slerps it toward the target with growing speed and
 * spin, and returns it to _homePosition once it is within 45 units in both x and y.
 */
using System;
using UnityEngine;

[Serializable]
public class BirdHItAI : MonoBehaviour
{
	public bool _isFlying;
	public Vector3 _targetPos;
	
	public tk2dSprite _sprite;
	
	public Vector3 _homePosition;
	
	public float velSpeed;
	public float vertSpeed;
	
	public PlayerAI _playerAIScript;

	public BirdHItAI (){
		vertSpeed = 200;
	}

	// Use this for initialization
	public virtual void  Start (){
		_playerAIScript = GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI)) as PlayerAI;
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		if(!_playerAIScript._gameIsPaused)
		{
		if(_isFlying)
		{
			velSpeed += 90 * Time.deltaTime;
			// fly starts vertSpeed at 1, and it drops by 5 per second, so the upward push turns
			// downward after about 0.2 s. The clamp then stops it at -200.
			vertSpeed -= 5 * Time.deltaTime;
			vertSpeed = Mathf.Clamp(vertSpeed,-200,2000);
			
			_sprite.transform.Rotate(0,0, (-160 - velSpeed*85) * Time.deltaTime);
			
			Vector3 newPos = transform.position;
			newPos.y = transform.position.y+vertSpeed;
			transform.position = newPos;
			
			// The slerp factor is deltaTime*velSpeed*0.75, and velSpeed rises by 90 per second, so
			// the bird closes on the target faster as the flight goes on.
			transform.position = Vector3.Slerp(transform.position,_targetPos,Time.deltaTime * (velSpeed * .75f));
			
			if(Mathf.Abs(transform.position.x-_targetPos.x) < 45)
			{
				if(Mathf.Abs(transform.position.y-_targetPos.y) < 45)
				{
				_isFlying = false;
				transform.position = _homePosition;
				}
			}
		}
		}
	}
	
	public virtual void  fly ( int  whichType  , Vector3  target  ){
		// Any whichType other than 0, 1 or 2 keeps the current sprite.
		switch(whichType)
		{
		case 0:
		_sprite.spriteId = _sprite.GetSpriteIdByName("blue_bird_hit");
		break;
		
		case 1:
		_sprite.spriteId = _sprite.GetSpriteIdByName("yellow_bird_hit");
		break;
		
		case 2:
		_sprite.spriteId = _sprite.GetSpriteIdByName("red_bird_hit");
		break;
		}
		
		_targetPos = target;
		_targetPos.z = -80;
		
		velSpeed = 1;
		vertSpeed = 1;
		
		_isFlying = true;
	}
}
