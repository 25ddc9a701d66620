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
		// The pool survives scene loads, so its objects persist between levels.
		DontDestroyOnLoad(transform.gameObject);
		// A timeout of -1 keeps the screen from dimming during play.
		Screen.sleepTimeout = (-1);
	}

	public virtual void destroy_me()
	{
		Destroy(gameObject);
	}

	public virtual void OnGameWon()
	{
		int i = 0;
		for (i = 0; i < _animalPool.length; i++)
		{
			GameObject o = (GameObject)_animalPool[i];
			Destroy(o);
		}

		for (i = 0; i < _rainPool.length; i++)
		{
			GameObject o = (GameObject)_rainPool[i];
			Destroy(o);
		}

		for (i = 0; i < _carrierPool.length; i++)
		{
			GameObject o = (GameObject)_carrierPool[i];
			Destroy(o);
		}
	}

	public virtual void Start()
	{
		// The pools are static and built only when _firstTime is true; nothing here sets it false.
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
		int i = 0;
		for (i = 0; i < _animalPool.length; i += 1)
		{
			GameObject o = (GameObject)_animalPool[i];
			// Destroyed entries stay in the array and test false, so they are skipped.
			if (o)
			{
				((RainDrop_AI)o.GetComponent(typeof(RainDrop_AI))).wash_me();
			}
		}
	}

	public virtual void build_animal_pool()
	{
		// Each entry is 70 units above the previous, so 300 animals span y 0 to 20930.
		var y = (float)0;
		var _weyin = -100f;
		for (int i = 0; i < 300; i += 1)
		{
			Vector3 v = new Vector3(-2500, y, _weyin);
			y += 70;
			// The animal pool is built from the rain prefab.
			GameObject o = (GameObject)UnityEngine.Object.Instantiate(_rain, v, Quaternion.identity);
			((RainDrop_AI)o.GetComponent(typeof(RainDrop_AI))).homePosition = o.transform.position;
			((Props)o.GetComponent(typeof(Props))).reset_skulls();
			o.SetActiveRecursively(false);
			_animalPool.push(o);
		}
	}

	public virtual void build_rain_pool()
	{
		var y = (float)0;
		for (int i = 0; i < 9; i += 1)
		{
			Vector3 v = new Vector3(-2560, y, -100);
			y += 70;
			GameObject o = (GameObject)UnityEngine.Object.Instantiate(_rain, v, Quaternion.identity);
			((RainDrop_AI)o.GetComponent(typeof(RainDrop_AI))).homePosition = o.transform.position;
			((Props)o.GetComponent(typeof(Props))).reset_skulls();
			_rainPool.push(o);
			// Deactivated after being pushed, unlike the animal pool.
			o.active = false;
		}
	}

	public virtual void build_carrier_pool()
	{
		int id = 0;
		// Carriers are stacked 70 units apart on y and are left active.
		for (int i = 0; i < 20; i += 1)
		{
			Vector3 v = new Vector3(-4500, id, -80);
			id += 70;
			GameObject o = (GameObject)UnityEngine.Object.Instantiate(_carrierBird, v, Quaternion.identity);
			((CarrierAI)o.GetComponent(typeof(CarrierAI))).homePosition = o.transform.position;
			_carrierPool.push(o);
		}
	}
}
