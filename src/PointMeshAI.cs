/*
 * Shows floating score text: show_score sets the digits, places the mesh at pos and allows 0.5 s,
 * then Update lifts it 250 units per second until that time passes and hide parks it at x = -1000.
 */
using System;
using UnityEngine;

[Serializable]
public class PointMeshAI : MonoBehaviour
{
	public float _delay;

	public bool _showing;

	public tk2dTextMesh _mesh;

	public virtual void Start()
	{
	}

	public virtual void OnGameStart()
	{
		// Clears any pending display; while _showing is false, Update returns before reading
		// _delay.
		_delay = Time.time + 10000000;
		_showing = false;
	}

	public virtual void Update()
	{
		if (!_showing)
		{
			return;
		}
		
		Vector3 position = transform.position;
		position.y = transform.position.y + (250 * Time.deltaTime);
		transform.position = position;
		if (!(Time.time <= _delay))
		{
			hide();
		}
	}

	public virtual void hide()
	{
		_showing = false;
		Vector3 position = transform.position;
		position.x = -1000;
		transform.position = position;
	}

	public virtual void show_score(int points, Vector3 pos)
	{
		_mesh.text = points.ToString();
		_mesh.Commit();
		transform.position = pos;
		_delay = Time.time + 0.5f;
		_showing = true;
	}
}
