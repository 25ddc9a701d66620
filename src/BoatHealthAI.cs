/*
 * Shows boat damage by swapping the boat sprite for health levels 0 to 5 and playing the SOS
 * animation only at level 5. Level 6 stops the SOS and keeps the current sprite, and any other
 * level changes nothing.
 */
using UnityEngine;

[System.Serializable]
public class BoatHealthAI : MonoBehaviour
{
	public tk2dSprite _boatSprite;

	public tk2dAnimatedSprite _sos;

	public virtual void  Start ()
	{
	}

	public virtual void  Update ()
	{
	}

	public virtual void  update_health ( int level  )
	{
		switch (level) {
		case 0:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_full");
			_sos.StopAndResetFrame ();
			break;

		case 1:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_damage1");
			_sos.StopAndResetFrame ();
			break;

		case 2:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_damage2");
			_sos.StopAndResetFrame ();
			break;

		case 3:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_damage3");
			_sos.StopAndResetFrame ();
			break;

		case 4:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_damage4");
			_sos.StopAndResetFrame ();
			break;

		case 5:
			_boatSprite.spriteId = _boatSprite.GetSpriteIdByName ("health_damage5");
			// Level 5 is the only case that starts the SOS animation; every other case stops it
			// and rewinds it to its first frame.
			_sos.Play ();
			break;

		case 6:
			_sos.StopAndResetFrame ();
			break;
		}
	}

}
