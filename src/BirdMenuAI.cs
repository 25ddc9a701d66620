/*
 * Runs a title-screen bird group: after a one-second delay it slides itself into place with
 * iTween, spawns a row of title birds with staggered start delays, and bobs the group while
 * _showing is true. hide_me slides the group away, and iTween's completion callback then calls
 * kill_me, which stops the bobbing and deactivates the object. reset_birds works on the list that
 * Start creates and make_title_birds fills.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BirdMenuAI : MonoBehaviour
{
	public float counter;
	public GameObject _birdGroup;
	public bool _showing = true;
	public GameObject _titleBird;
	public ArrayList _titleBirds;

	public virtual IEnumerator Start ()
	{
		_titleBirds = new ArrayList ();
		yield return new WaitForSeconds (1);
		show_me ();
		make_title_birds ();
	}

	public virtual void  Update ()
	{
		if (_showing) {
			counter += 2 * Time.deltaTime;
			Vector3 position = _birdGroup.transform.localPosition;
			// Adds a sine term to the current height each frame, so the group drifts up and down
			// around where it sits; counter advances 2 radians per second, about one cycle every
			// 3.1 seconds.
			position.y = (_birdGroup.transform.localPosition.y + (Mathf.Sin (counter) * 0.05f));
			_birdGroup.transform.localPosition = position;
		}
	}

	public virtual void show_me ()
	{
		Hashtable hashtable = new Hashtable ();
		hashtable.Add ("x", 0);
		hashtable.Add ("isLocal", true);
		hashtable.Add ("time", 4);
		iTween.MoveTo (gameObject, hashtable);
		_showing = true;
	}

	public virtual void hide_me ()
	{
		Hashtable hashtable = new Hashtable ();
		hashtable.Add ("x", 600);
		hashtable.Add ("time", 1);
		hashtable.Add ("easetype", "easeInExpo");
		hashtable.Add ("oncomplete", "kill_me");
		iTween.MoveTo (gameObject, hashtable);
	}

	public virtual void kill_me ()
	{
        _showing = false;
        gameObject.SetActiveRecursively(false);
	}

	public virtual void make_title_birds ()
	{
		ArrayList arrayList = new ArrayList (new object[] {
			"n",
			"o",
			"a",
			"h",
			"s",
			"a2",
			"r",
			"k"
		});
		float delay = 0;
		// Delays run 0, 0.5, 1, 1.5 and 2, then the extra 0.8 after the fifth bird gives 3.3, 3.8
		// and 4.3 for the last three.
		for (int i = 0; i < arrayList.Count; i++) {
			GameObject bird = (GameObject)UnityEngine.Object.Instantiate (_titleBird, Vector3.zero, Quaternion.identity);
			bird.transform.parent = transform;
			bird.transform.localPosition = new Vector3 (350, 250, 1);
			TitleBirdAI titleBird = (TitleBirdAI)bird.GetComponent (typeof(TitleBirdAI));
			titleBird.init (delay, (string)arrayList [i]);
			delay += 0.5f;
			if (i == 4) {
				delay += 0.8f;
			}
			if (i == 7) {
				titleBird._isLastBird = true;
			}
			_titleBirds.Add (bird);
		}
	}

	public virtual void reset_birds ()
	{
		for (int i = 0; i < _titleBirds.Count; i++) {
			GameObject bird = (GameObject)_titleBirds [i];
			((TitleBirdAI)bird.GetComponent (typeof(TitleBirdAI))).reset_me ();
		}
	}

}
