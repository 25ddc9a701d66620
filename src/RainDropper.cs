/*
 * Spawns the falling play items for a Unity scene. It drops animals from the shared GamePoolObject
 * animal pool, along with occasional skulls and birds, and keeps up a steady rain of pooled drops.
 * Start builds the column list and calls init_game, which builds the item sequence from the saved
 * "game difficulty" value. Update then runs two timers: one spawns an item through make_item,
 * generate_single and get_next_animal every _dropRate seconds, and the other launches a rain drop
 * every 0.04 seconds. The static speed and _dropRate are set by set_diff and increase_difficulty.
 * Both timers stop while _gameIsPaused is set by OnPauseGame.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
[Serializable]
public class RainDropper : MonoBehaviour
{
	public GameObject _rain;
	public GameObject _rainParticle;
	public GameObject _cloud;
	public GameObject _buoy;
	public GameObject _rainDrop;
	public GameObject _bomb;
	public int _levelCounter;
	[NonSerialized]
	public static int _level = 1;
	[NonSerialized]
	public static int _buoySpeed = 1;
	/// <summary>
	/// Seconds between item drops in Update. It is static, so it is shared by every instance, and
	/// increase_difficulty keeps it between 0.45 and 2.
	/// </summary>
	[NonSerialized]
	public static float _dropRate = 1f;
	/// <summary>
	/// Fall speed. Every spawned animal and skull receives its negation through set_speed.
	/// </summary>
	[NonSerialized]
	public static float speed;
	public float publicDropRate;
	public float publicSpeed;
	public float _delay;
	public Array _columns;
	public int _index;
	public int _dir = 1;
	public int _gameCounter;
	public GameObject _player;
	public GameObject _island;
	[NonSerialized]
	public static Array _animalPool;
	public Array _rainPool;
	public Array _bombPool;
	public int _aPoolIndex;
	public int _rainPoolIndex;
	public Array _gameItems;
	public Array _animalNames;
	/// <summary>
	/// Starts at -1 so the first increment reads _gameItems[0].
	/// </summary>
	public int _animalInc = -1;
	public float _rainyDelay;
	public int requiredAmount;
	[NonSerialized]
	public static bool _canDrop;
	public string _hasSkulls;
	public bool _gameIsPaused;
	public PlayerAI _playerAIScript;
	public AudioClip skull_laugh1;
	public AudioClip skull_laugh2;
	public bool _firstTime = true;
	public float speedEnhancer;
	/// <summary>
	/// Compared against a roll of 1 to 7 in generate_single: 1 gives a one-in-seven skull chance,
	/// and 7 or more gives a skull on every drop.
	/// </summary>
	public int skull_probability = 1;
	public bool didRandomAnimal;
	public float _birdDelay;
	public Array birdArray;
	public int _birdPoolIndex;
	/// <summary>
	/// Starts at -1 so make_bird first uses birdArray[0].
	/// </summary>
	public int _birdIndex = -1;
	public virtual void OnPauseGame()
	{
		_gameIsPaused = true;
	}
	public virtual void OnResumeGame()
	{
		_gameIsPaused = false;
	}
	public virtual void OnGameWon()
	{
		// Destroys the whole GameObject, which ends Update and all spawning from this component.
		UnityEngine.Object.Destroy(gameObject);
	}
	public virtual void Start()
	{
		print(SystemInfo.processorCount);
		print(SystemInfo.processorType);
		_aPoolIndex = 0;
		_rainPoolIndex = 0;
		_birdPoolIndex = 0;
		speedEnhancer = 15f;
		requiredAmount = 6;
		_gameCounter = 0;
		init_game();
		_player = GameObject.FindGameObjectWithTag("player_holder");
		_playerAIScript = (PlayerAI)_player.GetComponent(typeof(PlayerAI));
		float offset = 0f;
		_columns = new Array();
		// Builds ten column values, -5 to 4 in steps of 1.
		for (int i = 0; i < 10; i++)
		{
			float column = -5f + offset;
			offset += 1f;
			_columns.push(column);
		}
		// Int Range excludes its max, so the starting index is 0 to 8.
		_index = UnityEngine.Random.Range(0, _columns.length - 1);
		// The first drop waits two seconds after start.
		_delay = Time.time + 2f;
		_rainyDelay = Time.time;
		make_clouds(4);
	}
	public static void RandomizeArray(Array arr)
	{
		// Walks from the end and swaps each slot with one chosen from 0 to i-1, because the int
		// max of Range is exclusive. A slot is never swapped with itself on its own step.
		for (int i = arr.length - 1; i > 0; i--)
		{
			int index = UnityEngine.Random.Range(0, i);
			object temp = arr[i];
			arr[i] = arr[index];
			arr[index] = temp;
		}
	}
	public virtual void set_diff(float startSpeed, float dropRate)
	{
		// Example: startSpeed 100 gives a base speed of 115. "novice" raises it to 195, and "hard" raises
		// it to 295 and also cuts the delay between drops by 0.15 seconds. "easy", or no saved
		// key, keeps the base values.
		speed = startSpeed + speedEnhancer;
		_dropRate = dropRate;
		publicDropRate = _dropRate;
		publicSpeed = speed;
		if (!PlayerPrefs.HasKey("game difficulty"))
		{
			return;
		}
		if (!(PlayerPrefs.GetString("game difficulty") == "easy"))
		{
			if (PlayerPrefs.GetString("game difficulty") == "novice")
			{
				speed += 80f;
				return;
			}
			if (PlayerPrefs.GetString("game difficulty") == "hard")
			{
				speed += 180f;
				_dropRate -= 0.15f;
			}
		}
	}
	public virtual void increase_difficulty()
	{
		// Example: _dropRate 0.47 becomes 0.42 and is clamped back to 0.45. Speed gains 75 each
		// call with no cap.
		speed += 75f;
		_dropRate -= 0.05f;
		_dropRate = Mathf.Clamp(_dropRate, 0.45f, 2f);
	}
	public virtual void shuffle_deck()
	{
	}
	public virtual void init_game()
	{
		_canDrop = true;
		show_buoy();
		_rainyDelay = Time.time;
		_birdDelay = Time.time + 1f;
		// Eight item types, 2 to 9, in order. Novice appends one more copy of the set (16 entries)
		// and hard appends three more (32), and both are then shuffled. Easy, or no saved key,
		// keeps the eight in order.
		_gameItems = new Array(2, 3, 4, 5, 6, 7, 8, 9);
		if (PlayerPrefs.HasKey("game difficulty"))
		{
			if (PlayerPrefs.GetString("game difficulty") == "novice")
			{
				for (uint copy = 0u; copy < 1; copy++)
				{
					for (uint item = 2u; item < 10; item++)
					{
						_gameItems.push(item);
					}
				}
				RandomizeArray(_gameItems);
			}
			else if (PlayerPrefs.GetString("game difficulty") == "hard")
			{
				for (uint copy = 0u; copy < 3; copy++)
				{
					for (uint item = 2u; item < 10; item++)
					{
						_gameItems.push(item);
					}
				}
				RandomizeArray(_gameItems);
			}
		}
		_animalNames = new Array("monkey", "monkey", "lion", "lion", "elephant", "elephant", "giraffe", "giraffe", "koala", "koala", "rhino", "rhino", "sheep", "sheep");
		birdArray = new Array(1, 0, 1, 2, 0, 1, 2, 999, 1, 999, 999);
	}
	public virtual void Update()
	{
		// A drop is tried only after _delay has passed and while the level is not won, paused or
		// sunk. The bitwise | evaluates every operand.
		if (!((Time.time <= _delay) | PlayerAI._levelWon | _gameIsPaused | PlayerAI._isSunken))
		{
			// Range(0,5) gives 0 to 4, so the column index steps right with chance 3/5 and left
			// with 2/5, and is then clamped to 0..9.
			if (UnityEngine.Random.Range(0, 5) < 3)
			{
				_index++;
			}
			else
			{
				_index--;
			}
			if (_index > _columns.length - 1)
			{
				_index = _columns.length - 1;
			}
			if (_index < 0)
			{
				_index = 0;
			}
			if (_canDrop && PlayerAI._playingGame && !PlayerAI._isSunken)
			{
				make_item();
				// Birds come only on frames that drop an item, and at most once every 0.2 seconds.
				if (PlayerAI.birdType != PlayerAI.noBirdType && !(Time.time <= _birdDelay))
				{
					make_bird();
					_birdDelay = Time.time + 0.2f;
				}
				// _delay moves forward only when an item drops, so while dropping is blocked the
				// check repeats every frame.
				_delay = Time.time + _dropRate;
			}
		}
		if (!(Time.time <= _rainyDelay || _gameIsPaused))
		{
			// The rain timer is advanced before the won/playing check. Rain therefore resumes at
			// the 0.04 s pace without spawning a backlog.
			_rainyDelay = Time.time + 0.04f;
			if (PlayerAI._levelWon || !PlayerAI._playingGame)
			{
				return;
			}
			Vector3 position = new Vector3(UnityEngine.Random.Range(10, 470), 860f, 0f);
			// Round-robin over the shared rain pool. No state is checked, so a drop is reused even
			// if it is still falling.
			_rainPoolIndex++;
			if (_rainPoolIndex > GamePoolObject._rainPool.length - 1)
			{
				_rainPoolIndex = 0;
			}
			object pooled = GamePoolObject._rainPool[_rainPoolIndex];
			if (!(pooled is GameObject))
			{
				// Pool entries come from an untyped UnityScript Array, so values that are not
				// GameObjects are coerced before the cast.
				pooled = RuntimeServices.Coerce(pooled, typeof(GameObject));
			}
			GameObject drop = (GameObject)pooled;
			drop.active = true;
			drop.transform.position = position;
			Props props = (Props)drop.GetComponent(typeof(Props));
			props._type = 0;
			props.set_texture(0);
			((RainDrop_AI)drop.GetComponent(typeof(RainDrop_AI))).set_speed(-2500f);
			((RainDrop_AI)drop.GetComponent(typeof(RainDrop_AI))).isRainDrop = true;
			((RainDrop_AI)drop.GetComponent(typeof(RainDrop_AI))).init();
		}
	}
	public virtual void show_buoy()
	{
	}
	public virtual void make_item()
	{
		// Each time the number of animals spawned reaches requiredAmount, the count resets and
		// _buoySpeed rises. Only when _levelCounter is 50000 does speed grow by 250,
		// requiredAmount grow by 5 and the end island show.
		if (_gameCounter == requiredAmount)
		{
			if (_levelCounter == 50000)
			{
				_levelCounter = 0;
				_buoySpeed++;
				speed += 250f;
				requiredAmount += 5;
				((EndLevelIslandAI)_island.GetComponent(typeof(EndLevelIslandAI))).show_me();
			}
			else
			{
				_levelCounter++;
				_buoySpeed++;
				show_buoy();
				_dropRate = Mathf.Clamp(_dropRate, 0.45f, 2f);
			}
			_gameCounter = 0;
		}
		generate_single();
	}
	public virtual void make_bird()
	{
		GameObject bird = get_next_bird();
		// get_next_bird returns null when every carrier is flying. In that case no bird is
		// launched and _birdIndex does not advance.
		if (!(bird == null))
		{
			bird.active = true;
			_birdIndex++;
			if (_birdIndex > birdArray.length - 1)
			{
				_birdIndex = 0;
			}
			((CarrierAI)bird.GetComponent(typeof(CarrierAI))).change_sprite(RuntimeServices.UnboxInt32(birdArray[_birdIndex]));
		}
	}
	public virtual void make_raindropParticles(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			UnityEngine.Object.Instantiate(_rainParticle, new Vector3(200f, 200f, 200f), Quaternion.identity);
		}
	}
	public virtual void make_clouds(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			UnityEngine.Object.Instantiate(_cloud, new Vector3(200f, 200f, 200f), Quaternion.identity);
		}
	}
	public virtual void generate_row_set()
	{
		if (PlayerAI._levelWon || PlayerAI._isSunken)
		{
			return;
		}
		// offset 0 to 4 shifts the row. For example, offset 2 places the four items at x 100, 170,
		// 240 and 310.
		int offset = UnityEngine.Random.Range(0, 5);
		for (int i = 0; i < 4; i++)
		{
			Vector3 position = new Vector3(offset * 50 + i * 70, 860f, 0f);
			// Unlike get_next_animal, this takes pool entries in turn without checking whether
			// they are anchored or active.
			_aPoolIndex++;
			if (_aPoolIndex > GamePoolObject._animalPool.length - 1)
			{
				_aPoolIndex = 0;
			}
			object pooled = GamePoolObject._animalPool[_aPoolIndex];
			if (!(pooled is GameObject))
			{
				pooled = RuntimeServices.Coerce(pooled, typeof(GameObject));
			}
			GameObject animal = (GameObject)pooled;
			animal.active = true;
			// The roll is 1 to 5, so with skulls on, one item in five is a skull. Skulls do not
			// add to _gameCounter.
			int roll = UnityEngine.Random.Range(1, 6);
			if (roll == 1 && _hasSkulls == "yes")
			{
				animal.transform.position = position;
				Props props = (Props)animal.GetComponent(typeof(Props));
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).isSkull = true;
				props._type = 1;
				props.set_texture(1);
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).set_speed(0f - speed);
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).init();
			}
			else
			{
				animal.transform.position = position;
				Props props = (Props)animal.GetComponent(typeof(Props));
				_animalInc++;
				if (_animalInc > _gameItems.length - 1)
				{
					_animalInc = 0;
				}
				props._type = RuntimeServices.UnboxInt32(_gameItems[_animalInc]);
				props.set_texture(RuntimeServices.UnboxInt32(_gameItems[_animalInc]));
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).set_speed(0f - speed);
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).init();
				_gameCounter++;
			}
		}
	}
	public virtual GameObject get_next_bird()
	{
		// Advances the start point once, then scans the whole pool from there, wrapping with
		// modulo. For example, with length 5 and start 3 it checks 3, 4, 0, 1, 2. The index stays
		// at the start point rather than at the carrier returned.
		_birdPoolIndex++;
		if (_birdPoolIndex > GamePoolObject._carrierPool.length - 1)
		{
			_birdPoolIndex = 0;
		}
		for (int n = 0; n < GamePoolObject._carrierPool.length; n++)
		{
			object pooled = GamePoolObject._carrierPool[(_birdPoolIndex + n) % GamePoolObject._carrierPool.length];
			if (!(pooled is GameObject))
			{
				pooled = RuntimeServices.Coerce(pooled, typeof(GameObject));
			}
			GameObject bird = (GameObject)pooled;
			if (!((CarrierAI)bird.GetComponent(typeof(CarrierAI)))._isFlying)
			{
				return bird;
			}
		}
		return null;
	}
	public virtual GameObject get_next_animal()
	{
		_aPoolIndex++;
		if (_aPoolIndex > GamePoolObject._animalPool.length - 1)
		{
			_aPoolIndex = 0;
		}
		// Same wrapping scan as get_next_bird. It accepts an animal that is neither anchored nor
		// active, and returns null if there is none.
		for (int n = 0; n < GamePoolObject._animalPool.length; n++)
		{
			object pooled = GamePoolObject._animalPool[(_aPoolIndex + n) % GamePoolObject._animalPool.length];
			if (!(pooled is GameObject))
			{
				pooled = RuntimeServices.Coerce(pooled, typeof(GameObject));
			}
			GameObject animal = (GameObject)pooled;
			if (!((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI)))._isAnchored && !((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI)))._isActive)
			{
				return animal;
			}
		}
		return null;
	}
	public virtual void set_skull_probability(int probability)
	{
		skull_probability = probability;
	}
	public virtual void generate_single()
	{
		if (PlayerAI._levelWon || PlayerAI._isSunken)
		{
			return;
		}
		int column = UnityEngine.Random.Range(1, _columns.length - 2);
		Vector3 position = new Vector3(UnityEngine.Random.Range(10, 470), 860f, 0f);
		GameObject next_animal = get_next_animal();
		// With no free animal nothing spawns, and neither _gameCounter nor the item sequence
		// advances.
		if (next_animal == null)
		{
			return;
		}
		next_animal.active = true;
		// roll is 1 to 7. The skull takes a second free pool entry and starts at y 1010, above the
		// animal's 860.
		int roll = UnityEngine.Random.Range(1, 8);
		if (roll <= skull_probability && _hasSkulls == "yes")
		{
			GameObject skull = get_next_animal();
			if (skull != null)
			{
				skull.active = true;
				skull.transform.position = new Vector3(UnityEngine.Random.Range(75, 315), 1010f, 0f);
				Props props = (Props)skull.GetComponent(typeof(Props));
				((RainDrop_AI)skull.GetComponent(typeof(RainDrop_AI))).isSkull = true;
				props._type = 1;
				props.set_texture(1);
				((RainDrop_AI)skull.GetComponent(typeof(RainDrop_AI))).set_speed(0f - speed);
				((RainDrop_AI)skull.GetComponent(typeof(RainDrop_AI))).init();
				do_skull_laugh();
			}
		}
		next_animal.transform.position = position;
		Props animalProps = (Props)next_animal.GetComponent(typeof(Props));
		int itemIndex;
		// When _animalInc sits at 3 or 7, one extra item with a random index from 0 to 7 is
		// inserted without advancing the sequence. didRandomAnimal makes the next call resume it,
		// so the indices run 3, random, 4.
		if ((_animalInc == 3 || _animalInc == 7) && !didRandomAnimal)
		{
			itemIndex = (int)Mathf.Floor(UnityEngine.Random.Range(0, 8));
			didRandomAnimal = true;
		}
		else
		{
			_animalInc++;
			if (_animalInc > _gameItems.length - 1)
			{
				_animalInc = 0;
			}
			itemIndex = _animalInc;
			didRandomAnimal = false;
		}
		animalProps._type = RuntimeServices.UnboxInt32(_gameItems[itemIndex]);
		animalProps.set_texture(RuntimeServices.UnboxInt32(_gameItems[itemIndex]));
		((RainDrop_AI)next_animal.GetComponent(typeof(RainDrop_AI))).set_speed(0f - speed);
		((RainDrop_AI)next_animal.GetComponent(typeof(RainDrop_AI))).init();
		// Only the animal is counted here, not a skull. make_item compares this count with
		// requiredAmount.
		_gameCounter++;
	}
	public virtual void increment_animal_pool_index()
	{
		// Removes the entry at _aPoolIndex from the shared pool. The increment then passes over
		// the entry that slid into that slot. An emptied pool leaves the index at 0.
		GamePoolObject._animalPool.splice(_aPoolIndex, 1, new object[0]);
		_aPoolIndex++;
		if (_aPoolIndex > GamePoolObject._animalPool.length - 1)
		{
			_aPoolIndex = 0;
		}
	}
	public virtual void do_skull_laugh()
	{
		// Int Range(1,3) yields 1 or 2, so each laugh plays half the time.
		int choice = Mathf.FloorToInt(UnityEngine.Random.Range(1, 3));
		if (choice == 1)
		{
			_playerAIScript.play_sound(skull_laugh1);
		}
		else
		{
			if (choice == 2)
			{
				_playerAIScript.play_sound(skull_laugh2);
			}
		}
	}
}
