/*
 * Runs a four-button volume selector. A click is matched to a button through a physics overlap at
 * the clicked world point. The match resets all four sprites to inactive, lights the chosen one,
 * and sets the static audioVolume and the main camera's AudioSource volume. It also plays a random
 * click sound and saves the choice in PlayerPrefs under "audio volume". Start restores a saved
 * choice for the sprites and audioVolume only; the AudioSource volume is set only in set_button.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioControllerAI : MonoBehaviour
{	public string current_button;
	
	public tk2dSprite button_low;
	public tk2dSprite button_med;
	public tk2dSprite button_high;
	public tk2dSprite button_off;
	
	public AudioClip hammerClick1;
	public AudioClip hammerClick2;
  public static float audioVolume = .5f;
	
	public Camera _cam;
	
	public virtual void  Start ()
	{
		// Defaults to medium when nothing is saved, matching the initial audioVolume of 0.5.
		current_button = "medium";
		
		_cam = Camera.mainCamera;
		
		if(PlayerPrefs.HasKey("audio volume"))
		{
			String vol = PlayerPrefs.GetString("audio volume");
			
			if(vol == "low")
			{
			reset_buttons();
			button_low.spriteId = button_low.GetSpriteIdByName("Audio_LOW_active");
			
			audioVolume = 0.1f;
			
			current_button = "low";
			}
			else if(vol == "medium")
			{
			reset_buttons();
			button_med.spriteId = button_med.GetSpriteIdByName("Audio_MID_active");
			
			audioVolume = 0.5f;
			
			current_button = "medium";
			}
			else if(vol == "high")
			{
			reset_buttons();
			button_high.spriteId = button_high.GetSpriteIdByName("Audio_HIGH_active");
			
			audioVolume = 1f;
			
			current_button = "high";
			}
			else if(vol == "off")
			{
			reset_buttons();
      button_off.spriteId = button_off.GetSpriteIdByName("Audio_OFF_active");
			
			audioVolume = 0f;
			
			current_button = "off";
			}
		}
	}
	
	public virtual void  Update ()
	{
		
		// Clicks are handled only while this object sits left of x = 480.
		if(transform.position.x < 480)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Vector3 clickPos = _cam.ScreenToWorldPoint(Input.mousePosition);
				// Every collider within radius 5 of the click point is passed by GameObject name
				// to set_button. A name that matches no case leaves the state unchanged and only
				// reapplies audioVolume to the AudioSource.
				Collider[] cols = Physics.OverlapSphere(clickPos,5);
				
				foreach(Collider col in cols)
				{
					if(col)
					{
						set_button(col.transform.name);
					}
				}
			}
		}
	}
	
	public virtual void  reset_buttons (){
		button_low.spriteId = button_low.GetSpriteIdByName("Audio_LOW_inactive");
		button_med.spriteId = button_med.GetSpriteIdByName("Audio_MID_inactive");
		button_high.spriteId = button_high.GetSpriteIdByName("Audio_HIGH_inactive");
		button_off.spriteId = button_off.GetSpriteIdByName("Audio_OFF_inactive");
	}
	
	public virtual void  set_button ( String id  ) {
		// Clicking the button that is already active does nothing: no sound plays and nothing is
		// saved.
		if(id != current_button)
		{
		switch(id)
		{
		case "low":
			reset_buttons();
			button_low.spriteId = button_low.GetSpriteIdByName("Audio_LOW_active");
			
			audioVolume = 0.1f;
			
			current_button = "low";
			
			do_hammerSound();
			
			PlayerPrefs.SetString("audio volume","low");
		break;
		
		case "medium":
			reset_buttons();
			button_med.spriteId = button_med.GetSpriteIdByName("Audio_MID_active");
			
			audioVolume = 0.5f;
			
			current_button = "medium";
			
			do_hammerSound();
			PlayerPrefs.SetString("audio volume","medium");
			break;
		
		case "high":
			reset_buttons();
			button_high.spriteId = button_high.GetSpriteIdByName("Audio_HIGH_active");
			
			audioVolume = 1f;
			
			current_button = "high";
			
			do_hammerSound();
			PlayerPrefs.SetString("audio volume","high");
		break;
		
		case "off":
			reset_buttons();
      button_off.spriteId = button_off.GetSpriteIdByName("Audio_OFF_active");
			
			audioVolume = 0f;
			
			current_button = "off";
			
			do_hammerSound();
			PlayerPrefs.SetString("audio volume","off");
		break;
		}
		(_cam.GetComponent(typeof(AudioSource)) as AudioSource).volume = audioVolume;
		}
	}
	
	public virtual void  do_hammerSound (){
		if(_cam)
		{
			// The int overload of Random.Range excludes its max, so clipNumber is 1 or 2, and each
			// value picks one of the two click clips.
			int clipNumber = (Mathf.FloorToInt(UnityEngine.Random.Range(1,3)));
			
			if(clipNumber <= 1) (_cam.GetComponent(typeof(AudioSource)) as AudioSource).PlayOneShot(hammerClick1);
			else if(clipNumber >= 2) (_cam.GetComponent(typeof(AudioSource)) as AudioSource).PlayOneShot(hammerClick2);
		}
	}
}
