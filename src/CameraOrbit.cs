/*
 * Drives an orbit camera in LateUpdate. Each frame it adds axis input to the stored yaw and pitch,
 * clamps the pitch, and scales zoom from the scroll wheel. It then places the camera back from the
 * target along the rotated forward axis, raised by targetHeight. Start must run first, because it
 * seeds yaw and pitch from the transform's angles and caches the transform that LateUpdate writes
 * through. The target must be assigned before LateUpdate runs.
 */
using System;
using UnityEngine;


[Serializable]
public class CameraOrbit : MonoBehaviour
{

	// the transform of the player character that the camera will look at and orbit around.
	public Transform target;
	
	// the height our camera will look at, above the players feet.
	public float targetHeight = 12.0f;
	
	// default distance of the camera from the player.
	public float distance = 5.0f;
	
	// farthest the camera can be adjusted by the player.
	public float maxDistance = 20.0f;
	
	// closest the camera can be adjusted by the player.
	public float minDistance = 2.5f;
	
	// how fast the player can change the camera yaw with Input.GetAxis().
	public float yawSpeed = 250.0f;
	
	// how fast the player can change the camera pitch with Input.GetAxis().
	public float pitchSpeed = 120.0f;
	
	// used to store yaw when manipulating camera.
	private float yaw = 0.0f;
	
	// how far down the camera can look.
	public float pitchMinLimit = -20.0f;
	
	// used to store pitch when manipulating camera.
	private float pitch = 0.0f;
	
	// how high the camera can look upwards.
	public float pitchMaxLimit = 80.0f;
	
	// how fast the camera will zoom in and out with Input.GetAxis("Mouse ScrollWheel").
	public float zoomRate = 20.0f;

  //For Efficiency
	private Transform _transform;
	
	// at start, initialize the camera's properties.
	public virtual void  Start ()
	{
		// request a higher target framerate.
		Application.targetFrameRate = 200;
	
		// store the initial angle of the camera.
		// this will be modified and used during the apply phase of our controller script.
		Vector3 angles = transform.eulerAngles;
		// Yaw comes from the Y euler angle and pitch from X, matching the Quaternion.Euler(pitch,
		// yaw, 0) order used in LateUpdate.
		yaw = angles.y;
		pitch = angles.x;
		_transform = this.transform;
		
		// set the default distance.
		distance = minDistance;
	}
	
	// update camera position after all controller scripts have finished.
	public virtual void  LateUpdate ()
	{
		// adjust the yaw and pitch based on user input as captured by Input.GetAxis().
		yaw += Input.GetAxis("Horizontal") * yawSpeed;
		// Unlike the zoom below, this step is not scaled by Time.deltaTime, so each frame adds the
		// axis value times the full yawSpeed or pitchSpeed.
		pitch -= Input.GetAxis("Vertical") * pitchSpeed;
		
		// clamp the pitch value so the player can only look below or above the character to a certain degree.
		pitch = ClampAngle(pitch, pitchMinLimit, pitchMaxLimit);
		
		// adjust the distance based on user input using Input.GetAxis()
		// the zoom step is scaled by the current distance.
		distance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate* Mathf.Abs(distance);
		// Example: with distance 10, zoomRate 20, scroll 0.1 and deltaTime 0.02, the step is
		// 0.1*0.02*20*10 = 0.4, which gives 9.6 before clamping to minDistance..maxDistance.
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		
		// build a rotation quaternion based on the settings accumulated above.
		rotation = Quaternion.Euler(pitch, yaw, 0);
		
		// determine a new position for the camera.
		position = target.position - (rotation * Vector3.forward * distance + new Vector3(0, -targetHeight, 0));
		
		// apply the rotation and position to the camera.
		_transform.rotation = rotation;
		_transform.position = position;
	}
	
	/// <summary>
	/// Wraps an angle by at most one turn when it lies beyond ±360, then clamps it. For example,
	/// 370 becomes 10 and stays 10 with limits -20..80, while 450 becomes 90 and clamps to 80.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
	
	/// <summary>
	/// These are rewritten in full every LateUpdate and carry no state between frames.
	/// </summary>
	private Quaternion rotation;
	private Vector3 position;
}
