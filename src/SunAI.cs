/*
 * Animates a sun while it is shown: each frame it fades the sprite toward opaque white, spins the
 * rays holder and pulses each ray's height from a shared sine counter. After show_me it also
 * follows the island's x position. Start collects the ray children that update_children later
 * scales.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class SunAI : MonoBehaviour {

	public tk2dSprite _sprite;
	public bool _isShowing = true;
	public float counter;
	public GameObject _island;
	public bool _init = true;
	public GameObject _rays;
	public Array child_rays;
	
	
	public virtual void Start () {
		_isShowing = true;
		child_rays = new Array();
		foreach(Transform child in _rays.transform ) {
	        child_rays.push(child);
	    }
	}
	
	public virtual void Update () {
		if(_isShowing){
			counter = Mathf.Sin(Time.time * 2);
			if(!_init){
				var pos = transform.position;
				pos.x = _island.transform.position.x;
				transform.position = pos; 
			}
			_sprite.color = Color.Lerp(_sprite.color, new Color(1,1,1,1), Time.deltaTime * 0.05f);
			_rays.transform.Rotate(0,0,-25 * Time.deltaTime);
			update_children();
		}
	}
	
	public virtual void show_me () {
		_init = false;
		_isShowing = true;
		gameObject.SetActiveRecursively(true);
	}
	
	public virtual void hide_me () {
		_sprite.color = new Color(1,1,1,0);
		_isShowing = false;
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void update_children () {
		for(var i = 0; i < child_rays.length; i++){
			Transform child = (Transform)child_rays[i];
			var scale = child.localScale;
			// The frequency multiplier grows per ray (0.8, 1.6, 2.4 and so on), so rays pulse out
			// of step, each height staying between 0.75 and 1.75.
			scale.y = 1.25f + Mathf.Sin(counter * ((i + 1) * 0.8f)) * 0.5f;
			child.localScale = scale;
		}
	}
	
	public virtual void Main () {}
	
}
