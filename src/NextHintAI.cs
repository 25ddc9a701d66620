/*
 * Sets two hint sprites to animal pictures by turning numeric animal ids into sprite names.
 */
using UnityEngine;

[System.Serializable]
public class NextHintAI : MonoBehaviour {
	public tk2dSprite hint1;
	public tk2dSprite hint2;
	
	public virtual void show_hints(int val1, int val2)
	{
		string nameVal1 = fetchAnimalImage(val1);
		string nameVal2 = fetchAnimalImage(val2);

		hint1.spriteId = hint1.GetSpriteIdByName(nameVal1);
		hint2.spriteId = hint2.GetSpriteIdByName(nameVal2);
	}
	
	/// <summary>
	/// Maps ids 2 to 8 to texture names. Any other id, 0 and 1 included, leaves the result null.
	/// </summary>
	public virtual string fetchAnimalImage(int id)
	{
		string nameVal = null;
		switch(id)
		{
		case 2: 
			nameVal = "monkey_texture";
			break;
		case 3: 
			nameVal = "lion_texture";
			break;
		case 4: 
			nameVal = "elephant_texture";
			break;
		case 5: 
			nameVal = "giraffe_texture";
			break;
		case 6: 
			nameVal = "koala_texture";
			break;
		case 7: 
			nameVal = "rhino_texture";
			break;
		case 8: 
			nameVal = "sheep_texture";
			break;
		}
		
		return nameVal;
	}
	
	public virtual void Main()
	{
	}
}
