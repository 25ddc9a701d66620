/*
 * Keeps shared object pools alive across scene loads. Three static arrays hold pre-made animals,
 * rain drops and carrier birds, which Start builds only while _firstTime is true. The pooled
 * objects are parked off-screen, and each one stores its spawn point as homePosition. OnGameWon
 * destroys every pooled object but leaves the arrays holding those destroyed references.
 */
using System;
using Boo.Lang;

using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;

[Serializable]
public class GamePoolObject : MonoBehaviour

{
	public GameObject _rain;

	public GameObject _carrierBird;

	/// <summary>
	/// Because the array is static, all instances share it, and NonSerialized keeps Unity from
	/// saving it.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array _animalPool;

	[NonSerialized]
	public static UnityScript.Lang.Array _rainPool;

	[NonSerialized]
	public static UnityScript.Lang.Array _carrierPool;

	public bool _firstTime;

	public GamePoolObject()
	{
		_firstTime = true;
	}

	public virtual void Awake()
	{
		// Keeps this object across scene loads and stops the screen from dimming.
		DontDestroyOnLoad(transform.gameObject);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public virtual void destroy_me()
	{
		Destroy(gameObject);
	}

	public virtual void OnGameWon()
	{
		// Entries are destroyed but not removed, so the arrays keep their length with destroyed
		// references inside.
		for (int i = 0; i < _animalPool.length; i++)
		{
			GameObject animal = (GameObject)_animalPool[i];
			Destroy(animal);
		}

		for (int i = 0; i < _rainPool.length; i++)
		{
			GameObject drop = (GameObject)_rainPool[i];
			Destroy(drop);
		}

		for (int i = 0; i < _carrierPool.length; i++)
		{
			GameObject carrier = (GameObject)_carrierPool[i];
			Destroy(carrier);
		}
	}

	public virtual void Start()
	{
		if (_firstTime)
		{
			_animalPool = new UnityScript.Lang.Array();
			_rainPool = new UnityScript.Lang.Array();
			_carrierPool = new UnityScript.Lang.Array();
			build_animal_pool();
			build_rain_pool();
			build_carrier_pool();
		}
	}

	public virtual void Update()
	{
	}

	public virtual void wash_animals()
	{
		for (int i = 0; i < _animalPool.length; i += 1)
		{
			GameObject animal = (GameObject)_animalPool[i];
			// Unity's bool conversion is false for destroyed objects, so entries destroyed by
			// OnGameWon are skipped here.
			if (animal)
			{
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).wash_me();
			}
		}
	}

	public virtual void build_animal_pool()
	{
		float y = 0;
		// There are 300 copies at x=-2500, spaced 70 apart: i=0 sits at y=0 and i=299 at y=20930.
		for (int i = 0; i < 300; i += 1)
		{
			Vector3 pos = new Vector3(-2500, y, -100f);
			y += 70;
			GameObject animal = (GameObject)UnityEngine.Object.Instantiate(_rain, pos, Quaternion.identity);
			((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).homePosition = animal.transform.position;
			((Props)animal.GetComponent(typeof(Props))).reset_skulls();
			// Animals are deactivated before they are pushed, rain drops are deactivated after,
			// and carriers are left active.
			animal.SetActiveRecursively(false);
			_animalPool.push(animal);
		}
	}

	public virtual void build_rain_pool()
	{
		float y = 0;
		for (int i = 0; i < 9; i += 1)
		{
			Vector3 pos = new Vector3(-2560, y, -100);
			y += 70;
			GameObject drop = (GameObject)UnityEngine.Object.Instantiate(_rain, pos, Quaternion.identity);
			((RainDrop_AI)drop.GetComponent(typeof(RainDrop_AI))).homePosition = drop.transform.position;
			((Props)drop.GetComponent(typeof(Props))).reset_skulls();
			_rainPool.push(drop);
			drop.active = false;
		}
	}

	public virtual void build_carrier_pool()
	{
		// The carriers use the same 70 step, so the 20 birds run from y=0 to y=1330 at x=-4500.
		int y = 0;
		for (int i = 0; i < 20; i += 1)
		{
			Vector3 pos = new Vector3(-4500, y, -80);
			y += 70;
			GameObject carrier = (GameObject)UnityEngine.Object.Instantiate(_carrierBird, pos, Quaternion.identity);
			((CarrierAI)carrier.GetComponent(typeof(CarrierAI))).homePosition = carrier.transform.position;
			_carrierPool.push(carrier);
		}
	}
}
