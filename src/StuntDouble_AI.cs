/*
 * Sends the object back to its stored home position, detached from any parent, and switches it and
 * its children off.
 */
using UnityEngine;

[System.Serializable]
public partial class StuntDouble_AI : MonoBehaviour {

	public Vector3 homePosition;
	
	
	public virtual void deactivate_me () {
		transform.parent = null;
		transform.position = homePosition;
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void Main () {}
	
}
