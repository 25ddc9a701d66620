/*
 * The bird that shows while the game scene loads. MainMenuAI.cloudCurtains calls show_me once the
 * curtains close; the bird is kept through the scene load and flies in to the middle of the
 * screen. In the game scene PlayerAI.showNextGoal finds it by name ("loading_bird") and starts
 * hide_me, which flies it off to the right and removes it, so later levels no longer find it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingBirdAI : MonoBehaviour {

	public float _showX = 240;
	public float _showY = 427;
	public float _hideX = 800;
	public bool _showing;

	public virtual void show_me () {
		// Only a root object outlives the load, so the bird leaves its parent first (keeping its
		// place on screen).
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		gameObject.SetActiveRecursively(true);
		_showing = true;
		iTween.MoveTo(gameObject, new Hashtable { { "x", _showX }, { "y", _showY }, { "time", 0.5f }, { "easetype", "easeOutExpo" } });
	}

	public virtual IEnumerator hide_me () {
		if (_showing) {
			_showing = false;
			iTween.MoveTo(gameObject, new Hashtable { { "x", _hideX }, { "time", 0.5f }, { "easetype", "easeInExpo" } });
			yield return new WaitForSeconds(0.5f);
		}
		Destroy(gameObject);
	}
}
