/*
 * Moves toward the fixed point (0, 10, 0) by ten times the remaining offset per second. Within
 * 0.25 units it credits _value to the PlayerAI on the player_holder object and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public partial class TallyHeartAI : MonoBehaviour {

	public GameObject _player;
	public int _value = 200;
	
	
	public virtual void Start () {
		_player = GameObject.FindGameObjectWithTag("player_holder");
	}
	
	public virtual void Update () {
		var dir = new Vector3(0,10,0) - transform.position;
		transform.Translate(dir * 10 * Time.deltaTime);
		if(Vector3.Distance(transform.position, new Vector3(0,10,0)) < 0.25f){
			((PlayerAI)_player.GetComponent(typeof(PlayerAI))).score_up(_value);
			Destroy(gameObject);
		}
	}
	
	public virtual void Main () {}
	
}
