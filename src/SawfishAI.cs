/*
 * Runs a sawfish that waits off screen, leaps up from one side and dives onto the player, hurting
 * the player if it is close enough on the way down. Update idles until the delay in canAttackDelay
 * has passed, then rolls each frame to call attack. attack picks a side and starts a jump tween;
 * the tween calls dive when it ends. dive sets diving, which makes Update chase the player's x
 * while sinking. The dive ends at y -550 or when bombHit resets the sawfish, and both choose the
 * next delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class SawfishAI : MonoBehaviour {

	public bool isActive; 
	public tk2dAnimatedSprite sawfish; 
	public int whichSide; 
	
	
	public bool diving; 
	
	public float targetX; 
	
	
	public GameObject _player; 
	
	public bool canAttack; 
	public float canAttackDelay; 
	
	public PlayerAI _playerScript; 
	
	public void Start () {
		//find player
		_player = GameObject.FindGameObjectWithTag("player_holder");
		_playerScript = _player.GetComponent<PlayerAI>();
		
		// Random.Range with ints excludes the top, so the first attack window opens 5 to 14
		// seconds after start.
		canAttackDelay = Time.time + Random.Range(5,15); 
	}
	
	
	public void OnGameStart(){
		
		canAttackDelay = Time.time + Random.Range(5,15); 
		
	}
	
	public void bombHit(){
		
		diving = false; 
		
		isActive = false; 
		//stop anims
		
		iTween.Stop(sawfish.gameObject);
		// A bomb hit returns the sawfish to idle at y -550, the same height that ends a dive, and
		// the next window opens 3 to 9 seconds later.
		canAttackDelay = Time.time + Random.Range(3,10); 
		//set back to center 
		sawfish.transform.rotation = Quaternion.Euler(0,0,-90);
		sawfish.Stop();
		
		Vector3 _pos = transform.position;
		_pos.y = -550; 
		transform.position = _pos;
		
	}
	
	
	
	public void Update () {
		if(isActive){
			
			if(diving){
			// Each diving frame closes 4.5 × deltaTime of the gap to the player's current x, so
			// the dive tracks a moving player, while Translate sinks it 900 units per second.
			targetX = _player.transform.position.x; 
				
							Vector3 _pos = transform.position;
							_pos.x = Mathf.Lerp(transform.position.x,targetX,Time.deltaTime * 4.5f);
							transform.position = _pos;
							
							
							
							transform.Translate(0,(-900*Time.deltaTime),0);
							//check y 
			
			if(transform.position.y <= -550){
				//end this 
				iTween.Stop(sawfish.gameObject);
				// Reaching y -550 ends the dive, and the next attack window opens 1 or 2 seconds
				// later.
				canAttackDelay = Time.time + Random.Range(1,3); 
				//set back to center 
				sawfish.transform.rotation = Quaternion.Euler(0,0,-90);
				diving = false; 
				isActive = false; 
				sawfish.Stop();
			}
			
			
			}
		
		} else{
				//check if can attack 
			if(!PlayerAI._isSunken && !PlayerAI._levelWon){
				
				//look for chance 
					
					if(canAttack){
					
					
						// Rolls 0–1999 and only 1991–1999 pass, about 9 frames in 2000, so the
						// attack starts at a random moment once canAttack is set.
						var _randomChance = Random.Range(0,2000);
						
						if(_randomChance > 1990){
							//attack! 
							attack(); 
							canAttack = false;
							isActive = true; 
						}
					
					} else{
						//set a new time 
									
						if(Time.time > canAttackDelay){
							// Pushing the deadline far ahead keeps this branch from firing again
							// until a dive end or bombHit sets a real delay.
							canAttackDelay = Time.time + 1000000;
							canAttack = true; 
						}
					
					}
			}
		
		
		}
		
		
		
	}
	
	public void attack(){
		
			// Values 0–4 jump from the left with the sprite flipped vertically and 5–9 from the
			// right, so each side is equally likely.
			var _side = Random.Range(0,10);
			
			
			
			transform.position = new Vector3(Random.Range(80,400),-100,-80);
			
			sawfish.Play();
			
			
			if(_side < 5){
				
				
				sawfish.scale = new Vector3(1,-1,1);
				whichSide = 0; 
				
				//jump 
				jump_from_left(); 
			
				
			} else{
				sawfish.scale = new Vector3(1,1,1);
				whichSide = 1; 
				 //jump
				 jump_from_right(); 
				
			}
			
			_playerScript.do_sawfish_sound();
	
	
	}
	
	
	/// <summary>
	/// Rises to y 1000 at a random x in 140–339, taking 0.7 s after a 0.3 s delay, and iTween calls
	/// dive when the move completes.
	/// </summary>
	public void jump_from_left(){
	
		Hashtable _args = new Hashtable();
		_args.Add("x", Random.Range(140,340));
		_args.Add("y", 1000);
		_args.Add("time", 0.7f);
		_args.Add("easetype", "linear");
		_args.Add("delay", 0.3f);
		_args.Add("oncomplete", "dive");
		iTween.MoveTo(gameObject, _args);
	}
	
	/// <summary>
	/// The right-side jump always ends at x 370 and is slower, taking 1.5 s after a 0.8 s delay.
	/// </summary>
	public void jump_from_right(){
	
		Hashtable _args = new Hashtable();
		_args.Add("x", 370);
		_args.Add("y", 1000);
		_args.Add("time", 1.5f);
		_args.Add("easetype", "linear");
		_args.Add("delay", 0.8f);
		_args.Add("oncomplete", "dive");
		iTween.MoveTo(gameObject, _args);
	
	
	}
	
	
	
	

/// <summary>
/// Turns the sprite nose down and sets diving only after half a second, so Update's descent and the
/// hit check in OnTriggerEnter both wait for it.
/// </summary>
public IEnumerator dive(){
		//dive - wait 
		
		iTween.Stop(gameObject);
		//rotate 
		sawfish.transform.rotation = Quaternion.Euler(0,0,90);
		
		yield return new WaitForSeconds(0.5f);
		
		diving = true; 
	
	}
	
	public void OnTriggerEnter(Collider col){
		if(diving && !PlayerAI._levelWon && !PlayerAI._isSunken){
			if(col.gameObject.layer == PlayerAI.playerLayer){
				
				//check dist 
				var _dist = Mathf.Abs(col.transform.position.x - transform.position.x);
				
				// A trigger contact counts only when the horizontal gap is at most 70 units, so
				// grazing the collider's edge does no damage.
				if(_dist <= 70){
					
					_playerScript.sawFishHit(transform.position);
				}
				
			}
		
		
		}
	}
	
	
	
}
