/*
 * Drives one title-screen bird that carries a letter. Start shows one of three coloured animations
 * and recolours the letter every 0.75 seconds, and init or reset_me schedule when the bird leaves.
 * Update waits until that time passes, then flies the bird left with a sine bob and tilt, and
 * moves it back to (350, 250) once it passes x -700. A bird flagged _isLastBird sends
 * OnTitleBirdsDone to every GameObject when it crosses x -396.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class TitleBirdAI : MonoBehaviour {

	public GameObject _birdGroup;
	public tk2dSprite _letter;
	public float counter;
	public float _speed;
	public bool _isFlying = false;
	public bool _isWaiting;
	public float _delay;
	public float _myDelay;
	
	public tk2dAnimatedSprite anim_blue;
	public tk2dAnimatedSprite anim_red;
	public tk2dAnimatedSprite anim_yellow;
	
	public bool _isLastBird;
	public GameObject _mainMenu;
	public bool ok_to_call = true;
	
	
	
	public virtual IEnumerator Start () {
		_mainMenu = GameObject.Find("MainMenu");
		
		anim_yellow.gameObject.active = false;
		anim_red.gameObject.active = false ;
		anim_blue.gameObject.active = false;
		
		// Integer Range excludes 3, so variant is 0, 1 or 2 and exactly one colour variant is shown.
		var variant = Mathf.FloorToInt(Random.Range(0,3));
			
		if(variant == 0)anim_yellow.gameObject.active = true;
		else if(variant == 1)anim_red.gameObject.active = true;
		else anim_blue.gameObject.active = true;
		
		
		_isFlying = false;
		_speed = 220;
		counter = Random.Range(0.5f,10f);
		// Start runs as a coroutine, so this endless loop yields between steps instead of
		// blocking, and it ends only when the object is disabled or destroyed.
		while(true){
			yield return new WaitForSeconds(0.75f);
			_letter.color = new Color(Random.value,Random.value,Random.value,1);
		}
	}
	
	/// <summary>
	/// Both "a" and "a2" select the _A sprite, and any unmatched key leaves the sprite as it was.
	/// The flight is then scheduled _myDelay seconds after now.
	/// </summary>
	public virtual void init (float delay, string letter) {
		_myDelay = delay;
		switch(letter){
			case "n" :
				_letter.spriteId = _letter.GetSpriteIdByName("_N");
				break;
			case "o" :
				_letter.spriteId = _letter.GetSpriteIdByName("_O");
				break;
			case "a" :
				_letter.spriteId = _letter.GetSpriteIdByName("_A");
				break;
			case "h" :
				_letter.spriteId = _letter.GetSpriteIdByName("_H");
				break;
			case "s" :
				_letter.spriteId = _letter.GetSpriteIdByName("_S");
				break;
			case "a2" :
				_letter.spriteId = _letter.GetSpriteIdByName("_A");
				break;
			case "r" :
				_letter.spriteId = _letter.GetSpriteIdByName("_R");
				break;
			case "k" :
				_letter.spriteId = _letter.GetSpriteIdByName("_K");
				break;
		}
		
		
		_delay = Time.time + _myDelay;
		counter = 0;
		_isWaiting = true;
	}
	
	public virtual void reset_me () {
		_delay = Time.time + _myDelay;
		counter = 0;
		_isWaiting = true;
		ok_to_call = true;
	}
	
	
	public virtual void Update () {
		if(_isFlying){
			counter += 5 * Time.deltaTime;
			transform.Translate(-_speed * Time.deltaTime, Mathf.Sin(counter) * 0.25f, 0);
			_birdGroup.transform.localRotation = Quaternion.Euler(0,0,Mathf.Sin(counter) * 4);
			
			 
			// ok_to_call limits the broadcast to once per flight, even though the bird stays past
			// -396 for many frames; reset_me sets it again.
			if(_isLastBird) if(transform.localPosition.x < -396 && ok_to_call){
				ok_to_call = false;
				title_birds_are_done();
			}
			if(transform.localPosition.x < -700){
				counter = 0;
				var pos = transform.localPosition;
				pos.x = 350;
				pos.y = 250;
				transform.localPosition = pos;
				_isFlying = false;
			}
		}else{
			if(_isWaiting) if(Time.time > _delay){
				// Pushing _delay far into the future stops this wait from firing again after the
				// bird is moved back, so only init or reset_me can start another flight.
				_delay = 500000;
				_isFlying = true;
			}
		}
	}
	
	public virtual void title_birds_are_done () {
		foreach(GameObject obj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))){
			obj.SendMessage("OnTitleBirdsDone",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void Main () {}
	
}
