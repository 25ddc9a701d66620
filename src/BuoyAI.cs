/*
 * Shows a level number on a buoy. After show_buoy places it at x = -10, it drifts right at 3 units
 * per second while its mesh bobs and rocks, and it stops at x = 10 after about 6.7 seconds.
 */
using UnityEngine;

[System.Serializable]
public class BuoyAI : MonoBehaviour
{
	public tk2dTextMesh _textMesh;

	public bool _isAnimating;

	public GameObject _mesh;

	public float count;

	public float speed;

	public virtual void  Start ()
	{
		speed = 3f;
	}

	public virtual void  show_buoy ( int level  )
	{
		_textMesh.text = level.ToString ();
		_textMesh.Commit ();
		Vector3 position = transform.position;
		position.x = -10;
		transform.position = position;
		_isAnimating = true;
	}

	public virtual void  Update ()
	{
		if (_isAnimating) {
			count += Time.deltaTime * 3f;
			_mesh.transform.Translate (0, Mathf.Sin (count) * 0.0006f, 0);
			_mesh.transform.Rotate (0, 0, Mathf.Sin (count) * 0.03f);
			transform.Translate (speed * Time.deltaTime, 0, 0);
			if (!(transform.position.x < 10)) {
				_isAnimating = false;
			}
		}
	}

}
