/*
 * Moves a barrel bomb through four states. It rests dead and parked off-screen, then falls under a
 * rigidbody velocity set in FixedUpdate. It can ride the boat as its child, sliding and rolling
 * with the boat's tilt. After sliding more than 65 local units it detaches and drops toward the
 * water. drop_bomb places it 900 high above the boat's x. Hitting a shark trigger starts that
 * shark's bombHit coroutine and resets the barrel. Start parks it dead, so nothing moves until
 * drop_bomb.
 */
using System;
using UnityEngine;

[Serializable]
public class BarrelBombAI : MonoBehaviour
{
	
	public float speed;
	public float hspeed;
	
	public GameObject boat;
	
	public bool onBoat;
	public bool fallingToWater;
	
	public bool _isDead = true;
	
	// Use this for initialization
	public virtual void  Start ()
	{
	boat = GameObject.Find("_Boat");
		
	speed = 0;
	reset();
	
	}
	
	public virtual void activate (float posx){
		 transform.position = new Vector3(posx,900,-75);
		 _isDead = false;
	}
	
	public virtual void drop_bomb (){
		Debug.LogError("droping the bomb");
		activate(boat.transform.position.x);
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		if(!_isDead)
		{
			if(!fallingToWater)
			{
			// Speed becomes 2000 per second more negative. FixedUpdate applies it as the
			// rigidbody's y velocity while the barrel is off the boat.
			speed -= 2000*Time.deltaTime;
			
			// With a factor of deltaTime*0.0001, this lerp barely decays hspeed from one frame to
			// the next.
			hspeed = Mathf.Lerp(hspeed,0,Time.deltaTime*.0001f);
			
			if(onBoat)
			{
				Vector3 localPos = transform.localPosition;
				localPos.x = transform.localPosition.x+hspeed;
				transform.localPosition = localPos;
				transform.Rotate(0,0,hspeed * -3);
				// Past 65 local units from the boat's origin, the barrel unparents and switches to
				// the falling-to-water motion in FixedUpdate.
				if(Mathf.Abs(transform.localPosition.x) > 65)
				{
				transform.parent = null;
				speed = 0;
				fallingToWater = true;
				}
				
				// rotation.z is the quaternion's z component, not an angle in degrees; its sign
				// sets which way hspeed is pushed.
				hspeed -= boat.transform.rotation.z * 30 * Time.deltaTime;
			}
			else
			{
				Vector3 newPos = transform.position;
				newPos.x = transform.position.x+hspeed;
				transform.position = newPos;
			}
			}
			
			if(transform.position.y < -100) reset();
			
		}
	}
	
	public virtual void  FixedUpdate (){
		if(!_isDead)
		{
			if(!onBoat)
			{
			Vector3 velocity = rigidbody.velocity;
			velocity.y = speed;
			rigidbody.velocity = velocity;
			}
			else if(fallingToWater)
			{
			Vector3 newPos = transform.position;
			newPos.y = transform.position.y-speed;
			transform.position = newPos;
			newPos = transform.position;
			newPos.x = transform.position.x+(hspeed*2);
			transform.position = newPos;
			
			transform.Rotate(0,0,hspeed * -8);
			
			speed+= 25*Time.deltaTime;
			}
		}
	}
	
	public virtual void  OnCollisionEnter ( Collision  col  ){
			if(col.transform.tag == "Player")
			{
				if(!onBoat)
				{
					// Attaching requires a y velocity above +5000. Any other hit falls through to
					// the bounce below.
					if(rigidbody.velocity.y > 5000)
					{
						onBoat = true;
						rigidbody.isKinematic = true;
						transform.parent = boat.transform;
						Vector3 newPos = transform.position;
						// After parenting, the barrel is snapped 20.5 units above the first
						// contact point.
						newPos.y = col.contacts[0].point.y+20.5f;
						transform.position = newPos;
						return;
					}
				}
			}
			
			
			
		// Every other collision plays the clip when the vertical speed exceeds 50. It then takes
		// hspeed from the boat's tilt and sets speed to 1000, which FixedUpdate applies as upward
		// velocity.
		if(Mathf.Abs(rigidbody.velocity.y) > 50) audio.Play();
		
		hspeed = boat.transform.rotation.z * -2;
		speed = 1000;			
	}
	
	public virtual void  OnTriggerEnter ( Collider  col  ){
		
		if(col.transform.tag == "shark" && !onBoat)
		{
		(col.transform.parent.gameObject.GetComponent(typeof(SharkAI)) as SharkAI).StartCoroutine_Auto((col.transform.parent.gameObject.GetComponent(typeof(SharkAI)) as SharkAI).bombHit());
		reset();
		}
	}
	
	/// <summary>
	/// Parks the barrel off-screen, marks it dead and clears the ride, so drop_bomb can use it
	/// again. The parent is left unchanged.
	/// </summary>
	public virtual void  reset (){
		_isDead = true;
		onBoat = fallingToWater = rigidbody.isKinematic = false;
		transform.position = new Vector3(-1000,-1000,-75);
	}
}
