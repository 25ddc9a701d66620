/*
 * Attaches an empty behaviour; Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public partial class TimeLeftUI : MonoBehaviour {

	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {

	}
	
	public virtual void Main () {}
	
}
