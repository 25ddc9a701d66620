/*
 * Moves a score tally toward the fixed point (240, 830, 0) by ten times the remaining offset per
 * second, so it slows as it gets closer. Within 0.25 units it adds _value to the player's score
 * and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public partial class TallyAI : MonoBehaviour {

	public GameObject _player;
	public int _value = 200;
	
	
	public virtual void Start () {
		_player = GameObject.FindGameObjectWithTag("player_holder");
	}
	
	public virtual void Update () {
		var dir = new Vector3(240,830,0) - transform.position;
		transform.Translate(dir * 10 * Time.deltaTime);
		if(Vector3.Distance(transform.position, new Vector3(240,830,0)) < 0.25f){
			((PlayerAI)_player.GetComponent(typeof(PlayerAI))).score_up(_value);
			Destroy(gameObject);
		}
	}
	
	public virtual void Main () {}
	
}
