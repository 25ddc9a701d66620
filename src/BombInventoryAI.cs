/*
 * Counts collected bombs and shows a button with the count. A click in the bottom-left world area
 * spends every bomb at once by sending drop_bomb to every GameObject in the scene.
 */
using UnityEngine;

[System.Serializable]
public class BombInventoryAI : MonoBehaviour
{
	public tk2dTextMesh _textMesh;

	public tk2dSprite _buttonSprite;

	public int bomb_count;

	public Camera _cam;

	public virtual void  Start ()
	{
		_cam = Camera.mainCamera;
		_buttonSprite.gameObject.active = false;
	}

	public virtual void  Update ()
	{
		Vector3 tapPos = _cam.ScreenToWorldPoint (Input.mousePosition);
		if (Input.GetMouseButtonDown (0) && bomb_count >= 1) {
			// The click counts only when both world x and world y are below 60.
			if (!(tapPos.x >= 60) && !(tapPos.y >= 60)) {
				use_bomb ();
			}
		}
	}

	public virtual void  add_bomb ()
	{
		bomb_count++;
		_buttonSprite.gameObject.active = true;
		_textMesh.text = bomb_count.ToString ();
		_textMesh.Commit ();
		_buttonSprite.color = new Color (1f, 1f, 1f, 1f);
	}

	public virtual void  use_bomb ()
	{
		_buttonSprite.gameObject.active = false;
		// One use clears the whole count, not just one bomb.
		bomb_count = 0;
		object[] objects = UnityEngine.Object.FindObjectsOfType (typeof(GameObject));
		for (int i = 0; i < objects.Length; i++) {
			((GameObject)objects [i]).SendMessage ("drop_bomb", SendMessageOptions.DontRequireReceiver);
		}
	}

}
