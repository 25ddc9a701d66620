/*
 * Drives the look of a falling prop: set_texture turns it into a rain streak (0), a skull bomb (1)
 * or one of eight animals (2–9), picking its sprite, name and eye-overlay height, and the other
 * methods animate that state. The skull runs through three tk2d animations: skull_anchored shows
 * the idle skull, skull_pissed plays the anchored clip, and Start ties that clip's end to
 * skull_explode, which hands off to RainDrop_AI. Blink, eyes_wide, show_big_eyes and Electrify are
 * iterators and must be started with StartCoroutine; calling them directly runs none of their
 * body.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Props : MonoBehaviour
{
	/// <summary>
	/// Kind last chosen by set_texture; blink and the eye methods read it, with 1 meaning skull and
	/// 2 and up meaning animal. A set_texture value outside 0–9 leaves it unchanged.
	/// </summary>
	public int _type;

	public tk2dSprite sprite;

	public tk2dAnimatedSprite _animFall;

	public tk2dAnimatedSprite _animAnchored;

	public tk2dAnimatedSprite _animSkullAnchored;

	/// <summary>
	/// Optional wide-eyes overlay; each access to it is guarded by a null check.
	/// </summary>
	public tk2dSprite big_eyes;

	/// <summary>
	/// Local y the overlay is moved to at the end of set_texture, chosen per animal.
	/// </summary>
	public float big_eyes_ypos;

	public string _texture_normal;

	/// <summary>
	/// Built in set_texture by appending _blink, e.g. koala_texture becomes koala_texture_blink.
	/// </summary>
	public string _texture_blink;

	public virtual void Start()
	{
		// Eyes start hidden; eyes_wide, eyes_wide_white and show_big_eyes reveal them.
		if (big_eyes)
		{
			big_eyes.gameObject.active = false;
		}
		
		if (_animAnchored)
		{
			// When the anchored clip started by skull_pissed finishes, the skull explodes through
			// RainDrop_AI.
			_animAnchored.animationCompleteDelegate = (animSprite, clipId) => skull_explode();
		}
	}

	public virtual void reset_skulls()
	{
		if (_animFall)
		{
			_animFall.gameObject.active = false;
		}
		
		if (_animAnchored)
		{
			_animAnchored.gameObject.active = false;
		}
		
		if (_animSkullAnchored)
		{
			_animSkullAnchored.gameObject.active = false;
		}
	}

	public virtual void cloud()
	{
		sprite.spriteId = sprite.GetSpriteIdByName("cloud_2");
	}

	public virtual void color_me(Color c)
	{
	}

	/// <summary>
	/// Hides the skull animations and shows the ElectroSkull sprite at full white for 0.5 s before
	/// deactivating the object.
	/// </summary>
	public virtual IEnumerator Electrify()
	{
		if (_animFall)
		{
			_animFall.gameObject.active = false;
		}
		
		if (_animAnchored)
		{
			_animAnchored.gameObject.active = false;
		}
		
		if (_animSkullAnchored)
		{
			_animSkullAnchored.gameObject.active = false;
		}
		
		sprite.color = new Color(1f, 1f, 1f, 1f);
		sprite.spriteId = sprite.GetSpriteIdByName("ElectroSkull");
		yield return new WaitForSeconds(0.5f);
		// StuntDouble_AI is checked first, so it wins if both components exist; with neither, the
		// prop stays on the electrified sprite.
		if (gameObject.GetComponent(typeof(StuntDouble_AI)))
		{
			((StuntDouble_AI)gameObject.GetComponent(typeof(StuntDouble_AI))).deactivate_me();
		}
		else if (gameObject.GetComponent(typeof(RainDrop_AI)))
		{
			((RainDrop_AI)gameObject.GetComponent(typeof(RainDrop_AI))).deactivate_me();
		}
	}

	public virtual void set_texture(int type)
	{
		// Resets to the plain sprite with every animation hidden and isSkull cleared, so each
		// branch below starts from the same base.
		sprite.gameObject.active = true;
		if (_animFall)
		{
			_animFall.gameObject.active = false;
		}
		
		if (_animAnchored)
		{
			_animAnchored.gameObject.active = false;
		}
		
		if (_animSkullAnchored)
		{
			_animSkullAnchored.gameObject.active = false;
		}
		
		if (GetComponent(typeof(RainDrop_AI)))
		{
			((RainDrop_AI)gameObject.GetComponent(typeof(RainDrop_AI))).isSkull = false;
		}

		if (type == 0)
		{
			_type = 0;
			sprite.spriteId = sprite.GetSpriteIdByName("rain");
			// Integer Range excludes the upper bound, so length is 2 to 44, while the float width
			// is 0.1 to 0.45.
			int length = UnityEngine.Random.Range(2, 45);
			sprite.scale = new Vector3(UnityEngine.Random.Range(0.1f, 0.45f), length, 1);
			Vector3 position = transform.position;
			// Rain streaks sit at z = -23 and lose their collider, so they no longer collide.
			position.z = -23;
			transform.position = position;
			Destroy(rigidbody.collider);
		}
		else if (type == 1)
		{
			_type = 1;
			transform.name = "bomb";
			if (GetComponent(typeof(RainDrop_AI)))
			{
				((RainDrop_AI)gameObject.GetComponent(typeof(RainDrop_AI))).isSkull = true;
			}
			
			// The skull is shown only by its fall animation, not the plain sprite.
			sprite.gameObject.active = false;
			if (_animFall)
			{
				_animFall.gameObject.active = true;
			}
		}
		else if (type == 2)
		{
			_type = 2;
			transform.name = "monkey";
			sprite.spriteId = sprite.GetSpriteIdByName("monkey_texture");
			_texture_normal = "monkey_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 2.411041f;
			}			
		}
		else if (type == 3)
		{
			_type = 3;
			transform.name = "lion";
			sprite.spriteId = sprite.GetSpriteIdByName("lion_texture");
			_texture_normal = "lion_texture";
			big_eyes_ypos = 2.06665f;
			
		}
		else if (type == 4)
		{
			_type = 4;
			transform.name = "elephant";
			sprite.spriteId = sprite.GetSpriteIdByName("elephant_texture");
			_texture_normal = "elephant_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 2.06665f;
			}		
		}
		else if (type == 5)
		{
			_type = 5;
			transform.name = "giraffe";
			sprite.spriteId = sprite.GetSpriteIdByName("giraffe_texture");
			_texture_normal = "giraffe_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 7.921661f;
			}		
		}
		else if (type == 6)
		{
			_type = 6;
			transform.name = "koala";
			sprite.spriteId = sprite.GetSpriteIdByName("koala_texture");
			_texture_normal = "koala_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 1.377838f;
				big_eyes.scale = new Vector3(1.25f, 1, 1);
			}
		}
		else if (type == 7)
		{
			_type = 7;
			transform.name = "rhino";
			sprite.spriteId = sprite.GetSpriteIdByName("rhino_texture");
			_texture_normal = "rhino_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 11.02155f;
			}			
		}
		else if (type == 8)
		{
			_type = 8;
			transform.name = "sheep";
			sprite.spriteId = sprite.GetSpriteIdByName("sheep_texture");
			_texture_normal = "sheep_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 0.6889954f;
				big_eyes.scale = new Vector3(1.1f, 1, 1);
			}		
		}
		else if (type == 9)
		{
			_type = 9;
			transform.name = "bear";
			sprite.spriteId = sprite.GetSpriteIdByName("bear_texture");
			_texture_normal = "bear_texture";
			if (big_eyes)
			{
				big_eyes_ypos = 3.65f;
				big_eyes.scale = new Vector3(1.25f, 1, 1);
			}
		}
		
		// Types 0 and 1 leave _texture_normal as it was, so the blink name comes from the earlier
		// value.
		_texture_blink = _texture_normal + "_blink";
		// Applies the per-animal height; a type that sets none keeps the previous big_eyes_ypos.
		if (big_eyes)
		{
			Vector3 eyesPosition = big_eyes.transform.localPosition;
			eyesPosition.y = big_eyes_ypos;
			big_eyes.transform.localPosition = eyesPosition;
		}
	}

	public virtual IEnumerator blink()
	{
		// Skulls blink by replaying the anchored-skull animation, and only while it is visible;
		// other kinds swap to the blink sprite for 0.15 s.
		if (_type == 1)
		{
			if (_animSkullAnchored.gameObject.active)
			{
				_animSkullAnchored.Play();
			}
		}
		else
		{
			sprite.spriteId = sprite.GetSpriteIdByName(_texture_blink);
			yield return new WaitForSeconds(0.15f);
			sprite.spriteId = sprite.GetSpriteIdByName(_texture_normal);
		}
	}

	public virtual IEnumerator eyes_wide()
	{
		// Animals only: the overlay opens after a random 0.01–0.1 s and closes 0.3 s later.
		if (_type >= 2)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.1f));
			if (big_eyes)
			{
				big_eyes.gameObject.active = true;
			}
			
			yield return new WaitForSeconds(0.3f);
			if (big_eyes)
			{
				big_eyes.gameObject.active = false;
			}
		}
	}

	/// <summary>
	/// Unlike eyes_wide, leaves the overlay on until hide_big_eyes is called.
	/// </summary>
	public virtual void eyes_wide_white()
	{
		if (_type >= 2 && big_eyes)
		{
			big_eyes.gameObject.active = true;
		}
	}

	public virtual IEnumerator show_big_eyes()
	{
		if (big_eyes)
		{
			big_eyes.gameObject.active = true;
		}
		
		yield return new WaitForSeconds(0.31f);
		if (big_eyes)
		{
			big_eyes.gameObject.active = true;
		}
	}

	public virtual void hide_big_eyes()
	{
		if (big_eyes)
		{
			big_eyes.gameObject.active = false;
		}
	}

	public virtual void skull_explode()
	{
		if (GetComponent(typeof(RainDrop_AI)))
		{
			((RainDrop_AI)GetComponent(typeof(RainDrop_AI))).skull_explodes();
		}
	}

	/// <summary>
	/// These skull steps use all three animations without null checks, so every reference must be
	/// assigned.
	/// </summary>
	public virtual void skull_anchored()
	{
		_animFall.gameObject.active = false;
		_animSkullAnchored.gameObject.active = true;
		_animAnchored.gameObject.active = false;
	}

	public virtual void skull_pissed()
	{
		_animFall.gameObject.active = false;
		_animSkullAnchored.gameObject.active = false;
		_animAnchored.gameObject.active = true;
		_animAnchored.Play();
	}

	public virtual void deactivate_skull()
	{
		// Stops the anchored clip and returns it to its first frame.
		_animAnchored.StopAndResetFrame();
	}

	public virtual void show_skull()
	{
		_animSkullAnchored.gameObject.active = true;
	}
}
