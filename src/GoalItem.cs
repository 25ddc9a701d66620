/*
 * Holds one goal group's settings. set_goal reads _type to pick each bubble's animal and needed to
 * decide how many bubbles to spawn. The other fields default as initialised here.
 */
using UnityEngine;

[System.Serializable]
public class GoalItem {
	public string _type;
	public int needed;
	public int completed;
	
	public string hasSkulls = "no";
	public string hasBuzzard = "no";
	public string hasShark = "no";
	public string hasLightning = "no";
	
	public int sawfishCount;
	public GameObject go;
	
	public float ds_local = 255;
	public float ds_mobile = 400;
	public float dr_local = 1;
	public float dr_mobile = 0.45f;
	
	public string birdType = "none";
	public int skullProb;
	
	public int bronze = 100;
	public int silver = 100;
	public int gold = 100;
	public int platinum = 100;
}
