/*
 * Plays an entrance animation on demand: show_me slides the object in from the left with a tilt,
 * and when that tween ends iTween calls rubber_bounce, which springs the tilt back to upright.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class StumpAI : MonoBehaviour {

	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void show_me () {
		var pos = transform.localPosition;
		pos.x = -200;
		transform.localPosition = pos;
		transform.rotation = Quaternion.Euler(0, 0, 15);
	    // The oncomplete value must match the rubber_bounce method name exactly, because iTween
	    // calls it by name on this object.
	    iTween.MoveTo(this.gameObject, new Hashtable { { "x", 0 }, { "isLocal", true }, { "time", 0.15f }, { "easetype", "linear" }, { "oncomplete", "rubber_bounce" } });
	}
	
	public virtual void rubber_bounce () {
	    transform.rotation = Quaternion.Euler(0, 0, -15);
	    iTween.RotateTo(this.gameObject, new Hashtable { { "x", 0 }, { "y", 0 }, { "z", 0 }, { "isLocal", true }, { "time", 0.45f }, { "easetype", "easeOutElastic" }, { "delay", 0.02f } });
	}
	
	public virtual void Main () {}
	
}
