/*
 * On the player object. Turns a drag (press, move, release at least _minDistance screen pixels
 * away) into OnSwipeDown, OnSwipeRight or OnSwipeUp for PlayerAI, which spends a full power gauge.
 * A plain tap sends nothing, so PlayerAI's own tap handling (carrier birds) is left alone; a
 * leftward drag is not used.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SwipeAI : MonoBehaviour {

	public float _minDistance = 50;
	public Vector3 _pressPos;
	public bool _pressed;

	public virtual void Update () {
		if (Input.GetMouseButtonDown(0)) {
			_pressPos = Input.mousePosition;
			_pressed = true;
		}
		if (_pressed && Input.GetMouseButtonUp(0)) {
			_pressed = false;
			Vector3 drag = Input.mousePosition - _pressPos;
			if (drag.magnitude < _minDistance)
				return;
			// The longer axis decides; screen y grows upward.
			if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y)) {
				if (drag.x > 0)
					gameObject.SendMessage("OnSwipeRight", SendMessageOptions.DontRequireReceiver);
			}
			else if (drag.y > 0)
				gameObject.SendMessage("OnSwipeUp", SendMessageOptions.DontRequireReceiver);
			else
				gameObject.SendMessage("OnSwipeDown", SendMessageOptions.DontRequireReceiver);
		}
	}
}
