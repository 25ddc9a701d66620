/*
 * Drives a shark that swims back and forth near the surface and stalks the player's boat. Once it
 * has stayed within 155 x units of the boat for over two seconds while the boat's _animals holds
 * at least one entry, it may leap up and bite. Update picks one behaviour per frame from the
 * flags: it does nothing while paused, swims off screen after a level win, parks underwater while
 * inactive, spins the bones while dead, and drifts with random turns while wandering. Otherwise
 * Update only moves the shark vertically toward _targetY. The chance_attack and bombHit coroutines
 * run attacks and deaths by changing _isWandering, _isDead, _targetY and attackSpeed over time,
 * and Update follows those values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]

public class SharkAI : MonoBehaviour {

	public tk2dAnimatedSprite _sprite; 
	public tk2dSprite _turnSprite; 
	public tk2dSprite _bones; 
	
	public bool _isActive;
	public bool _isWandering = true; 
	public float _wanderTime; 


	public int _attemptAttack; 

	public float _xdist_to_boat; 
	public float max_distance; 
	public float _inRange_start; 
	public float time_inRange; 




	public GameObject boat; 
	
	
	
	

	public PlayerAI boatScript; 
	public float _targetX = 680; 
	public float _targetY; 
	
	public bool _gameIsPaused; 
	public AudioClip sharkWarningSound; 
	
	
	public AudioClip bite; 

	
	public float audioDelay; 
	
	public float attackSpeed; 
	
	public bool _isDead; 
	public float deathSpeed = -50; 
	
	
	
	//ROAR
	public bool _okToPlayCrowd = true;
	public AudioClip crowd_groan1; 
	public AudioClip crowd_groan2; 
	public bool ok_to_turn = true; 
	
	
	public float _turnDelay; 
	public float _surfaceY; 
	
	
	
	// Use this for initialization
	public void Start () {
	
	
			
			// This is the gap between the four bites in bite_sound: 0.05 s on Android and 0.15 s
			// elsewhere.
			if(PlayerAI.onAndroid){audioDelay = 0.05f;} else{audioDelay = 0.15f;}
			_turnSprite.gameObject.active = false; 
			_surfaceY = 95; 
			
			_targetY = _surfaceY;
			
			// The collider stays off while wandering and is enabled only during a bite in
			// chance_attack or when make_red brings it back.
			_sprite.collider.enabled = false; 
			
			_wanderTime = Time.time + 15;
			
			boatScript = boat.GetComponent<PlayerAI>();
			
			_turnDelay = Time.time; 
	}

	public void OnPauseGame(){
		_gameIsPaused=true;
	}
	
	public void OnResumeGame(){
		_gameIsPaused=false;
	}
	
	
	public void activate_me(){
		
		gameObject.active = true; 
		_sprite.gameObject.active = true; 
		
		_bones.gameObject.active = false; 
		
		_isActive = true; 
				//get started
			if(transform.position.x < 240){
				// The swim direction comes from the current x: left of 240 heads to 680 facing
				// right, otherwise the shark heads to -400 facing left.
				_targetX = 680;
				_sprite.scale = new Vector3(1,1,1);
			
			} else{
				_targetX = -400;
				_sprite.scale = new Vector3(-1,1,1);
			}
		
		
	}
	
	public void deactivate_me(){
		gameObject.SetActiveRecursively(false);
		_isActive = false; 
	}
	


	public IEnumerator bombHit(){
	iTween.Stop(_sprite.gameObject);
	_isWandering = false;
	// This is skipped when the shark is already dead, so a second hit doesn't restart the
	// sequence. The upward deathSpeed of 20 starts the spinning fall that Update's dead branch
	// plays. After 6 seconds the shark is placed at x 700 as a wandering sprite rising toward y
	// 50.
	if(_isDead == false){
		
		
		deathSpeed = 20; 
			rigidbody.isKinematic = true; 
		_isDead = true; 
	
		_bones.gameObject.active = true; 
		
		_sprite.gameObject.active = false; 
	attackSpeed = 6; 
	_targetY = 400; 
	
	yield return new WaitForSeconds(1);
	
	_targetY = -120; 
	
	yield return new WaitForSeconds(5);
	
	_isDead = false; 
	_isWandering = true; 
	
	
	_okToPlayCrowd = true; 
	Vector3 _pos = transform.position;
	_pos.x = 700; 
	transform.position = _pos;
	
	_targetY = 50; 
	
	_bones.gameObject.active = false; 
	
		_sprite.gameObject.active = true; 
		_sprite.StopAndResetFrame();
	


	
	
	
	rigidbody.isKinematic = false; 
	attackSpeed = 4; 
	}
	
	
	
	}
	

	public IEnumerator make_red(){
		if(_okToPlayCrowd == true){
			_okToPlayCrowd = false; 
			// Integer Random.Range(0,2) returns 0 or 1, so each groan is equally likely, and
			// _okToPlayCrowd stops further groans until an attack or death sets it again.
			var _randomRoar = Mathf.FloorToInt(Random.Range(0,2));
			if(_randomRoar == 0){
				boatScript.play_sound(crowd_groan1);
			} else{
				boatScript.play_sound(crowd_groan2);
			}
		
		}
		
		// Blinks the collider off for 0.15 s.
		_sprite.collider.enabled = false; 
		yield return new WaitForSeconds(0.15f);
		
		_sprite.collider.enabled = true; 
	}
	
	public void Update () {
		
		if(_gameIsPaused == false){
		
			if(PlayerAI._levelWon == false){
				if(_isActive == true){
				

					if(_isDead == false){
			
					if(_isWandering == true){
				
						//change dir randomly
						if(Time.time > _turnDelay){
							// Once the turn delay has passed, this rolls 1–1999: 1–4 turns left
							// and 1996–1999 turns right, about 4 frames in 2000 for each.
							var _chance = Random.Range(1,2000); 
							if(_chance < 5){
								//change left
								if(_targetX > 1){
									// The turn animation plays only when the target was on the
									// right, but the target moves left either way.
									StartCoroutine(turn_left());
									ok_to_turn = false; 
								}
								
								// Integer Random.Range(1,2) gives 1, so the next turn roll is one
								// second away.
								_turnDelay = Time.time + Random.Range(1,2);
						
								_targetX = -200; 
							} else if(_chance > 1995){
								if(_targetX < -1){
									StartCoroutine(turn_right());
									ok_to_turn = false; 
								}
								_turnDelay = Time.time + Random.Range(1,2);
						
								_targetX = 680; 
							}
						}
						
						
						Vector3 _pos = transform.position;
						// The small factor gives a slow glide: at 60 frames per second each frame
						// covers about 0.4% of the remaining x gap.
						_pos.x = Mathf.Lerp(transform.position.x,_targetX,Time.deltaTime * 0.25f);
						transform.position = _pos;
						_pos = transform.position;
						_pos.y = Mathf.Lerp(transform.position.y,_targetY,Time.deltaTime * 2);
						transform.position = _pos;
						// Eases the sprite back to level after an attack tilt.
						_sprite.transform.rotation = Quaternion.Lerp(_sprite.transform.rotation,Quaternion.Euler(0,0,0),Time.deltaTime * 10);
						
					
						//get dist from boat
						_xdist_to_boat = Mathf.Abs(transform.position.x - boat.transform.position.x);
				if(_xdist_to_boat < 155){
					
					// _inRange_start is reset on every frame the shark is out of range, so this
					// measures continuous time within 155 units.
					time_inRange = Time.time - _inRange_start; 
					
					if(time_inRange > 2){
						
						if(boatScript._animals.length >= 1){
							StartCoroutine(chance_attack());
						
							// Restarting the timer means the next attack roll needs another two
							// seconds in range, whether or not this one attacks.
							_inRange_start = Time.time; 
									
						}
					
					
					}
					
					
					
				} else{
					_inRange_start = Time.time; 
				
				
				}
						
				} else{
				
						Vector3 _pos = transform.position;
						// While the shark is attacking only its height moves, at attackSpeed: 8
						// for the rise and 4 after the bite.
						_pos.y = Mathf.Lerp(transform.position.y,_targetY,Time.deltaTime * attackSpeed);
						transform.position = _pos;
				}
				
				} else{
					//is dead
					_bones.color = new Color(Random.value,Random.value,Random.value,1); 
					
					
					Vector3 _pos = transform.position;
					// deathSpeed is added per frame without deltaTime and falls by 70 per second,
					// so the bones jump up and then drop faster and faster.
					_pos.y += deathSpeed; 
					transform.position = _pos;
					
					
					//rotate
					transform.Rotate(0,0,850 * Time.deltaTime);
					
					deathSpeed -= 70 * Time.deltaTime; 
				
				
				}
				} else{
				//not active
				
					//get ready to attack
						if(transform.position.x < 240){
							//target is -
							_targetX = -600;
							// An inactive shark is held at y 50 and drifts toward an off-screen x
							// on the side it is already on, facing that way.
							_sprite.scale = new Vector3(-1,1,1);
						} else{
						_targetX = 700; 
						
							_sprite.scale = new Vector3(1,1,1);
						}
						
						
						//set correct rotation 
						var _rot = _sprite.transform.localRotation;
						_rot.z = 0; 
						_sprite.transform.localRotation = _rot;
						
						
						//underwater
						Vector3 _pos = transform.position;
						_pos.y = 50; 
						transform.position = _pos;
						
						//passby ???
						_pos = transform.position;
						_pos.x = Mathf.Lerp(transform.position.x,_targetX,Time.deltaTime * 1);
						transform.position = _pos;
						
				
				}
				} else{
					//see if right or left side 
					//move there quickly
						//move off screen 
						
						if(_sprite.scale == new Vector3(1,1,1)){
							Vector3 _pos = transform.position;
							// After a level win the shark leaves toward the side it faces, heading
							// for x 1200 on the right or -1200 on the left.
							_pos.x = Mathf.Lerp(transform.position.x,1200,Time.deltaTime * 0.5f); 
							transform.position = _pos;
						} else{
							Vector3 _pos = transform.position;
							_pos.x = Mathf.Lerp(transform.position.x,-1200,Time.deltaTime * 0.5f); 
							transform.position = _pos;
						
						}
				
				}
			}
	
	
	
	}
	
	//turn left or right
	public IEnumerator turn_left(){
		// Flips the main sprite and shows the turn sprite for 0.1 s instead. ok_to_turn, which
		// Update clears after starting this, comes back two seconds later.
		_sprite.scale = new Vector3(-1,1,1);
		
	
		
	_sprite.gameObject.active = false; 
	
	
	_turnSprite.scale = new Vector3(1,1,1);
	
	_turnSprite.gameObject.active = true; 
	
	yield return new WaitForSeconds(0.1f);
	
	
	_turnSprite.gameObject.active = false; 
	
	
	_sprite.gameObject.active = true; 
	
	
	yield return new WaitForSeconds(2);
	
	ok_to_turn = true; 
	}
	
	public IEnumerator turn_right(){
	// Mirrors turn_left, with the facing and the turn-sprite scale reversed.
	_sprite.scale = new Vector3(1,1,1);
	
	
	
	_sprite.gameObject.active = false; 
	
	
	
	
	
	_turnSprite.scale = new Vector3(-1,1,1);
	
	_turnSprite.gameObject.active = true; 
	
	yield return new WaitForSeconds(0.1f);
	
	
	_turnSprite.gameObject.active = false; 
	
	
	_sprite.gameObject.active = true; 
	
	
	yield return new WaitForSeconds(2);
	
	ok_to_turn = true; 
	
	
	}
	
	//chance to attack 
	public IEnumerator chance_attack(){
		// Values 801–1999 attack, about 60% of rolls; any other roll does nothing and wandering
		// goes on.
		var _randomAttack = Random.Range(0,2000);
	
		
		
		if(_randomAttack > 800){
			warning_sound(); 
			attackSpeed = 8; 
			
			_isWandering = false; 
			// Leaving wander mode with a target of y -20 hands vertical motion to Update's attack
			// branch, at speed 8.
			_targetY = -20; 
			//face boat
			if(transform.position.x < boat.transform.position.x){
				// The shark is left of the boat, so it faces right and tilts to 70 degrees before
				// the leap.
				_sprite.scale = new Vector3(1,1,1);
				//set rotation
				iTween.RotateTo(_sprite.gameObject, new Vector3(0,0,70), 0.15f);
			
				yield return new WaitForSeconds(1);
				
				// This is an integer range, so the leap aims for a y of 100–149.
				_targetY = Random.Range(100,150);
				
			
			//play attack 
				
				_sprite.Play();
				
				_sprite.collider.enabled = true; 
				
				StartCoroutine(bite_sound());
				
				// The waits are skipped once _isDead is set, so the rest of the sequence runs
				// without pausing.
				if(_isDead == false){
					yield return new WaitForSeconds(0.65f);
				}
				attackSpeed = 4; 
			
				_targetY = -120; 
					
						
				_sprite.StopAndResetFrame();
				
				
				
				//set back to wanderf
				if(_isDead == false){
					yield return new WaitForSeconds(4);
				}
					
					
				_isWandering = true; 
					
					
				//set on other side
					
				_okToPlayCrowd = true; 
					
				Vector3 _pos = transform.position;
				// Places the shark off the left edge, then it rises to the surface and wanders
				// again with its collider off.
				_pos.x = -600; 
				transform.position = _pos;
					
				_targetY = _surfaceY; 
				_sprite.collider.enabled = false; 
				yield return new WaitForSeconds(1);
				
				
				
					
					
			} else{
				
				//face left 
				_sprite.scale = new Vector3(-1,1,1);
				
				// The shark is right of or level with the boat, so it faces left and tilts to -70
				// degrees, mirroring the other branch.
				iTween.RotateTo(_sprite.gameObject, new Vector3(0,0,-70), 0.15f);
				
				
				
				//set y target 
			if(_isDead == false){
					yield return new WaitForSeconds(1);
				_targetY = Random.Range(100,150);
				}
				
				
				//play attack 
				
				_sprite.collider.enabled = true; 
				_sprite.Play();
				
				
				StartCoroutine(bite_sound());
				
				// In this branch the drop, the reset and the placement at x 700 happen only while
				// the shark isn't dead.
				if(_isDead == false){
					yield return new WaitForSeconds(0.65f);
					attackSpeed = 4; 
					
						_targetY = -120; 
					
						_sprite.StopAndResetFrame();
				
				}
				
		
				//set back to wander near end of anim
				if(_isDead == false){
					yield return new WaitForSeconds(4);
					
					_isWandering = true; 
					
					_okToPlayCrowd = true; 
					
					Vector3 _pos = transform.position;
					_pos.x = 700; 
					transform.position = _pos;
					
					_targetY = _surfaceY; 
					
					_sprite.collider.enabled = false; 
					yield return new WaitForSeconds(1);
				}
				
				
			}
		}
	
	
	}
	
	//sounds 
	public void warning_sound(){
		boatScript.play_sound(sharkWarningSound);
	}
	
	public IEnumerator bite_sound(){
		// Plays the bite four times, audioDelay apart.
		boatScript.play_sound(bite);
		yield return new WaitForSeconds(audioDelay);
		
		boatScript.play_sound(bite);
		
		yield return new WaitForSeconds(audioDelay);
		
		boatScript.play_sound(bite);
		
		
		yield return new WaitForSeconds(audioDelay);
		
		boatScript.play_sound(bite);
	
	
	}
	
}
