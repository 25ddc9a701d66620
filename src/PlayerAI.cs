using UnityEngine;
using System.Collections;
using System.Xml;

[System.Serializable]
public class PlayerAI : MonoBehaviour
{
    /// <summary>
    /// Horizontal limits that LateUpdate applies to both my_xpos and transform.position.x while the
    /// level is live. reset_game writes their values.
    /// </summary>
    public float x_min;
    public float x_max;
    public GameObject _mesh;

    /// <summary>
    /// Rate at which count grows per second in Update. reset_game sets it to 3.5.
    /// </summary>
    public float scrollSpeed = 4;

    /// <summary>
    /// Phase of the boat's bob. Update adds deltaTime * scrollSpeed to it and translates _mesh by
    /// Sin(count) * -0.02 each frame, so the mesh sways up and down with a period of about 2π /
    /// scrollSpeed seconds.
    /// </summary>
    public float count=0;
    /// <summary>
    /// Multiplies the input value into my_xpos per second in handle_input. With the desktop axis
    /// held at 1, xpos is 4 and my_xpos moves 4 * 350 = 1400 units per second before LateUpdate
    /// clamps it.
    /// </summary>
    public float h_speed=0;
    public float target_speed=0;
   /// <summary>
   /// Set to true by reset_game on the Android platform. It selects tilt input, a different rain
   /// speed and drop rate, the mobile difficulty values unscaled, and shorter waits in most
   /// coroutines.
   /// </summary>
   [System.NonSerialized] public static bool onAndroid = false;

    /// <summary>
    /// Items currently counted as aboard. add_me pushes to it and remove_me splices from it.
    /// abandonShip, disconnect_anchored and do_summary replace it with an empty array, and
    /// reset_game does the same.
    /// </summary>
    public UnityScript.Lang.Array _animals;
    public Camera _cam;
    public GameObject _drownWater;
    /// <summary>
    /// Clamped twice per frame in Update: first to [-0.63, 4] inside the live branch, then to
    /// [_startWaterLevel, 3] at the end of every call.
    /// </summary>
    public float _targetDrownLevel;
    /// <summary>
    /// Static so other classes can read the sunk state. Setting it sends Update into the sinking
    /// branch and stops LateUpdate's clamping and goal checks.
    /// </summary>
    [System.NonSerialized] public static bool _isSunken;
    /// <summary>
    /// True outside active play: reset_game sets it, play_level and next_level clear it, and
    /// level_complete and do_summary set it again. While it is true, matching, goal checks and the
    /// bonus countdown are skipped, and score_up refreshes the score text.
    /// </summary>
    [System.NonSerialized] public static bool _levelWon;
    [System.NonSerialized] public static bool _playingGame;
    [System.NonSerialized] public static bool _animalMatch;
    /// <summary>
    /// Holds the goal's raw buzzards attribute string. reset_game puts back "no" and set_goal
    /// copies the current goal's value.
    /// </summary>
    [System.NonSerialized] public static string _buzzardsOK = "no";
    [System.NonSerialized] public static string _sharkOK="no";
    [System.NonSerialized] public static bool _lightningOK;
    [System.NonSerialized] public static bool _showingFinalScore;
    public bool _tallying = false;

    /// <summary>
    /// initialize_game resets gameLevel to 1 and _currLevel to 0. play_level increments _currLevel,
    /// so the first level played is 1. next_level increments gameLevel.
    /// </summary>
    [System.NonSerialized] public static int gameLevel = 1;
    [System.NonSerialized] public static int _currLevel = 1;
    /// <summary>
    /// Layer numbers compared against gameObject.layer. gameItem picks out items under _mesh and in
    /// overlap queries, and carrierBirdLayer picks out carrier birds in check_finger_press.
    /// </summary>
    [System.NonSerialized] public static int playerLayer = 10;
    [System.NonSerialized] public static int gameItem = 11;
    [System.NonSerialized] public static int floorLayer = 12;
    [System.NonSerialized] public static int carrierBirdLayer = 13;

    /// <summary>
    /// Rotation the mesh slerps toward in Update's sinking branch. sink_me picks +85 or -85 degrees
    /// about z.
    /// </summary>
    public Quaternion _targetSinkRot;

    public GameObject _buoy;
    public GameObject _island;
    public GameObject _rainDropper;
    public GameObject goalList;
    public GameObject goalObject;
    public GameObject fWater;
    public GameObject bWater;
    public GameObject _sun;

    /// <summary>
    /// Countdown that reset_game and play_level start at 6000. Update removes 100 per tick,
    /// clockDrop removes 125, and use_clock adds 2000 up to 6500. At zero or below, updateBonusTime
    /// ends the game unless the level is already won. Starting from 6000 with ticks one second
    /// apart after the first 3 s delay, it reaches zero after 60 ticks.
    /// </summary>
    public int _bonusTime;
    public tk2dTextMesh _bonusTimeMesh;
    /// <summary>
    /// Time.time at which the next countdown tick fires. It is also reused as the spacing timer
    /// while the bonus is drained at the end of a level.
    /// </summary>
    public float _bonusTimeDelay=1.0f;
    public tk2dSprite _bonusTimeFrame;

    public GameObject _nextChallengeList;

    public tk2dTextMesh scoreMesh;
    public tk2dTextMesh scoreMeshShadow;
    public tk2dSprite UILevelMesh;
    /// <summary>
    /// Accumulated by score_up on every call, but only drawn to scoreMesh while _levelWon is true
    /// or when level_complete and next_level write it.
    /// </summary>
    public int score;
    public float _startWaterLevel;
    [System.NonSerialized] public static float xpos;
    public float my_xpos;


    public int totalCollected;
    public bool _goalComplete;

    public ParticleSystem _splashPS;
    public GameObject _boatHitParticles;
    public GameObject _skullExplodeParticles;
    public GameObject _poofParticles;
    public GameObject _heartParticles;
    public GameObject _waterSplashParticles;
    public GameObject _sawFishWoodParticles;
    public GameObject _waterFountainParticles;
    public GameObject _waterFountain;
    public GameObject _fingerTapParticles;
    public GameObject _gameOverSprite;

    /// <summary>
    /// Pairs made this level for each animal type, incremented by increment_count and zeroed in
    /// set_goal. check_goal compares them with each slot's needed count.
    /// </summary>
    public int monkey_count = 0;
    public int lion_count = 0;
    public int elephant_count = 0;
    public int giraffe_count = 0;
    public int koala_count = 0;
    public int rhino_count = 0;
    public int sheep_count = 0;
    public int bear_count = 0;

    /// <summary>
    /// One-shot latches so each slot's particle and sounds play once even though check_goal runs
    /// after every sweep. determine_all_goals_met also reads them.
    /// </summary>
    public bool monkey_goal_done = false;
    public bool lion_goal_done = false;
    public bool elephant_goal_done = false;
    public bool giraffe_goal_done = false;
    public bool koala_goal_done = false;
    public bool rhino_goal_done = false;
    public bool sheep_goal_done = false;
    public bool bear_goal_done = false;

    public bool _doingCheck = false;
    /// <summary>
    /// goals is the GoalItem list for the current level, copied from
    /// goal_groups[current_goalIndex]. goal_groups holds one array per &lt;goal&gt; element of the
    /// XML.
    /// </summary>
    public UnityScript.Lang.Array goals;
    public UnityScript.Lang.Array goal_groups;


    public bool _doingTimerBonus = false;

    public System.Xml.XmlDocument game_data;
    /// <summary>
    /// Starts at -1 so the first set_goal increments it to 0. It indexes both goal_groups and
    /// instruction_array.
    /// </summary>
    public int current_goalIndex = -1;

    /// <summary>
    /// Boat damage: a sawfish hit adds 2, an abandonShip explosion adds 1 and the hammer removes 1,
    /// never below zero. The game ends at 6 or more. The value is passed to BoatHealthAI through
    /// update_boat_health.
    /// </summary>
    public int bomb_hits=0;

    /// <summary>
    /// Time.time after which Update runs initiate_match_check. Update then pushes it 100000 s
    /// ahead, so one scheduled check runs once until add_me, remove_me or handle_matches schedules
    /// another. reset_game starts it 50000 s ahead.
    /// </summary>
    public float check_match_timer=0;
    public float float_check_delay=0;

    public AudioSource _audioSource;
    public AudioClip _matchUp;
    public AudioClip _matchDown;
    public AudioClip _goalMatchSound;
    public AudioClip _abandonShipSound;
    public AudioClip _addAnimalSound;
    public AudioClip _bonusChime;

    public AudioClip _anchorTune1;
    public AudioClip _anchorTune2;

    public AudioClip jumpSound;
    public AudioClip skullExplode;
    public AudioClip deah_laugh;
    public AudioClip skull_mad;
    public AudioClip woodBreaks;
    public AudioSource sfxAudio;
    public AudioClip levelBegin;
    public AudioClip _rainLoop;
    public AudioClip gameOverMusic;
    public AudioClip lightningSound;
    public AudioClip boltZap;
    public AudioClip _menuSwipe;
    public AudioClip _menuClick;
    public AudioClip TimerWarning;
    public AudioClip animalDunkSound;
    public AudioClip bombSound;

    public AudioClip sawfishSound;

    //Bird Sounds
    public AudioClip chirpTouch;
    public AudioClip birdPop;
    public AudioClip crowSound;

    // carrier bird sounds
    public AudioClip backSpinSound;
    public AudioClip hammerSound;

    // animal sounds
    public AudioClip monkeySound;
    public AudioClip elephantSound;
    public AudioClip lionSound;
    public AudioClip koalaSound;
    public AudioClip giraffeSound;
    public AudioClip sheepSound;
    public AudioClip bearSound;
    public AudioClip hippoSound;

    public AudioClip finalScoreMusic;

    public AudioClip birdTapSound;

    // bird chirps
    public AudioClip chirp1;
    public AudioClip chirp2;
    public AudioClip chirp3;
    public AudioClip chirp4;

    public AudioClip longchirp1;
    public AudioClip longchirp2;   

    public AudioClip badChirp1;
    public AudioClip badChirp2;

    public int _anchorTuneIndex;

    /// <summary>
    /// Its parity chooses the match sound: do_match_sound increments it first, so the first match
    /// plays _matchDown and the next plays _matchUp.
    /// </summary>
    public int _matchSoundIndex=0;

    public tk2dSprite _targetSpot;
    public float _camTargetY;

    public bool _showingNextGoal;

    public hudAI _hud;
    public GameObject _hudGO;
    public bool _gameIsPaused = false;

    public float destinationX=0;
    public float weightFactor;

    public GameObject openCloud_top;
    public GameObject openCloud_middle;
    public GameObject openCloud_bottom;

    /// <summary>
    /// Pool of 200 display copies built by buildStuntDoubleCast. stuntDoubleIndex walks it as a
    /// ring in do_summary and bolt_check, so a 201st use takes entry 0 again.
    /// </summary>
    public UnityScript.Lang.Array aStuntDoubles;
    public int stuntDoubleIndex=0;
    public GameObject stuntDoubleGameObject;

    /// <summary>
    /// Pool of 20 hit objects built by buildBirdHitCast. get_next_birdHit searches it as a ring
    /// from birdHitIndex.
    /// </summary>
    public UnityScript.Lang.Array birdHitArray;
    public int birdHitIndex =0;
    public GameObject birdHitGameObject;

    /// <summary>
    /// Target height of _water. Update eases the water toward it at rate 2, adjust_water_level adds
    /// to it, and reset_game and level_complete set it to -13.
    /// </summary>
    public float waterLevel = 0;
    public GameObject _water;


    public RaycastHit fingerHit;

    /// <summary>
    /// Charge of each carrier bird's power, held between 0 and 3. The swipe handlers fire a power
    /// only when its gauge equals exactly 3 and then reset it to 0.
    /// </summary>
    public float yellowBirdGauge = 0;
    public float redBirdGauge = 0;
    public float blueBirdGauge = 0;

    public GameObject itemBird;
    public GameObject _audioController;

    public GameObject _pointMesh;
    public int matchValue = 0;

    /// <summary>
    /// Codes that set_goal stores in birdType from the goal's birds attribute. blueBirdType has no
    /// initializer, so it keeps the int default of 0.
    /// </summary>
    [System.NonSerialized] public static int noBirdType = -1;
    [System.NonSerialized] public static int yellowBirdType = 1;
    [System.NonSerialized] public static int redBirdType = 2;
    [System.NonSerialized] public static int blueBirdType;
    [System.NonSerialized] public static int allBirdType = 999;
    [System.NonSerialized] public static int birdType = -1;

    public float gaugeInc = 1;

    public GameObject _carrierInterface;
    public CarrierInterfaceAI _carrierInterfaceScript;

    public GameObject goalPhysicsWall;
    public GameObject bandAid;
    public GameObject _gamePoolObject;
    public GameObject _finalSawFish;
    public GameObject _shark;

    public float _totalPlayTime;
    public float _currentLevelTime;
    public float _levelStartTime;
    public int _currentLevelAnimalMatches;
    public tk2dTextMesh levelClearText;

    public GameObject _RewardCoin;

    /// <summary>
    /// Medal thresholds for the current level, copied from the first GoalItem in set_goal.
    /// check_reward compares _currentLevelAnimalMatches against them.
    /// </summary>
    public int bronze_requirement;
    public int silver_requirement;
    public int gold_requirement;
    public int platinum_requirement;

 
    public UnityScript.Lang.Array shortChirps;
    public UnityScript.Lang.Array longChirps;
    public UnityScript.Lang.Array badChirps;

    public GameObject boatHealth;

    public GameObject clock_icon;
    public GameObject hammer_icon;
    public GameObject bomb_icon;

    public GameObject instruction_match_animals;
    public GameObject instruction_lightning;
    public GameObject instruction_skulls;
    public GameObject instruction_shark;
    public GameObject instruction_birdTap;
    public GameObject instruction_sawfish;
    public GameObject instruction_penalty;
    public GameObject instruction_special;

    /// <summary>
    /// Instruction prefabs ordered by level index. Start fills eight entries, and set_goal shows
    /// one only while current_goalIndex is 7 or less.
    /// </summary>
    public UnityScript.Lang.Array instruction_array;

    /// <summary>
    /// Stays true until the first play_level finishes. While it is true, initiate_match_check and
    /// do_GameOver do nothing, so the setup screens cannot trigger matches or a game over.
    /// </summary>
    public bool _first_time=true;

    public GameObject _chalkboard;

    public GameObject gameWonObject;

    /// <summary>
    /// Medal tallies incremented by check_reward. Start zeroes all four, so the initializers here
    /// are replaced at startup.
    /// </summary>
    public int _totalBronze = 3;
    public int _totalSilver = 0;
    public int _totalGold = 0;
    public int _totalPlatinum = 0;

    /// <summary>
    /// Tears the playfield down for the final won screen: it destroys the water strips, hides the
    /// island and mesh, destroys every pooled stunt double and the sun, and removes the intro
    /// clouds. Afterwards aStuntDoubles still holds the destroyed entries, so buildStuntDoubleCast
    /// has to run again before bolt_check or do_summary uses the pool.
    /// </summary>
    public virtual void OnGameWon()
    {


        Destroy(this.fWater);
        Destroy(this.bWater);

        _island.gameObject.SetActiveRecursively(false);

        this._sun.transform.position = new Vector3(this._sun.transform.position.x, 0, this._sun.transform.position.z);
        this._mesh.gameObject.active = false;

        for (int i = 0; i < this.aStuntDoubles.length; i++)
        {
            
            UnityEngine.GameObject stuntDouble = (UnityEngine.GameObject) this.aStuntDoubles[i];
            Destroy(stuntDouble);
            
        }
        Destroy(this._sun);

        Destroy(this.openCloud_top);
        Destroy(this.openCloud_middle);
        Destroy(this.openCloud_bottom);

    }

    /// <summary>
    /// Silences both audio sources and sets _gameIsPaused, which makes Update and LateUpdate skip
    /// all gameplay, sinking and the volume easing. OnResumeGame restores the stored volume.
    /// </summary>
    public virtual void OnPauseGame()
    {
        this.sfxAudio.volume = (0 * AudioControllerAI.audioVolume);
        this._audioSource.volume = (0 * AudioControllerAI.audioVolume);
        this._gameIsPaused = true;

    }

    public virtual void OnResumeGame()
    {
        this._gameIsPaused = false;
        this.sfxAudio.volume = AudioControllerAI.audioVolume;
        this._audioSource.volume = AudioControllerAI.audioVolume;
    }

    /// <summary>
    /// Resets matchValue, the growing number that handle_matches shows in the point popup, and
    /// removes any instruction card still on screen.
    /// </summary>
    public virtual void OnGameStart()
    {
        this.matchValue = 0;
        this.kill_instruction();
    }

    public virtual void OnInitSound()
    {
        this.sfxAudio.volume = AudioControllerAI.audioVolume;
        this._audioSource.volume = AudioControllerAI.audioVolume;

    }

    /// <summary>
    /// Switches _audioSource from one-shots to a looping final score track. The Stop call cuts any
    /// one-shots still playing on that source.
    /// </summary>
    public virtual void play_finalScore_music() {

        this._audioSource.Stop();
        this._audioSource.clip = this.finalScoreMusic;
        this._audioSource.loop = true;
        this._audioSource.Play();
    }

    public virtual void play_lion_roar()
    {
        this._audioSource.Stop();
        this._audioSource.PlayOneShot(this.lionSound);
    }

    /// <summary>
    /// Order matters here: the lookup arrays and pools are built and the sound source is added
    /// before get_xml starts, because get_xml's completion calls reset_game, initialize_game and
    /// set_goal, which use them.
    /// </summary>
    public virtual void Start()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        this._totalBronze = 0;
        this._totalSilver = 0;
        this._totalGold = 0;
        this._totalPlatinum = 0;

		// Instruction prefabs go in level order: set_goal's index 0 shows the first entry, up to
		// index 7 for the eighth.
		this.instruction_array = new UnityScript.Lang.Array();
		this.instruction_array.Add(this.instruction_match_animals);

        this.instruction_array.Add(this.instruction_birdTap);
        this.instruction_array.Add(this.instruction_lightning);
        this.instruction_array.Add(this.instruction_skulls);
        this.instruction_array.Add(this.instruction_shark);
        this.instruction_array.Add(this.instruction_sawfish);
        this.instruction_array.Add(this.instruction_penalty);
		this.instruction_array.Add(this.instruction_special);

		this.shortChirps = new UnityScript.Lang.Array();
		this.shortChirps.Add(this.chirp1);
		this.shortChirps.Add(this.chirp2);
		this.shortChirps.Add(this.chirp3);
		this.shortChirps.Add(this.chirp4);

		this.longChirps = new UnityScript.Lang.Array();
		this.longChirps.Add(this.longchirp1);
		this.longChirps.Add(this.longchirp2);

		this.badChirps = new UnityScript.Lang.Array();
		this.badChirps.Add(this.badChirp1);
		this.badChirps.Add(this.badChirp2);

        // The intro clouds start active so the opening screen is covered. open_cloud_curtains
        // later slides them away and deactivates them.
        this.openCloud_top.gameObject.active = true;
        this.openCloud_middle.gameObject.active = true;
        this.openCloud_bottom.gameObject.active = true;

        PlayerAI._showingFinalScore = false;

        this.gaugeInc = 1;

        this._carrierInterfaceScript = (CarrierInterfaceAI)this._carrierInterface.GetComponent(typeof(CarrierInterfaceAI));
       
        // The boat's parent is the water object. Update moves that parent's y toward waterLevel,
        // so the boat rises and falls with it.
        this._water = this.transform.parent.gameObject;

        this._gamePoolObject = UnityEngine.GameObject.Find("GamePool");

        this.buildStuntDoubleCast();

        this._hud = (hudAI) this._hudGO.GetComponent(typeof(hudAI));
		this._hud.quickHide();
        // Puts the mesh at local x 1000 until play_level sets it back to 0. set_goal moves it out
        // to 1000 again for each new goal screen.
        this._mesh.transform.localPosition = new Vector3(1000, _mesh.transform.localPosition.y, this._mesh.transform.localPosition.z);

        // A second AudioSource is added at runtime for the looping rain and game effects. Its
        // volume, pitch and loop are changed independently of _audioSource, so updateBonusTime's
        // pitch shift affects only this source.
        this.sfxAudio = (AudioSource)this.gameObject.AddComponent(typeof(AudioSource));
        this.sfxAudio.minDistance = 499;
		this.sfxAudio.volume = AudioControllerAI.audioVolume;
        this.sfxAudio.playOnAwake = false;
        this.sfxAudio.loop = true;
        this.sfxAudio.clip = this._rainLoop;

        // A stored volume string is handed to AudioControllerAI.set_button, and both sources are
        // then set to the resulting static volume. Without the key, the volume assigned above
        // stays.
        if (PlayerPrefs.HasKey("audio volume")) {
            ((AudioControllerAI)this._audioController.GetComponent(typeof(AudioControllerAI))).set_button(PlayerPrefs.GetString("audio volume"));
            this.sfxAudio.volume = AudioControllerAI.audioVolume;
            this._audioSource.volume = AudioControllerAI.audioVolume;
        }
       

        if (onAndroid)
            this.weightFactor = 10;
        else
            this.weightFactor = 10;
		
        // Runs data loading as a coroutine because the download must be waited on. Gameplay setup
        // continues only when it finishes.
        StartCoroutine(this.get_xml());
    }

    public virtual void play_sound(AudioClip clip){
        this._audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Creates all 200 copies up front, stacked at x 2000 with y 0, 70, 140 … 13930 and z -100, and
    /// records each position as its home. Each copy's skulls are reset and the copy is deactivated
    /// until do_summary or bolt_check takes it from the ring.
    /// </summary>
    public virtual void buildStuntDoubleCast()
    {
        this.aStuntDoubles = new UnityScript.Lang.Array();
        this.stuntDoubleIndex = 0;
        int ypos = 0;
        int i;
        for (i = 0; i < 200; i++)
        {
            Vector3 newPos = new Vector3(2000, ypos, -100);
            ypos += 70;

			GameObject stuntDouble = (GameObject)Instantiate(stuntDoubleGameObject, newPos, Quaternion.identity);
            
			((StuntDouble_AI)stuntDouble.GetComponent(typeof(StuntDouble_AI))).homePosition = stuntDouble.transform.position;
			aStuntDoubles.Push(stuntDouble);
			((Props)stuntDouble.GetComponent(typeof(Props))).reset_skulls();
			stuntDouble.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Like the stunt double pool but with 20 entries at x 2500, left active. get_next_birdHit
    /// needs this array built before it is called.
    /// </summary>
    public virtual void buildBirdHitCast()
    {
        this.birdHitArray = new UnityScript.Lang.Array();
        this.birdHitIndex = 0;
        int ypos = 0;
        int i;
        for (i = 0; i < 20; i++)
        {
            Vector3 newPos = new Vector3(2500, ypos, -100);
            ypos += 70;
            GameObject birdHit = (GameObject)Instantiate(birdHitGameObject, newPos, Quaternion.identity);
            
            ((BirdHItAI)birdHit.GetComponent(typeof(BirdHItAI)))._homePosition = birdHit.transform.position;
            birdHitArray.Push(birdHit);
        }
    }

    public virtual void kill_intro_clouds()
    {
        this.openCloud_top.gameObject.active = false;
        this.openCloud_middle.gameObject.active = false;
        this.openCloud_bottom.gameObject.active = false;
        
    }

    /// <summary>
    /// Uses the component's own audio property, not _audioSource or sfxAudio, so menu sounds are
    /// not cut by the Stop calls made on those two sources.
    /// </summary>
    public virtual void menuClick() {
        this.audio.PlayOneShot(this._menuClick);
    }

    public virtual void menuSwipeSound()
    {
        this.audio.PlayOneShot(this._menuSwipe);
    }

    /// <summary>
    /// Starts a fresh run. _currLevel is set to 0 so play_level's increment makes the first level
    /// 1. The island is flagged as a new game, rain drops are blocked until play_level allows them,
    /// and showNextGoal is started to present the first goal.
    /// </summary>
    public virtual void initialize_game()
    {
        PlayerAI.gameLevel = 1;
        PlayerAI._currLevel = 0;
        ((EndLevelIslandAI)this._island.GetComponent(typeof(EndLevelIslandAI))).isNewGame = true;
        ((NextChallengeListAI)this._nextChallengeList.GetComponent(typeof(NextChallengeListAI))).clear_me();
        this.reset_game();
        RainDropper._canDrop = false;
        this._showingNextGoal = true;
        StartCoroutine(this.showNextGoal());

    }

    /// <summary>
    /// Turns input into a target x and moves the boat toward it. On Android, xpos = -acceleration.y
    /// * 10; otherwise it is the axis * 4. my_xpos then moves by xpos * h_speed * deltaTime, and
    /// the local x eases toward it at rate 12.
    /// </summary>
    public virtual void handle_input()
    {
        if (PlayerAI.onAndroid)
            PlayerAI.xpos = -Input.acceleration.y* 10;
        else
        {
            float axis = Input.GetAxis("Horizontal");
            PlayerAI.xpos = axis * 4;

        }

        this.my_xpos += PlayerAI.xpos * this.h_speed * Time.deltaTime;

        this.transform.localPosition = new Vector3(Mathf.Lerp(this.transform.localPosition.x, this.my_xpos, Time.deltaTime * 12), this.transform.localPosition.y, this.transform.localPosition.z);
        // Tilts the boat by its lag behind the target: 0.12 degrees per unit of (position.x -
        // my_xpos). A lag of 50 units gives a 6 degree roll, which goes away as the boat catches
        // up.
        if (PlayerAI.onAndroid)
            this.transform.localRotation = Quaternion.Euler(0, 0, (this.transform.position.x - this.my_xpos) * 0.12F);
        else
            this.transform.localRotation = Quaternion.Euler(0, 0, (this.transform.position.x - this.my_xpos) * 0.12F);
        
		if (this._targetSpot) {
			this._targetSpot.transform.position = new Vector3(this.my_xpos, this._targetSpot.transform.position.y, this._targetSpot.transform.position.z);

		}

        // Stores the same lag used for the tilt, sign included.
        this.destinationX = this.transform.position.x - this.my_xpos;
    }

    /// <summary>
    /// Slides the three cloud layers apart over one second, with staggers of 0.01 s and 0.05 s, so
    /// the last tween ends at 1.05 s. The 1.1 s wait lets all of them finish before the layers are
    /// deactivated.
    /// </summary>
    public virtual IEnumerator open_cloud_curtains()
    {
        iTween.MoveTo(this.openCloud_top, new Hashtable{{"x", 1610},{"time", 1},});
        iTween.MoveTo(this.openCloud_middle, new Hashtable{{"x", -1037},{"time", 1},{"delay", 0.01F},});
        iTween.MoveTo(this.openCloud_bottom, new Hashtable{{"x", 1900},{"time", 1},{"delay", 0.05F},});
        
        yield return new WaitForSeconds(1.1F);
        this.openCloud_top.active = false;
        this.openCloud_middle.active = false;
        this.openCloud_bottom.active = false;

    }

    /// <summary>
    /// The layers are reactivated first because open_cloud_curtains left them inactive and iTween
    /// would otherwise move hidden objects. The chalkboard and goal wall are enabled under the
    /// closing clouds, and the board is shown after one second.
    /// </summary>
    public virtual IEnumerator close_cloud_curtains()
    {
		this.openCloud_top.active = true;
		this.openCloud_middle.active = true;
		this.openCloud_bottom.active = true;
		
        iTween.MoveTo(this.openCloud_top, new Hashtable{{"x", 332.8217F},{"time", 0.25F}});
        iTween.MoveTo(this.openCloud_middle, new Hashtable{{"x", 0},{"time", 0.45F},{"delay", 0.01F},});
        iTween.MoveTo(this.openCloud_bottom, new Hashtable{{"x", 332.8217F}, {"time", 0.45F},{"delay", 0.05F},});
        this._chalkboard.gameObject.active = true;
        this.goalPhysicsWall.gameObject.SetActiveRecursively(true);
        yield return new WaitForSeconds(1F);
        ((ChalkBoardAI)this._chalkboard.GetComponent(typeof(ChalkBoardAI))).show_me();

    }

  

    /// <summary>
    /// Disables the goal wall and destroys every object tagged goalCrates, so no goal-screen crate
    /// is left on the playfield.
    /// </summary>
    public virtual void kill_crates()
    {

        this.goalPhysicsWall.gameObject.SetActiveRecursively(false);
        UnityEngine.GameObject[] crates = UnityEngine.GameObject.FindGameObjectsWithTag("goalCrates");
        for (int i = 0; i < crates.Length; i++)
        {
            Destroy(crates[i]);
        }
    }

    /// <summary>
    /// Moves from the goal screen into live play. It resets the level clock and match count, opens
    /// the clouds, clears crates and the board, puts the mesh back at x 0, restarts the bonus timer
    /// at 6000, clears the won and sunk flags and damage, and sets the boat at local y 150. It then
    /// waits, shows the HUD, allows rain and shuffles the deck, waits again, and finally sets
    /// _playingGame. The waits are 0.15 s and 0.75 s on Android, 0.4 s and 2 s elsewhere.
    /// </summary>
    public virtual IEnumerator play_level()
    {
        this._levelStartTime = Time.time;
        this._currentLevelTime = 0;
        this._currentLevelAnimalMatches = 0;
        if (this.levelClearText) {
            this.levelClearText.color = new Color(0, 1, 0, 1);
          
            this.levelClearText.text = "0.00";
            this.levelClearText.Commit();
        }
        
        StartCoroutine(this.open_cloud_curtains());
        this.kill_crates();
        ((ChalkBoardAI)this._chalkboard.GetComponent(typeof(ChalkBoardAI))).hide_me();
        this.menuSwipeSound();
		this._mesh.transform.localPosition = new Vector3(0, _mesh.transform.localPosition.y, this._mesh.transform.localPosition.z);
        ++PlayerAI._currLevel;
        this._bonusTime = 6000;
        // The first countdown tick comes 3 s after the level starts. After that, Update spaces
        // ticks one second apart.
        this._bonusTimeDelay = Time.time + 3;
        this.updateBonusTime(this._bonusTime);
        this._showingNextGoal = false;
        PlayerAI._levelWon = false;
        PlayerAI._isSunken = false;
		this._tallying = false;
        this.bomb_hits = 0;
        this.update_boat_health();
        this.transform.localPosition = new Vector3(transform.localPosition.x, 150, transform.localPosition.z);
        this._mesh.transform.rotation = Quaternion.Euler(0, 0, 0);		
        if (PlayerAI.onAndroid)
            yield return new WaitForSeconds(0.15F);
        else
            yield return new WaitForSeconds(0.4F);
        
        this.menuSwipeSound();
        this._hud.show();
        RainDropper._canDrop = true;
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).shuffle_deck();
        
        if (PlayerAI.onAndroid)
            yield return new WaitForSeconds(0.75F);
        else
            yield return new WaitForSeconds(2);
        
        PlayerAI._playingGame = true;
        

        if (this._totalPlayTime == null)
            this._totalPlayTime = 0;
 
        // From here on, match checks and game over are allowed.
        this._first_time = false;
        yield break;
    }

    /// <summary>
    /// Puts the run-wide state back to its starting values: score text, weight factor, water target
    /// -13, hazard flags off, rain speed and drop rate for the platform, a fresh bonus timer, no
    /// damage, and an empty goal list.
    /// </summary>
    public virtual void reset_game()
    {

        this.scoreMesh.text = "0000000";
        this.scoreMesh.Commit();

        this.scoreMeshShadow.text = this.scoreMesh.text;
        this.scoreMeshShadow.Commit();

        this.weightFactor = 10;
        this.waterLevel = -13;

        PlayerAI._buzzardsOK = "no";
        PlayerAI._sharkOK = "no";
        PlayerAI._lightningOK = false;

        // Match checks are pushed far ahead until add_me schedules the first real one. Float
        // checks begin 2 s from now.
        this.check_match_timer = Time.time + 50000;
        this.float_check_delay = Time.time + 2;
        this._animals = new UnityScript.Lang.Array();
        this._goalComplete = false;

        if (Application.platform == RuntimePlatform.Android)
            PlayerAI.onAndroid = true;

        
        // The play bounds 64..416 are fixed.
        this.x_min = 64;
        this.x_max = 416;
        this.scrollSpeed = 3.5F;
        this.h_speed = 350;


        // Both water levels start at 1. Update's final clamp keeps _targetDrownLevel between this
        // value and 3.
        this._startWaterLevel = 1;
        this._targetDrownLevel = this._startWaterLevel;
        this.scoreMesh.text = string.Format("{0:0000000}", score);
        this.scoreMesh.Commit();
        this.scoreMeshShadow.text = this.scoreMesh.text;
        this.scoreMeshShadow.Commit();

        // The score stays hidden during play until level_complete turns it on again.
        this.scoreMesh.gameObject.SetActiveRecursively(false);

        this.my_xpos = this.transform.position.x;
        this._camTargetY = 860;

        // Setting _levelWon here makes Update run its idle branch, which centres the boat, and
        // blocks the countdown and matching until play_level clears the flag.
        PlayerAI._levelWon = true;
        PlayerAI._isSunken = false;
        PlayerAI._playingGame = true;
        // Android rain falls faster (speed 400 against 255) and more often (rate 0.45 against 1).
        if (onAndroid)
            {
                RainDropper.speed = 400;
                RainDropper._dropRate = 0.45F;
            }
            else
            {
                RainDropper.speed = 255;
                RainDropper._dropRate = 1;
            }

        this._bonusTime = 6000;
        this._bonusTimeDelay = Time.time + 3;
        this.updateBonusTime(this._bonusTime);
        // Only children tagged goal_list_object are destroyed, so other children of goalList stay.
        foreach (Transform child in this.goalList.transform) {
            if (child.tag == "goal_list_object") {
                Destroy(child.gameObject);
            }
        }

        PlayerAI._isSunken = false;
        this.bomb_hits = 0;
        this.update_boat_health();
        this.transform.localPosition = new Vector3(transform.localPosition.x, 150, transform.localPosition.z);
        this._mesh.transform.rotation = Quaternion.Euler(0, 0, 0);
        
        // Reset to -1 so the next set_goal starts again at group 0.
        this.current_goalIndex = -1;
    }

    /// <summary>
    /// Downloads the goal data and, if that succeeds, builds goal_groups from it. XmlResolver is
    /// set to null so LoadXml does not fetch external entities or DTDs. If the request reports an
    /// error, do_local_data loads the bundled copy instead and does the same setup.
    /// </summary>
    public virtual IEnumerator get_xml()
    {
        this.goal_groups = new UnityScript.Lang.Array();

        this.game_data = new XmlDocument();
        this.game_data.XmlResolver = null;

        WWW www = new WWW("http://content.example/NoahsArk/game_data.xml");

        yield return www;
        if (www.error != null)
            StartCoroutine(this.do_local_data());
        else
        {
            this.game_data.LoadXml(www.text);

            // Each <goal> element becomes one group and each of its child elements one goal slot.
            // The child's id attribute gives the animal type, and the InnerText of its first child
            // gives how many pairs are needed. The group's attributes are copied into every slot,
            // which is why set_goal reads them from goals[0]. Unlike do_local_data, this path
            // reads only the ds, dr, skulls and buzzards attributes.
            XmlNodeList goalNodes = this.game_data.GetElementsByTagName("goal");
            foreach (XmlNode goalNode in goalNodes)
            {
                UnityScript.Lang.Array temp_goals = new UnityScript.Lang.Array();
                foreach (XmlNode animal in goalNode.ChildNodes)
				{
					var gi = new GoalItem();
					var animalType = animal.Attributes["id"].Value;

					gi._type = animalType;

					if (goalNode.Attributes["ds_local"] != null) {
						var ds_local = float.Parse(goalNode.Attributes["ds_local"].Value);

						gi.ds_local = ds_local;
					}

					if(goalNode.Attributes["ds_mobile"] != null)
					{
						var ds_mobile = float.Parse(goalNode.Attributes["ds_mobile"].Value);

						gi.ds_mobile = ds_mobile;
					}

					if(goalNode.Attributes["dr_local"] != null)
					{
						var dr_local = float.Parse(goalNode.Attributes["dr_local"].Value);

						gi.dr_local = dr_local;
					}

					if(goalNode.Attributes["dr_mobile"] != null)
					{
						var dr_mobile = float.Parse(goalNode.Attributes["dr_mobile"].Value);

						gi.dr_mobile = dr_mobile;
					}

					// Needs the slot element to have a first child holding an integer. A missing
					// child or a non-number throws here.
					var needed = int.Parse(animal.ChildNodes[0].InnerText);
					
					gi.needed = needed;

					if(goalNode.Attributes["skulls"] != null)
					{
						gi.hasSkulls = goalNode.Attributes["skulls"].Value;

					}
					if(goalNode.Attributes["buzzards"] != null)
					{
						gi.hasBuzzard = goalNode.Attributes["buzzards"].Value;

					}
					
					temp_goals.Push(gi);
					

				}
                // The groups keep document order, which is the order in which levels are played.
                this.goal_groups.Push(temp_goals);

            }

            UnityScript.Lang.Array firstGroup = (UnityScript.Lang.Array)this.goal_groups[0];

            this.reset_game();
            this.initialize_game();
            this._chalkboard.gameObject.active = true;
            ((ChalkBoardAI)this._chalkboard.GetComponent(typeof(ChalkBoardAI))).show_me();
        }
    }

    /// <summary>
    /// Takes 125 off the bonus timer and redraws it, so the game-over check in updateBonusTime also
    /// applies to this drop.
    /// </summary>
    public virtual void clockDrop()
    {
    	this._bonusTime -= 125;
    	this.updateBonusTime(this._bonusTime);
    }

    /// <summary>
    /// Redraws the timer and applies its effects. While the level is not won, the clamped time
    /// raises sfxAudio pitch by 0.000025 per point below 6000: 2000 left gives 1.1 and 0 gives
    /// 1.15. Below 2000 the frame is set red, and Update fades it back toward white, so each tick
    /// shows as a red flash. Values from 100 to 999 play a warning on every call. At 0 or below the
    /// game ends, unless the level is won or the boat has already sunk.
    /// </summary>
    public virtual void updateBonusTime(object amount)
    {
        // amount arrives boxed as object. The 0000 format pads it to four digits, so 500 is shown
        // as 0500.
        this._bonusTimeMesh.text = string.Format("{0:0000}", amount);
        this._bonusTimeMesh.Commit();
		
        if (!PlayerAI._levelWon) {
			var clampedTime = Mathf.Clamp(this._bonusTime, 0, 6000);
			
            this.sfxAudio.pitch = 1+((6000-clampedTime)*0.000025f);
        }

        if (!PlayerAI._levelWon && this._bonusTime < 2000)
            this._bonusTimeFrame.color = new Color(1, 0, 0, 1);
        
        if (this._bonusTime < 1000 && this._bonusTime >= 100 && !PlayerAI._levelWon)
            this.audio.PlayOneShot(this.TimerWarning);
        
        if (this._bonusTime <= 0 && !PlayerAI._levelWon && !PlayerAI._isSunken) {
            this.sfxAudio.pitch = 1;
            this.do_GameOver();
        }

    }

    /// <summary>
    /// Returns the current group array. current_goalIndex must already be 0 or more, so this is
    /// valid only after set_goal.
    /// </summary>
    public virtual object get_goals_information()
    {
        return (this.goal_groups[this.current_goalIndex]);
    }

    /// <summary>
    /// Loads game_data from Resources, builds goal_groups and then runs the same reset, initialize
    /// and board steps as a successful download. Yielding the loaded asset only delays the
    /// coroutine by one frame. This path also reads the bird, shark, lightning, sawfish, skull
    /// probability and medal attributes.
    /// </summary>
    public virtual IEnumerator do_local_data()
    {
		TextAsset dataAsset = Resources.Load("game_data") as TextAsset;

		yield return dataAsset;
		this.goal_groups = new UnityScript.Lang.Array();

        this.game_data = new XmlDocument();
        this.game_data.LoadXml(dataAsset.text);

		// Offset added to every medal threshold, chosen by the saved difficulty: easy 0, novice 3,
		// hard 6. With no saved key or any other string it stays 0. A bronze of 10 on hard becomes
		// 16.
		var rewardAdjustor = 0;
		
		if (PlayerPrefs.HasKey("game difficulty")) {
			if (PlayerPrefs.GetString("game difficulty") == "easy")
				rewardAdjustor = 0;
			else if (PlayerPrefs.GetString("game difficulty") == "novice")
				rewardAdjustor = 3;
			else if (PlayerPrefs.GetString("game difficulty") == "hard")
				rewardAdjustor = 6;
		}

        XmlNodeList goalNodes = this.game_data.GetElementsByTagName("goal");
        foreach (XmlNode goalNode in goalNodes)
        {
            UnityScript.Lang.Array temp_goals = new UnityScript.Lang.Array();
            foreach (XmlNode animal in goalNode.ChildNodes)
			{
                var gi = new GoalItem();
                var animalType = animal.Attributes["id"].Value;

                gi._type = animalType;

                if (goalNode.Attributes["ds_local"] != null) {
                    var ds_local = float.Parse(goalNode.Attributes["ds_local"].Value);

                    gi.ds_local = ds_local;
                }

                if(goalNode.Attributes["ds_mobile"] != null)
                {
                    var ds_mobile = float.Parse(goalNode.Attributes["ds_mobile"].Value);

                    gi.ds_mobile = ds_mobile;
                }

                if(goalNode.Attributes["dr_local"] != null)
                {
                    var dr_local = float.Parse(goalNode.Attributes["dr_local"].Value);

                    gi.dr_local = dr_local;
                }

                if(goalNode.Attributes["dr_mobile"] != null)
                {
                    var dr_mobile = float.Parse(goalNode.Attributes["dr_mobile"].Value);

                    gi.dr_mobile = dr_mobile;
                }

                var needed = int.Parse(animal.ChildNodes[0].InnerText);
                
                gi.needed = needed;

                if(goalNode.Attributes["skulls"] != null)
                    gi.hasSkulls = goalNode.Attributes["skulls"].Value;

               if(goalNode.Attributes["buzzards"] != null)
                    gi.hasBuzzard = goalNode.Attributes["buzzards"].Value;

				if (goalNode.Attributes["birds"] != null)
					gi.birdType = goalNode.Attributes["birds"].Value;

				if (goalNode.Attributes["shark"] != null)
					gi.hasShark = goalNode.Attributes["shark"].Value;

				if (goalNode.Attributes["lightning"] != null)
					gi.hasLightning = goalNode.Attributes["lightning"].Value;

				if (goalNode.Attributes["sawfish"] != null)
					gi.sawfishCount = int.Parse(goalNode.Attributes["sawfish"].Value);

				if (goalNode.Attributes["skull_probability"] != null)
					gi.skullProb = int.Parse(goalNode.Attributes["skull_probability"].Value);

				if (goalNode.Attributes["bronze"] != null)
					gi.bronze = rewardAdjustor + int.Parse(goalNode.Attributes["bronze"].Value);

				if (goalNode.Attributes["silver"] != null)
					gi.silver = rewardAdjustor + int.Parse(goalNode.Attributes["silver"].Value);

				if (goalNode.Attributes["gold"] != null)
					gi.gold = rewardAdjustor + int.Parse(goalNode.Attributes["gold"].Value);

				if (goalNode.Attributes["platinum"] != null)
					gi.platinum = rewardAdjustor + int.Parse(goalNode.Attributes["platinum"].Value);
				
                temp_goals.Push(gi);
            }
            this.goal_groups.Push(temp_goals);

        }

         
        this.reset_game();
		this.initialize_game();
		
        this._chalkboard.gameObject.active = true;
        
        ((ChalkBoardAI)this._chalkboard.GetComponent(typeof(ChalkBoardAI))).show_me();

    }

    /// <summary>
    /// Creates the card for the current index at y 1708 and tweens it down to 854 over 0.5 s after
    /// a 0.5 s delay. The index must stay below the eight entries Start put in instruction_array.
    /// </summary>
    public virtual void show_instruction()
    {
        GameObject instruction = (GameObject) Instantiate((Object)this.instruction_array[this.current_goalIndex], new Vector3(0, 1708, -110), Quaternion.identity);
        
        iTween.MoveTo(instruction, new Hashtable{{"y", 854}, {"time", 0.5F}, {"delay", 0.5F}});

    }

    /// <summary>
    /// Only one object tagged instruction is found and destroyed per call.
    /// </summary>
    public virtual void kill_instruction()
    {
        GameObject instruction = GameObject.FindGameObjectWithTag("instruction");
        if(instruction)
            Destroy(instruction);
    }

    /// <summary>
    /// Moves to the next goal group and sets up the level around it. When the index goes past the
    /// last group, do_GameWon runs and nothing else is set. Otherwise the slots are copied into
    /// goals, and level-wide settings come from the first slot: bird type, medal thresholds, rain
    /// difficulty, skulls, buzzards, shark, sawfish count, skull probability and lightning. A goal
    /// marker is then laid out for each slot, the counts and done flags are cleared, and the
    /// next-challenge list is started.
    /// </summary>
    public virtual void set_goal()
    {
        this.current_goalIndex++;

        if (this.current_goalIndex <= 7)
            this.show_instruction();

        if(this.current_goalIndex > this.goal_groups.length - 1)
        {
            this.do_GameWon();
            return;
        }

        this.goals = new UnityScript.Lang.Array();
        UnityScript.Lang.Array goalArray = (UnityScript.Lang.Array)this.goal_groups[this.current_goalIndex];
        int i;
        for (i = 0; i < goalArray.length; i++)
        {
        	this.goals.Push(goalArray[i]);
        }
        
        GoalItem overallGoal = (GoalItem)this.goals[0];

		string b_type = overallGoal.birdType;

		// A birds value outside none, yellow, red, blue and all leaves birdType as it was.
		if (b_type == "none")
			PlayerAI.birdType = PlayerAI.noBirdType;
		else if (b_type == "yellow")
			PlayerAI.birdType = PlayerAI.yellowBirdType;
		else if (b_type == "red")
			PlayerAI.birdType = PlayerAI.redBirdType;
		else if (b_type == "blue")
			PlayerAI.birdType = PlayerAI.blueBirdType;
		else if (b_type == "all")
			PlayerAI.birdType = PlayerAI.allBirdType;

		this.bronze_requirement = overallGoal.bronze;
		this.silver_requirement = overallGoal.silver;
		this.gold_requirement = overallGoal.gold;
		this.platinum_requirement = overallGoal.platinum;

        // Android passes the mobile speed and rate unchanged. Other platforms scale the mobile
        // values by 0.7 and 1.8, so ds_mobile 100 and dr_mobile 1 become 70 and 1.8.
        if (PlayerAI.onAndroid)
            ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).set_diff(overallGoal.ds_mobile, overallGoal.dr_mobile);
        else
			((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).set_diff(overallGoal.ds_mobile*0.7F, overallGoal.dr_mobile*1.8F);
        
		((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper)))._hasSkulls = overallGoal.hasSkulls;

		PlayerAI._buzzardsOK = overallGoal.hasBuzzard;
		if(overallGoal.hasShark == "yes")
			((SharkAI)this._shark.GetComponent(typeof(SharkAI))).activate_me();
		else
			((SharkAI)this._shark.GetComponent(typeof(SharkAI))).deactivate_me();

        // Creates sawfishCount copies named sawfish_0, sawfish_1 and so on. level_complete finds
        // them by tag and destroys them.
        if (overallGoal.sawfishCount != 0) {
            for(int numSaws=0;numSaws<overallGoal.sawfishCount;numSaws++){
				GameObject sawfish = (GameObject)Instantiate(this._finalSawFish, new Vector3(0, -100, -84.7F), Quaternion.identity);
				sawfish.name = "sawfish_" + numSaws;
			}
			
			
		}

		((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).set_skull_probability(overallGoal.skullProb);

		if(overallGoal.hasLightning == "yes")
		{
			PlayerAI._lightningOK = true;
		}
		else
		{
			PlayerAI._lightningOK = false;
		}

		// Markers are placed 58 units apart from the goal list's origin, so three slots land at x
		// 0, 58 and 116. Each GoalItem keeps its marker in go for check_goal and
		// update_goalItemCount.
		for(i = 0; i < this.goals.length; i++)
		{
            GoalItem goal_item = (GoalItem)this.goals[i ];
            
            GameObject goal_object = (GameObject)Instantiate(this.goalObject, Vector3.zero, Quaternion.identity);
            goal_object.transform.parent = this.goalList.transform;
            goal_object.transform.localPosition = new Vector3(i * 58, 0, 0);
            ((GoalObjectAI)goal_object.GetComponent(typeof(GoalObjectAI))).set_animal(goal_item._type, goal_item.needed);
            goal_object.name = goal_item._type + "_goal";
            goal_item.go = goal_object;
        }
        
        this.monkey_count = this.lion_count = this.elephant_count = this.giraffe_count = this.koala_count = this.rhino_count = this.sheep_count = this.bear_count = 0;
        this.monkey_goal_done = false;
        this.lion_goal_done = false;
        this.elephant_goal_done = false;
        this.giraffe_goal_done = false;
        this.koala_goal_done = false;
        this.rhino_goal_done = false;
        this.sheep_goal_done = false;
        this.bear_goal_done = false;
        this._mesh.transform.localPosition = new Vector3(1000, _mesh.transform.localPosition.y, this._mesh.transform.localPosition.z);
        
        // Puts the list at world x 240 before its set_goal coroutine runs with this group.
        UnityEngine.Vector3 position  = this._nextChallengeList.transform.position;
        position.x = 240;
        this._nextChallengeList.transform.position = position;

        ((NextChallengeListAI)this._nextChallengeList.GetComponent(typeof(NextChallengeListAI))).StartCoroutine(((NextChallengeListAI)this._nextChallengeList.GetComponent(typeof(NextChallengeListAI))).set_goal(goalArray));

    }

    /// <summary>
    /// Always adds points to score, but redraws the text in a random colour only while _levelWon is
    /// true. That is during the tally and timer bonus after level_complete, and during the setup
    /// screens.
    /// </summary>
    public virtual void score_up(int points)
    {
        this.score += points;
        if (PlayerAI._levelWon)
        {
            this.scoreMesh.text = string.Format("{0:0000000}", score);
			this.scoreMesh.color = new Color(Random.value, Random.value, Random.value, 1);
            this.scoreMesh.Commit();
            this.scoreMeshShadow.text = this.scoreMesh.text;
            this.scoreMeshShadow.Commit();

        }
        return;
        
    }

    /// <summary>
    /// Registers an item as aboard, adds 10 points and schedules a match check shortly after, so
    /// the item can settle first: 0.05 s on Android, 0.25 s elsewhere.
    /// </summary>
    public virtual void add_me(UnityEngine.GameObject item)
    {
        this._animals.Push(item);
        this.totalCollected++;
        this.score_up(10);
        if (onAndroid)
            this.check_match_timer = Time.time + 0.05F;
        else
            this.check_match_timer = Time.time + 0.25F;
        
        this._audioSource.PlayOneShot(this._addAnimalSound);

    }

    /// <summary>
    /// Takes every entry equal to item out of _animals, decrementing totalCollected for each. It
    /// then clears _alreadyMatched on every item left, so items that lost a partner can pair again,
    /// and schedules a re-check 0.5 s later.
    /// </summary>
    public virtual void remove_me(UnityEngine.GameObject item)
    {
        int i;
        for (i=0;i<this._animals.length; i++ ) {
            UnityEngine.GameObject animal = (UnityEngine.GameObject) this._animals[i];
            if (animal == item) {
                this._animals.splice(i, 1);
                this.totalCollected--;
            }
        }

        for (i=0;i<this._animals.length; i++ ) {
            UnityEngine.GameObject animal = (UnityEngine.GameObject) this._animals[i];
            if (animal) {
                ((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = false;
            }
        }

        this.check_match_timer = Time.time + 0.5f;
        

    }

    /// <summary>
    /// Clears every aboard item's matched flag before the sweep, so each check starts fresh. It
    /// does nothing after the level is won and before the first level has been played.
    /// </summary>
    public virtual void initiate_match_check()
    {
        if (!PlayerAI._levelWon && !this._first_time) {
            for(int i = 0; i < this._animals.length; i++)
            {
                UnityEngine.GameObject animal = (UnityEngine.GameObject) this._animals[i];
                 if (animal) {
                    ((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = false;
                }
            }
            this.check_all_matches();
        }
        
        return;
    }

    /// <summary>
    /// Stops _audioSource first so match sounds never overlap.
    /// </summary>
    public virtual void do_match_sound()
    {
        this._audioSource.Stop();
        this._matchSoundIndex++;
        if (this._matchSoundIndex % 2 == 0)
            this._audioSource.PlayOneShot(this._matchUp);
        else
            this._audioSource.PlayOneShot(this._matchDown);

    }

    public virtual void do_jump_sound()
    {
        this._audioSource.PlayOneShot(this.jumpSound);
    }

    public virtual void do_sawfish_sound()
    {
        this._audioSource.PlayOneShot(this.sawfishSound);
    }

    /// <summary>
    /// Looks for a partner for each unmatched, matchable item and updates the on-screen match count
    /// for every pair found. check_goal runs afterward, even when the sweep was skipped.
    /// </summary>
    public virtual void check_all_matches()
    {
        if (!PlayerAI._levelWon) {
            // A copy is swept: handle_matches takes each pair out of _animals at once, which would
            // move the items after it past the index. A removed item can no longer match.
            object[] sweep = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<object>(this._animals));
            for (int i = 0; i < sweep.Length; i++)
            {
                UnityEngine.GameObject animal = (UnityEngine.GameObject)sweep[i];
                if (animal)
                {
                    RainDrop_AI ai = (RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI));
                    // check_matches returns the partner's type code, so a non-zero value means a
                    // pair was formed and handle_matches has started.
                    if (!ai._alreadyMatched && ai.canMatch) {
                        if (this.check_matches(animal) != 0)
                        {
                            this._currentLevelAnimalMatches++;
                            if(this.levelClearText)
                            {
                                this.levelClearText.text = this._currentLevelAnimalMatches.ToString();
                                this.levelClearText.Commit();
                            }
                            
                            // Type 1 pairs count toward the level total but get no match sound.
                            // handle_matches gives them the poof path instead of the heart and
                            // points.
                            if(((Props)animal.GetComponent(typeof(Props)))._type != 1)
                                this.do_match_sound();
                        }
                    }
                }
            }
        }
        this.check_goal();
    }

    /// <summary>
    /// Runs at random from LateUpdate. First pass: each item more than 25 above the mesh's local
    /// origin probes a radius-2 sphere 35 units below it along the mesh's down axis; if nothing is
    /// there it drops 25. Once it ends below 25.5 it snaps to 25, and an active skull is angered
    /// with a sound. An item at y 75 with nothing under it moves to 50, and on a later run to 25.
    /// Second pass: any item with nothing in a radius-1 sphere 50 units above it gets
    /// _canHaveStacker.
    /// </summary>
    public virtual void check_for_floaters()
    {
        Collider[] hit;
        RainDrop_AI ai;
        foreach (Transform child in this._mesh.transform)
        {
            if(child.gameObject.layer == PlayerAI.gameItem)
            {
                GameObject go = child.gameObject;
				if (go) {
					ai = (RainDrop_AI)go.GetComponent(typeof(RainDrop_AI));
					 
					if(go.transform.localPosition.y > 25 ){

						hit = Physics.OverlapSphere(go.transform.position + -_mesh.transform.up * 35, 2);
						if (hit.Length == 0) {
							go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 25, go.transform.localPosition.z);
							if(go.transform.localPosition.y < 25.5F)
							{ 
								go.transform.localPosition = new Vector3(go.transform.localPosition.x, 25, go.transform.localPosition.z);
								if(ai && ai.isSkull && ai._isActive)
								{ 
									((Props)go.GetComponent(typeof(Props))).skull_pissed();
									this.play_skull_mad_sound();
								}
							}
						}
					}
				}
            }
        }
        foreach (Transform child in this._mesh.transform){
            GameObject childObject = child.gameObject;
            if( childObject && child.gameObject.layer == PlayerAI.gameItem )
            {
                   
                hit = Physics.OverlapSphere(childObject.transform.position + new Vector3(0f,50f,0f), 1);
                if (hit.Length == 0 && (RainDrop_AI)childObject.GetComponent(typeof(RainDrop_AI)))
                    ((RainDrop_AI)childObject.GetComponent(typeof(RainDrop_AI)))._canHaveStacker = true;
                
            }
        }

    }
	/// <summary>
	/// A goal slot counts as complete once its counter reaches gi.needed. The
	/// *_goal_done flags make the particle and the sounds fire once per level even though this runs
	/// after every sweep.
	/// </summary>
	public virtual void check_goal()
	{
        if (!PlayerAI._levelWon && this.goals != null) {
			for(int i=0; i < this.goals.length; i++)
			{
				var gi = (GoalItem)this.goals[i];
				// gi.go must have been set by set_goal. That holds for every slot in goals after
				// set_goal runs.
				GoalObjectAI goai = (GoalObjectAI)gi.go.GetComponent(typeof(GoalObjectAI));
				var animalType = gi._type;
				if(animalType == "monkey"){
					if(this.monkey_count >= gi.needed){
						
						// Setting completed to 1 is what LateUpdate multiplies across all slots to
						// detect a finished level. The flag is never cleared here, so a slot stays
						// complete for the rest of the level.
						gi.completed = 1;
						if(!this.monkey_goal_done)
                        {
							goai.do_particle();
                            this.monkey_goal_done = true;
							// The Stop before each goal sound cuts any one-shots still playing on
							// _audioSource, so the goal chime is not buried.
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
							this._audioSource.PlayOneShot(this.monkeySound);
						}
						
					}
				} else if(animalType == "lion"){
					
					if(this.lion_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.lion_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.lion_goal_done = true;
                           	this._audioSource.PlayOneShot(this.lionSound);

						}
						
					}
				} else if(animalType == "elephant"){
					
					if(this.elephant_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.elephant_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.elephant_goal_done = true;
                           	this._audioSource.PlayOneShot(this.elephantSound);

						}
					}
					
				} else if(animalType == "giraffe"){
					
					if(this.giraffe_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.giraffe_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.giraffe_goal_done = true;
                           	this._audioSource.PlayOneShot(this.giraffeSound);

						}
						
					}
				} else if(animalType == "koala"){
					
					if(this.koala_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.koala_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.koala_goal_done = true;
                           	this._audioSource.PlayOneShot(this.koalaSound);

						}
						
					}
				} else if(animalType == "rhino"){
					
					if(this.rhino_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.rhino_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.rhino_goal_done = true;
                           	this._audioSource.PlayOneShot(this.hippoSound);

						}
					}
					
				} else if(animalType == "sheep"){
					
					if(this.sheep_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.sheep_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.sheep_goal_done = true;
                           	this._audioSource.PlayOneShot(this.sheepSound);

						}
						
					}
				} else if(animalType == "bear"){
					
					if(this.bear_count >= gi.needed){
						
						gi.completed = 1;
						if(!this.bear_goal_done)
                        {
							goai.do_particle();
							this._audioSource.Stop();
							this._audioSource.PlayOneShot(this._goalMatchSound);
                            this.bear_goal_done = true;
                           	this._audioSource.PlayOneShot(this.bearSound);

						}
						
					}
				} 
				
			}
		}
		return;
	}

	/// <summary>
	/// Counts the slots whose type's done flag is set and compares that with the slot count. A slot
	/// whose type is not one of the eight names never counts, so such a level never reports true.
	/// An empty goals array reports true, because 0 equals 0.
	/// </summary>
	public virtual bool determine_all_goals_met()
	{
		var goal_count = this.goals.length;
		var done_count = 0;
		for(int i=0; i < this.goals.length; i++)
		{
			var gi = (GoalItem)this.goals[i];

			var goal_type = gi._type;
			if(goal_type == "monkey"){
				if(this.monkey_goal_done)
					done_count++;
					
			} else if(goal_type == "lion"){
				if(this.lion_goal_done)
					done_count++;
			} else if(goal_type == "elephant"){
				if(this.elephant_goal_done)
					done_count++;
			} else if(goal_type == "giraffe"){
				if(this.giraffe_goal_done)
					done_count++;
			} else if(goal_type == "koala"){
				if(this.koala_goal_done)
					done_count++;
			} else if(goal_type == "rhino"){
				if(this.rhino_goal_done)
					done_count++;
			} else if(goal_type == "sheep"){
				if(this.sheep_goal_done)
					done_count++;
			} else if(goal_type == "bear"){
				if(this.bear_goal_done)
					done_count++;
			} 
			
		}
		return (done_count == goal_count );
		
	}

	/// <summary>
	/// Spawns wood particles 100 below the hit, flashes the sky and adds 2 damage. At 6 or more the
	/// game ends. Otherwise a fountain particle is attached to the mesh at the hit's x, with a y 4
	/// to 14 units below the boat (the integer Random.Range excludes 15), so the leak rides with
	/// the boat.
	/// </summary>
	public virtual void sawFishHit(Vector3 pos)
	{
        GameObject wood = CFX_SpawnSystem.GetNextObject(this._sawFishWoodParticles,true);
        wood.transform.position = pos + new Vector3(0,-100,0);
		this.sfxAudio.PlayOneShot(this.woodBreaks);
		this._cam.backgroundColor = Color.red;
		this.do_flash();
		this.bomb_hits += 2;
		this.update_boat_health();
       
    	if (this.bomb_hits >= 6)
    		this.do_GameOver();
    	else {
    		GameObject leak = CFX_SpawnSystem.GetNextObject(this._waterFountainParticles,true);
    		leak.transform.position = new Vector3(pos.x, this.transform.position.y - Random.Range(4, 15), -20);
    		leak.transform.parent = this._mesh.transform;
    		leak.name = "water_leak";
    	}
	}

	/// <summary>
	/// Plays the blast, sends every aboard item and every game-item child of the mesh off the boat
	/// via abandon_me with the blast's x, empties _animals and adds 1 damage. An item can get
	/// abandon_me twice, because the two loops overlap.
	/// </summary>
	public virtual void abandonShip(Vector3 ex_pos)
	{
		this._audioSource.Stop();
		this._audioSource.PlayOneShot(this._abandonShipSound);
		this._audioSource.PlayOneShot(this.skullExplode);

		this._audioSource.PlayOneShot(this.bombSound);
        GameObject boat_hit = CFX_SpawnSystem.GetNextObject(this._boatHitParticles,true);
		boat_hit.transform.position = ex_pos + new Vector3(0, -50, -30);

        GameObject skull_explode = CFX_SpawnSystem.GetNextObject(this._skullExplodeParticles,true);
		skull_explode.transform.position = ex_pos + new Vector3(0, -30, -40);
		for (int i = 0; i < this._animals.length; i++)
		{
			GameObject animal = (GameObject)this._animals[i];
			if (animal)
			{
				((RainDrop_AI)animal.GetComponent(typeof(RainDrop_AI))).abandon_me(ex_pos.x);
			}
		}

		foreach (Transform child in this._mesh.transform)
		{
			int r = UnityEngine.Random.Range(-5, 5);

			if(child.gameObject.layer == PlayerAI.gameItem)
			{
				((RainDrop_AI)child.GetComponent(typeof(RainDrop_AI))).abandon_me(ex_pos.x);


			}
		}
		this._animals = new UnityScript.Lang.Array();
		this._cam.backgroundColor = Color.red;
		this.do_flash();
		this.bomb_hits += 1;
		this.update_boat_health();
		if (this.bomb_hits >= 6)
			this.do_GameOver();
	}

	/// <summary>
	/// Runs after Update so the clamps apply to this frame's movement. The completion test
	/// multiplies every slot's completed value: any 0 keeps the product 0, and all 1s give 1.
	/// level_complete sets _levelWon, so it fires once. A non-null goals array with no slots gives
	/// a product of 1 and completes the level at once.
	/// </summary>
	public virtual void LateUpdate()
	{
        if (!PlayerAI._isSunken && PlayerAI._playingGame && !this._gameIsPaused) {

            this.my_xpos = Mathf.Clamp(this.my_xpos, this.x_min, this.x_max);


            this.transform.position= new Vector3(Mathf.Clamp(this.transform.position.x, this.x_min, this.x_max),this.transform.position.y,this.transform.position.z); 


            // Random.Range(0, 8) returns an integer from 0 to 7, so the float check runs on about
            // one frame in eight, and only when the mesh has at least two children.
            if (this._mesh.transform.childCount >= 2 && !PlayerAI._levelWon && Random.Range(0,8) < 1)
                this.check_for_floaters();
            
            if (this.goals != null) {
                int completed_product = 1;            
                for (int i = 0; i < this.goals.length; ++i)
                {
                    var gi = (GoalItem)this.goals[i];
                    completed_product *= gi.completed;
                }
                if (completed_product != 0 && !PlayerAI._levelWon)
                {
                    this.level_complete();
                    this._sun.gameObject.active = true;
                    ((SunAI)this._sun.GetComponent(typeof(SunAI))).show_me();
                }
            }

        }
		
		return;
	}

	/// <summary>
	/// Detaches every aboard item from the boat, removes its RainDrop_AI and adds DEATH_DROPAI, so
	/// it stops acting as a cargo item. The list is emptied either way.
	/// </summary>
	public virtual void disconnect_anchored()
	{
		if(this._animals != null && this._animals.length != 0) {
			for(int i = 0; i < this._animals.length; i++)
			{
				var animal = (GameObject)this._animals[i];
				var throw_num = UnityEngine.Random.Range(-5, 5);
				if(animal)
				{
					animal.transform.parent = null;
					Destroy((RainDrop_AI) animal.GetComponent(typeof(RainDrop_AI)));
					animal.AddComponent(typeof(DEATH_DROPAI));
				}
			}
		}
		this._animals = new UnityScript.Lang.Array();
		return;
	}

	/// <summary>
	/// Lerping toward 0 by deltaTime * 0.001 removes only a tiny fraction each frame. At 60 fps a
	/// full gauge of 3 loses about 0.003 per second.
	/// </summary>
	public virtual void update_gauges()
	{
	 	this.yellowBirdGauge = Mathf.Lerp(this.yellowBirdGauge, 0, Time.deltaTime * 0.001F);
	   	this.redBirdGauge = Mathf.Lerp(this.redBirdGauge, 0, Time.deltaTime * 0.001F);
	   	this.blueBirdGauge = Mathf.Lerp(this.blueBirdGauge, 0, Time.deltaTime * 0.001F);
	}

	/// <summary>
	/// Handles a tap on carrier bird id 0 (blue, repair), 1 (yellow, clock) or 2 (red, bomb). If
	/// that power is not ready, the tap plays a tap sound and adds gaugeInc to the gauge, up to 3.
	/// If it is ready, a random short chirp plays instead. The gauges are passed to the interface
	/// truncated to int, so 2.5 shows as 2.
	/// </summary>
	public virtual void carrierBirdTapped(int id,Vector3 pos)
	{
		// The integer overload of Random.Range excludes its maximum, so any of the four short
		// chirps can be picked.
		var short_chirp = this.shortChirps[Random.Range(0,this.shortChirps.length)];

		var bad_chirp = this.badChirps[Random.Range(0,this.badChirps.length)];

		switch(id)
		{
			case 0:
				if(!this._carrierInterfaceScript.repair_tap_OK)
				{
					this._audioSource.PlayOneShot(this.birdTapSound);
					this.blueBirdGauge += this.gaugeInc;
					if (this.blueBirdGauge > 3) {
						this.blueBirdGauge = 3;
					}
				}
				else
				{
					this._audioSource.PlayOneShot((AudioClip)short_chirp);
					
					
				}
			break;

			case 1:
				
				if(!this._carrierInterfaceScript.clock_tap_OK)
				{
					this._audioSource.PlayOneShot(this.birdTapSound);
					this.yellowBirdGauge += this.gaugeInc;
					if (this.yellowBirdGauge > 3) {
						this.yellowBirdGauge = 3;
					}
					
				}
				else
				{
					this._audioSource.PlayOneShot((AudioClip)short_chirp);
				}
			break;
			
			case 2:
				
				if(!this._carrierInterfaceScript.bomb_tap_OK)
				{
					this._audioSource.PlayOneShot(this.birdTapSound);
					this.redBirdGauge += this.gaugeInc;
					if (this.redBirdGauge > 3) {
						this.redBirdGauge = 3;
					}
				}
				else
				{
					this._audioSource.PlayOneShot((AudioClip)short_chirp);
					
				}

			break;

			default:
			break;

		}

		this.yellowBirdGauge = Mathf.Clamp(this.yellowBirdGauge, 0, 3);
		this.redBirdGauge = Mathf.Clamp(this.redBirdGauge, 0, 3);
		this.blueBirdGauge = Mathf.Clamp(this.blueBirdGauge, 0, 3);

		this._carrierInterfaceScript.update_gauges((int)this.blueBirdGauge, (int)this.yellowBirdGauge, (int)this.redBirdGauge);
	}

	/// <summary>
	/// Advances birdHitIndex once here. get_next_birdHit advances it again before searching, so
	/// each call moves the ring start by two.
	/// </summary>
	public virtual void make_birdHit(int id, Vector3 pos)
	{
		birdHitIndex++;
		if(birdHitIndex > this.birdHitArray.length-1)
			birdHitIndex = 0;

		GameObject birdHit = this.get_next_birdHit();
		Vector3 hitPos = new Vector3();

		switch(id)
		{
			case 0:
				 hitPos = this.hammer_icon.transform.position;
			break;

			case 1:
				 hitPos = this.clock_icon.transform.position;
			break;

			case 2:
				 hitPos = this.bomb_icon.transform.position;
			break;

			default:
			break;
		}
	}

	/// <summary>
	/// Advances a ring index over the 20-entry pool and returns the first hit object at or after it,
	/// wrapping round, that is not flying; null only when all of them fly.
	/// </summary>
	public virtual GameObject get_next_birdHit()
	{
		birdHitIndex++;

		if(birdHitIndex > this.birdHitArray.length-1)
			birdHitIndex = 0;

		for(int n = 0; n < this.birdHitArray.length; n++)
		{
			// Wraps with modulo, so with 20 entries and the index at 19 the search order is 19, 0,
			// 1 … 18.
			GameObject go = (GameObject)this.birdHitArray[(birdHitIndex + n) % this.birdHitArray.length];
			if(!((BirdHItAI)go.GetComponent(typeof(BirdHItAI)))._isFlying)
				return go;

		}
		return null;
	}

	/// <summary>
	/// Id mapping here is 0 hammer, 1 bomb, 2 clock. That differs from carrierBirdTapped, where 1
	/// is the clock bird and 2 the bomb bird.
	/// </summary>
	public virtual void rewardCarrierItem(int id)
	{
		switch(id)
		{
			case 0:
				StartCoroutine(this.use_hammer());
			break;

			case 1:
				this.use_bomb();
			break;

			case 2:
				StartCoroutine(this.use_clock());
			break;

			default:
			break;
		}
	}

	/// <summary>
	/// Fires the clock only during live, unpaused, unwon play, when the interface says the clock is
	/// ready and the yellow gauge is exactly 3. The gauge is clamped to at most 3, so that means
	/// fully charged. The local effect and the interface animation both start, and the gauge is
	/// emptied.
	/// </summary>
	public virtual void OnSwipeRight()
	{
		if (this._carrierInterfaceScript.clock_tap_OK && !PlayerAI._isSunken && PlayerAI._playingGame && !this._gameIsPaused && !PlayerAI._levelWon && PlayerAI._playingGame && this.yellowBirdGauge == 3) {
			StartCoroutine(this.use_clock());
			this._carrierInterfaceScript.StartCoroutine(this._carrierInterfaceScript.use_clock());
			this.yellowBirdGauge = 0;
		}
		return;
	}

	/// <summary>
	/// Same gate as OnSwipeRight, with the repair flag and the blue gauge. It starts the hammer
	/// repair.
	/// </summary>
	public virtual void OnSwipeDown()
	{
		if (this._carrierInterfaceScript.repair_tap_OK && !PlayerAI._isSunken && PlayerAI._playingGame && !this._gameIsPaused && !PlayerAI._levelWon && PlayerAI._playingGame && this.blueBirdGauge == 3) {
			StartCoroutine(this.use_hammer());
			this._carrierInterfaceScript.StartCoroutine(this._carrierInterfaceScript.use_hammer());
			this.blueBirdGauge = 0;
		}
		return;
	}

	/// <summary>
	/// Same gate with the bomb flag and the red gauge. use_bomb runs at once because it is not a
	/// coroutine.
	/// </summary>
	public virtual void OnSwipeUp()
	{
		if (this._carrierInterfaceScript.bomb_tap_OK && !PlayerAI._isSunken && PlayerAI._playingGame && !this._gameIsPaused && !PlayerAI._levelWon && PlayerAI._playingGame && this.redBirdGauge == 3) {
			this.use_bomb();
			this._carrierInterfaceScript.StartCoroutine(this._carrierInterfaceScript.use_bomb());
			this.redBirdGauge = 0;
		}
		return;
	}

    /// <summary>
    /// Three modes. Live play steers the boat, ticks the timer, relaxes the sky and camera, and
    /// tracks the water. Won play centres the boat and drains the timer bonus. Sunk (when not
    /// paused) tips the mesh and lowers the boat. Bobbing, scheduled match checks and float timing
    /// run in both unsunk modes.
    /// </summary>
    public virtual void Update()
    {
        if (!PlayerAI._isSunken && PlayerAI._playingGame && !this._gameIsPaused) {
            this.count += Time.deltaTime * this.scrollSpeed;
            if (!PlayerAI._levelWon && PlayerAI._playingGame) {

				this._currentLevelTime = Time.time - this._levelStartTime;
                this.check_finger_press();
                
                // Android eases the sky colour and camera y faster (rates 16 and 30) than other
                // platforms (8 and 12), so flashes and shakes settle sooner there.
                if(onAndroid)
                {
                    this._cam.backgroundColor = Color.Lerp(this._cam.backgroundColor,new Color(0.09F,0,0.09F,1),Time.deltaTime * 16);
                    this._cam.transform.position = new Vector3(this._cam.transform.position.x,Mathf.Lerp(this._cam.transform.position.y, 0, Time.deltaTime * 30),this._cam.transform.position.z);
                    this.handle_input();
                }
                else
                {
                    this._cam.backgroundColor = Color.Lerp(this._cam.backgroundColor,new Color(0.09f,0,0.09f,1),Time.deltaTime * 8);
                    this._cam.transform.position = new Vector3(this._cam.transform.position.x,Mathf.Lerp(this._cam.transform.position.y,0,Time.deltaTime * 12),this._cam.transform.position.z);
                    this.handle_input();
                }

                this._targetDrownLevel = Mathf.Clamp(this._targetDrownLevel, -0.63f, 4.0f);
                // Sinks the boat once the drown water's local y rises above 1.8.
                if (this._drownWater && !(this._drownWater.transform.localPosition.y <= 1.8f)) {
                     this.sink_me();
                }

                // One countdown tick per second: 100 off the timer, which then redraws and may end
                // the game.
                if (Time.time > this._bonusTimeDelay) {
                    this._bonusTimeDelay = Time.time + 1;
                    this._bonusTime -= 100;
                    this.updateBonusTime( this._bonusTime);
                }


                // Eases the rain volume back to the stored setting at rate 10 during live play.
                this.sfxAudio.volume = Mathf.Lerp(this.sfxAudio.volume, AudioControllerAI.audioVolume, Time.deltaTime * 10);

               
                // Fades the red frame back to white between ticks while the timer is in the low
                // band.
                if (this._bonusTime > 0 && this._bonusTime < 2000)
                    this._bonusTimeFrame.color = Color.Lerp(this._bonusTimeFrame.color, new Color(1, 1, 1, 1), Time.deltaTime * 2);
                
                this._water.transform.position = new Vector3(this._water.transform.position.x,
                                                     Mathf.Lerp(this._water.transform.position.y, this.waterLevel, Time.deltaTime * 2),
                                                     this._water.transform.position.z);
                
                
            } else {
                // After a win the sky eases to a light blue, my_xpos drifts to x 240 and the boat
                // follows it upright, so the tally starts from the centre.
                this._cam.backgroundColor = Color.Lerp(this._cam.backgroundColor,new Color(0.49f,0.89f,1,1),Time.deltaTime * 8);
                 this.my_xpos = Mathf.Lerp(this.my_xpos, 240, Time.deltaTime * 2);
                this.transform.position = new Vector3(Mathf.Lerp(this.transform.position.x,my_xpos,Time.deltaTime * 5),this.transform.position.y,this.transform.position.z);
                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 2);
				
				if (this._targetSpot) {
					this._targetSpot.transform.position = new Vector3(this.my_xpos, this._targetSpot.transform.position.y, this._targetSpot.transform.position.z);
				}

                // Converts leftover time into points: each tick removes 100 from the timer and
                // adds 100 to the score with a chime. Ticks are 0.009 s apart on Android and 0.04
                // s elsewhere. 3000 left gives 30 ticks, 3000 points and about 1.2 s on desktop.
                // At zero the bonus stops and check_reward starts once.
                if (this._doingTimerBonus) {
                    if (Time.time > this._bonusTimeDelay) {
                        if (PlayerAI.onAndroid)
                            this._bonusTimeDelay = Time.time + 0.009F;
                        else
                            this._bonusTimeDelay = Time.time + 0.040F;
                        this._bonusTime -= 100;
                        this._bonusTime = Mathf.Clamp(this._bonusTime, 0, 7500);
                        this.score_up(100);
                        this._audioSource.PlayOneShot(this._bonusChime);
                        this.updateBonusTime(this._bonusTime);
                    }
                    if (this._bonusTime <= 0){
                        this._bonusTime = 0;
                        this._doingTimerBonus = false;
                        StartCoroutine(this.check_reward());
                    }
                }
            }
            this._mesh.transform.Translate(0, Mathf.Sin(this.count) * -0.02f, 0);
            // Runs a scheduled match check once, then pushes the next one out by 100000 s until
            // something reschedules it.
            if (Time.time > this.check_match_timer) {
                this.initiate_match_check();
                this.check_match_timer = Time.time + 100000;
            }

            if (Time.time > this.float_check_delay && !this._tallying)
                this.float_check_delay = Time.time + 0.15F;
        } else if (!this._gameIsPaused) {
            this._mesh.transform.rotation = Quaternion.Slerp(this._mesh.transform.rotation, this._targetSinkRot, Time.deltaTime);

            this._cam.backgroundColor = Color.Lerp(this._cam.backgroundColor, new Color(0.8f, 0, 0, 1), Time.deltaTime * 0.05F);
            this.transform.Translate(0, -30 * Time.deltaTime, 0);
            if (transform.localPosition.y < -200) {
                this.transform.localPosition = new Vector3(transform.localPosition.x, -200, transform.localPosition.z);
            }
        }
        this._targetDrownLevel = Mathf.Clamp(this._targetDrownLevel, this._startWaterLevel, 3.0f);
        
        return;
    }

	/// <summary>
	/// On a press, converts the pointer into world space at z -40 and gathers colliders within 25
	/// units. Carrier birds get handle_touch with their own _type. Game items whose Props type is 2
	/// or more get tapMe. Both spawn tap particles 80 units toward the camera. Types 0 and 1 ignore
	/// taps.
	/// </summary>
	public virtual void check_finger_press()
	{
		if (Input.GetMouseButtonDown(0)) {

			Vector3 pos = this._cam.ScreenToWorldPoint(Input.mousePosition);
			pos.z = -40;

			Collider[] hit = Physics.OverlapSphere(pos, 25);
			GameObject obj;
			foreach (Collider ck in hit){
				if(!ck)
					continue;

				if(ck.transform.gameObject.layer == PlayerAI.carrierBirdLayer){
				
					obj = (GameObject)CFX_SpawnSystem.GetNextObject(this._fingerTapParticles, true);
					obj.transform.position = pos + new Vector3(0f, 0f, -80f);

					((CarrierDelegate) ck.transform.gameObject.GetComponent(typeof(CarrierDelegate))).handle_touch(((CarrierDelegate) ck.transform.GetComponent(typeof(CarrierDelegate)))._type);
				}
				else if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
					if (ck.transform.GetComponent(typeof(Props)) && ((Props) ck.transform.GetComponent(typeof(Props)))._type >= 2) {
						obj = CFX_SpawnSystem.GetNextObject(this._fingerTapParticles, true);
						obj.transform.position = pos + new Vector3(0f, 0f, -80f);
						
						((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).tapMe();
					}
				}
			}
		}
        return;
    }

    /// <summary>
    /// After a second, awards the highest medal whose threshold the level's match count reaches and
    /// shows its coin. With thresholds 5, 10, 15 and 20, twelve matches give silver. Below bronze
    /// no coin appears, and this method starts showNextGoal itself.
    /// </summary>
    public virtual IEnumerator check_reward()
    {
        yield return new WaitForSeconds(1);

        if (this._currentLevelAnimalMatches >= this.platinum_requirement) {
            this._totalPlatinum++;
            this._RewardCoin.gameObject.active = true;
            ((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).StartCoroutine(((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).showPlatinum());

        } else if (this._currentLevelAnimalMatches < this.platinum_requirement && this._currentLevelAnimalMatches >= this.gold_requirement){
            this._totalGold++;
            this._RewardCoin.gameObject.active = true;
            ((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).StartCoroutine(((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).showGold());
		
        } else if (this._currentLevelAnimalMatches < this.gold_requirement && this._currentLevelAnimalMatches >= this.silver_requirement){
			this._totalSilver++;
            this._RewardCoin.gameObject.active = true;
            ((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).StartCoroutine(((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).showSilver());
		
		} else if (this._currentLevelAnimalMatches < this.silver_requirement && this._currentLevelAnimalMatches >= this.bronze_requirement){
            this._totalBronze++;
			this._RewardCoin.gameObject.active = true;
            ((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).StartCoroutine(((RewardCoinAI) this._RewardCoin.GetComponent(typeof(RewardCoinAI))).showBronze());
	       
        } else {
			StartCoroutine(this.showNextGoal());
        }
        yield break;
    }

    /// <summary>
    /// Moves from a finished level to the next goal screen. It hides the loading bird and washes
    /// the pool. If no group is left, the game is won and the method stops. Otherwise it closes the
    /// clouds, plays the level start sound, clears the old goal markers, runs set_goal, zeroes the
    /// floor scroll offsets and resets the timer frame colour. After a wait, it places the goal
    /// list at local y -250.
    /// </summary>
    public virtual IEnumerator showNextGoal()
    {
        GameObject lb = GameObject.Find("loading_bird");
        if(lb)
            ((LoadingBirdAI)lb.GetComponent(typeof(LoadingBirdAI))).StartCoroutine(((LoadingBirdAI)lb.GetComponent(typeof(LoadingBirdAI))).hide_me());

        ((GamePoolObject)this._gamePoolObject.GetComponent(typeof(GamePoolObject))).wash_animals();

 		yield return new WaitForSeconds(0.1F);

		int tempNextLevel = this.current_goalIndex + 1;
 		
		// Uses the same index set_goal is about to reach, so the won case is caught here before
		// the clouds close.
		if (tempNextLevel > this.goal_groups.length - 1) {
			this._hud.hide();
            this.do_GameWon();
            yield break;
		}

        this._hud.hide_score();

        StartCoroutine(this.close_cloud_curtains());

        yield return new WaitForSeconds(0.4F);

        this.scoreMesh.gameObject.SetActiveRecursively(false);
        this.sfxAudio.Stop();
        this.sfxAudio.PlayOneShot(this.levelBegin);


        this._hud.hide();

        foreach (Transform child in this.goalList.transform) {
            if (child.tag == "goal_list_object") {
                Destroy(child.gameObject);
            }
        }

        this.set_goal();
        this._camTargetY = 860;
        ((FloorMover)this.fWater.GetComponent(typeof(FloorMover))).offset = 0;
        ((FloorMover)this.bWater.GetComponent(typeof(FloorMover))).offset = 0;
        this._bonusTimeFrame.color = new Color(1, 1, 1, 1);

		this._showingNextGoal = true;
		
        if(onAndroid)
            yield return new WaitForSeconds(0.75F);
        else
            yield return new WaitForSeconds(2);
        

        var vp = this.goalList.transform.localPosition;
        vp.y = -250;
        this.goalList.transform.localPosition = vp;
    }

    public virtual void playBGMusic(){
        this.sfxAudio.Stop();
        this.sfxAudio.clip = this._rainLoop;
        this.sfxAudio.Play();
    }

    /// <summary>
    /// Leaks are deactivated rather than destroyed, because they come from the CFX spawn pool,
    /// which hands objects out for reuse.
    /// </summary>
    public virtual void kill_leaks()
    {
        GameObject[] allGO = GameObject.FindGameObjectsWithTag("water_leak");
        for (int i = 0; i < allGO.Length; i++) {
            var go = allGO[i];
            go.SetActiveRecursively(false);
        }
    }


    /// <summary>
    /// Patches the first leak found: the band-aid is placed on it with z -1 and parented to the
    /// mesh so it rides the boat, and turned by 0 to 179 degrees. The leak is hidden, and after 2 s
    /// the band-aid is detached and parked at x -3000. Damage drops by 1 but never below 0, even
    /// when no leak exists.
    /// </summary>
    public virtual IEnumerator use_hammer()
    {

        this.sfxAudio.PlayOneShot(this.hammerSound);
        GameObject[] all_leaks = GameObject.FindGameObjectsWithTag("water_leak");
        if (all_leaks.Length != 0) {
            GameObject lg = all_leaks[0];
            this.bandAid.transform.position = new Vector3(lg.transform.position.x, lg.transform.position.y, -1);
            this.bandAid.transform.parent = this._mesh.transform;
            int rz = Random.Range(0, 180);
            var o = Quaternion.Euler(0, 0, rz); this.bandAid.transform.localRotation = o;

            lg.SetActiveRecursively(false);

            yield return new WaitForSeconds(2);
            this.bandAid.transform.parent = null;
            this.bandAid.transform.position = new Vector3(-3000, 0, 0);

        }
        this.bomb_hits--;
        if (this.bomb_hits <= 0)
            this.bomb_hits = 0;

        this.update_boat_health();
        yield break;
    }

    public virtual void update_boat_health()
    {
        ((BoatHealthAI)this.boatHealth.GetComponent(typeof(BoatHealthAI))).update_health(this.bomb_hits);
    }

    /// <summary>
    /// Adds 2000 to the timer, capped at 6500, so 5500 becomes 6500. The rain loop restarts after
    /// the rewind sound unless the level has been won by then.
    /// </summary>
    public virtual IEnumerator use_clock()
    {
        this.sfxAudio.Stop();
        this.sfxAudio.PlayOneShot(this.backSpinSound);
        this._bonusTime += 2000;
        this._bonusTime = Mathf.Clamp(this._bonusTime, 0, 6500);
        this.updateBonusTime(this._bonusTime);
        yield return new WaitForSeconds(0.666F);
        if(!PlayerAI._levelWon)
            this.playBGMusic();
    }

    /// <summary>
    /// Clears hazards within a 1000-unit sphere centred at (240, 427, -50). Type 1 items are
    /// removed; an anchored one first leaves the boat's list through remove_me. Sharks are hit
    /// through the SharkAI on the collider's parent, and sawfish through their own SawfishAI. Other
    /// item types are left alone.
    /// </summary>
    public virtual void use_bomb()
    {
        this._audioSource.Stop();
        this._audioSource.PlayOneShot(this.bombSound);
        this._cam.backgroundColor = Color.red;
        Collider[] hit = Physics.OverlapSphere(new Vector3(240f, 427f, -50f), 1000);
        GameObject obj;
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                if (((Props) ck.transform.gameObject.GetComponent(typeof(Props)))._type == 1) {
                    if (((RainDrop_AI) ck.transform.GetComponent(typeof(RainDrop_AI)))._isAnchored) {
                        obj = (GameObject) CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
                        obj.transform.position = ck.transform.position;
                        obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, -50);
                        
                       ((RainDrop_AI) ck.transform.GetComponent(typeof(RainDrop_AI))).remove_me();
                       ((RainDrop_AI) ck.transform.GetComponent(typeof(RainDrop_AI))).deactivate_me();
                    }
                    else {
                        obj = (GameObject) CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
                        obj.transform.position = ck.transform.position;
                        obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, -50);
                        ((RainDrop_AI) ck.transform.GetComponent(typeof(RainDrop_AI))).deactivate_me();
                    }
				}
            }
			else if (ck.transform.gameObject.tag == "shark") {
                obj = (GameObject) CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
                obj.transform.position = ck.transform.position;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, -50);
				((SharkAI) ck.transform.parent.transform.gameObject.GetComponent(typeof(SharkAI))).StartCoroutine(((SharkAI) ck.transform.parent.transform.gameObject.GetComponent(typeof(SharkAI))).bombHit());
			}
			else if (ck.transform.gameObject.tag == "sawfish") {
                obj = (GameObject) CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
                obj.transform.position = ck.transform.position;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, -50);
				((SawfishAI) ck.transform.GetComponent(typeof(SawfishAI))).bombHit();
			}
        }
        return;
    }

    /// <summary>
    /// Tallies a finished level. It clears leaks, shows the score, marks the level won, resets the
    /// dropper counters and then deactivates each item under the mesh one short step at a time.
    /// Each item found by the game_item tag under the mesh is replaced by a pooled stunt double
    /// that jumps to a grid slot and is worth 25 points. After a wait, _animals is emptied and the
    /// timer bonus starts.
    /// </summary>
    public virtual IEnumerator do_summary()
    {

        this.kill_leaks();
        this._hud.show_score();

       
        if(PlayerAI.onAndroid)
            yield return new WaitForSeconds(0.75F);
        else
            yield return new WaitForSeconds(2);
        

        PlayerAI._levelWon = true;
        this.sfxAudio.pitch = 1;
        ((NextChallengeListAI)this._nextChallengeList.GetComponent(typeof(NextChallengeListAI))).clear_me();

        this.totalCollected = 0;
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).shuffle_deck();
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper)))._gameCounter = 0;
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper)))._levelCounter = 0;

        this._targetDrownLevel = this._startWaterLevel;

        foreach (Transform child in this._mesh.transform) {
            GameObject childg = child.gameObject;
            if(child.gameObject.layer == PlayerAI.gameItem)
            {
                ((tk2dBaseSprite)((RainDrop_AI)childg.GetComponent(typeof(RainDrop_AI))).sprite).color = new Color(1,1,1,1);
                ((RainDrop_AI)childg.GetComponent(typeof(RainDrop_AI)))._isActive = false;
                ((RainDrop_AI)childg.GetComponent(typeof(RainDrop_AI)))._isRunning = false;
                
            }
            // This wait runs once per child of the mesh, not only for game items, so the pause
            // grows with everything parented there.
            if(onAndroid)
                yield return new WaitForSeconds(0.005F);
            else
                yield return new WaitForSeconds(0.01F);
        }
        if(onAndroid)
            yield return new WaitForSeconds(0.1F);
        else
            yield return new WaitForSeconds(0.25F);

        var matchers = new UnityScript.Lang.Array();
        foreach (Transform child in this._mesh.transform) {
            GameObject childg = child.gameObject;
            if(childg && child.gameObject.layer == PlayerAI.gameItem )
                   ((RainDrop_AI)childg.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = false;

        }
		this._tallying = true;

		// Grid slots run x -55, -30, -5, 20, 45 and then wrap, five per row, with rows 25 apart
		// from y -180. Twelve items fill rows of 5, 5 and 2, and the last one lands at (-30,
		// -130).
		int gxpos = -55;
		int gypos = -180;
		float counter = 0;
        
        var all_gameItems = GameObject.FindGameObjectsWithTag("game_item");
        int vi;
        var valid_animals = new UnityScript.Lang.Array();

        for(vi = 0; vi < all_gameItems.Length ; vi ++){
            GameObject vig = all_gameItems[vi];
            if(vig.transform.parent == this._mesh.transform)
                valid_animals.Push(vig);
        }
        
        for (int ci = 0; ci < valid_animals.length; ci++) {
            GameObject aaa = (GameObject) valid_animals[ci];
            if (aaa.layer == PlayerAI.gameItem) {

				this.stuntDoubleIndex++;

				if(this.stuntDoubleIndex > this.aStuntDoubles.length-1)
					this.stuntDoubleIndex = 0;

				Vector3 gPos = aaa.transform.position;
				Quaternion gRot = Quaternion.Euler(0, 0, Random.Range(-20, 20));
				Props gProps = (Props) aaa.GetComponent(typeof(Props));
				((RainDrop_AI)aaa.GetComponent(typeof(RainDrop_AI))).deactivate_me();
				

				Vector3 tpos = new Vector3(gxpos,gypos,-2);

				GameObject stuntDouble = (GameObject) this.aStuntDoubles[this.stuntDoubleIndex];
				
				Props sProps = (Props) stuntDouble.GetComponent(typeof(Props));
				sProps.set_texture(gProps._type);
				// Type 1 copies also show the skull, so they keep the look of the original item.
				if(gProps._type == 1)
					sProps.show_skull();

				stuntDouble.active = true;
				stuntDouble.transform.rotation = gRot;
				stuntDouble.transform.position = gPos;
				// Each jump starts 0.05 s after the previous one. On desktop the final wait is
				// counter + 1, so twelve items wait 1.6 s.
				counter += 0.05f;
				((JumpToIsland)stuntDouble.GetComponent(typeof(JumpToIsland))).StartCoroutine(((JumpToIsland)stuntDouble.GetComponent(typeof(JumpToIsland))).initialize( tpos, counter));
				
				gxpos += 25;

				if(gxpos > 55){
					gxpos = -55;
					gypos += 25;
				}

				this.score_up(25);

			
            }
        }

        if(onAndroid)
            yield return new WaitForSeconds(1);
        else
            yield return new WaitForSeconds(counter+1);
        
        this._animals = new UnityScript.Lang.Array();

        this.do_timer_bonus();
    }

    /// <summary>
    /// Waits, raises the dropper's difficulty and starts next_level.
    /// </summary>
    public virtual IEnumerator advance_to_next_level()
    {
        this._showingNextGoal = false;
        if(onAndroid)
            yield return new WaitForSeconds(1.5F);
        else
            yield return new WaitForSeconds(3);
        
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).increase_difficulty();
        StartCoroutine(this.next_level());
    }

    public virtual void do_timer_bonus()
    {
        this._doingTimerBonus = true;
    }

    /// <summary>
    /// Takes both items out of the boat's list and off the mesh, then resolves the pair. Type 1
    /// pairs get a poof. Other pairs get a heart at their midpoint, a rising popup value
    /// (matchValue grows by 100 per pair until OnGameStart resets it), 100 points and a short
    /// _animalMatch window. Both items are deactivated in either case.
    /// </summary>
    public virtual IEnumerator handle_matches(GameObject a, GameObject b)
    {

        // remove_me, called next, overwrites this with Time.time + 0.5, so the follow-up check
        // comes 0.5 s later.
        this.check_match_timer = Time.time + 1.5f;
        this.remove_me(a);
        this.remove_me(b);

        b.transform.parent = null;
        a.transform.parent = null;

        if(((Props) a.GetComponent(typeof(Props)))._type != 1)
        {
            GameObject heart = (GameObject)CFX_SpawnSystem.GetNextObject(this._heartParticles, true);
            heart.transform.position = 0.5F * (a.transform.position + b.transform.position);
            heart.transform.position = new Vector3(heart.transform.position.x, heart.transform.position.y, -50);
           
            
            matchValue += 100;
            ((PointMeshAI) this._pointMesh.GetComponent(typeof(PointMeshAI))).show_score(matchValue, heart.transform.position + new Vector3(0, 0, -40));
            
            ((RainDrop_AI)a.GetComponent(typeof(RainDrop_AI))).deactivate_me();
            ((RainDrop_AI)b.GetComponent(typeof(RainDrop_AI))).deactivate_me();
            this.score_up(100);

            PlayerAI._animalMatch = true;
            if(onAndroid)
                yield return new WaitForSeconds(0.25F);
            else
                yield return new WaitForSeconds(1);
            
            PlayerAI._animalMatch = false;

            if(onAndroid)
                yield return new WaitForSeconds(0.025F);
            else
                yield return new WaitForSeconds(0.1F);
        }else{
            GameObject poof = (GameObject)CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
            poof.transform.position = 0.5F * (a.transform.position + b.transform.position);
            poof.transform.position = new Vector3(poof.transform.position.x, poof.transform.position.y, -50);

            ((RainDrop_AI)a.GetComponent(typeof(RainDrop_AI))).deactivate_me();
            ((RainDrop_AI)b.GetComponent(typeof(RainDrop_AI))).deactivate_me();
        }

    }

    /// <summary>
    /// Probes five points 50 units from the item in world space: right, down-right, down, down-left
    /// and left, each with a radius-5 sphere. The first game item of the same Props type that can
    /// match and is not already matched (any item once the level is won) becomes the partner. Its
    /// type is counted and handle_matches is started. The return value is that type code, or 0 when
    /// no partner is found.
    /// </summary>
    public virtual int check_matches(UnityEngine.GameObject _go)
    {
        int val = 0;
        int matches = 0;
        UnityEngine.GameObject g;
        
        if (!((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).canMatch)
            return val;
        
        Collider[] hit = Physics.OverlapSphere(_go.transform.position + new Vector3(50, 0, 0), 5);
        
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                bool already_matched = ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched;
                if (!already_matched || PlayerAI._levelWon) {

                    if (ck.transform != _go.transform) {
                        if (((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).canMatch) {
                            int mytag = ((Props) _go.GetComponent(typeof(Props)))._type;
                            int othertag = ((Props)  ck.transform.GetComponent(typeof(Props)))._type;
                            if (mytag == othertag) {
                                ((Props) _go.GetComponent(typeof(Props))).eyes_wide_white();
                                ((Props) ck.transform.GetComponent(typeof(Props))).eyes_wide_white();
                                ((tk2dBaseSprite) ((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((tk2dBaseSprite) ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                ((RainDrop_AI)_go.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                
                                val = othertag;
                                matches += 1;
                                this.increment_count(othertag);
                                
                                // StartCoroutine runs handle_matches at once up to its first
                                // yield, so remove_me has already cleared the other items' flags
                                // before this method returns. In the last three probes, setting
                                // the pair's flags after this call still sticks, because the pair
                                // is no longer in _animals.
                                this.StartCoroutine(this.handle_matches(_go, ck.transform.gameObject));
                                return val;
                            }
                        }
                    }
                }
            }
        }
        
        hit = Physics.OverlapSphere(_go.transform.position + new Vector3(50, -50, 0), 5);
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                bool already_matched = ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched;
                if (!already_matched || PlayerAI._levelWon) {
                    if (ck.transform != _go.transform) {
                        if ( ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).canMatch) {
                            int mytag = ((Props) _go.GetComponent(typeof(Props)))._type;
                            int othertag = ((Props)ck.transform.GetComponent(typeof(Props)))._type;
                            if (mytag == othertag) {
                                ((Props) _go.GetComponent(typeof(Props))).eyes_wide_white();
                                ((Props) ck.transform.GetComponent(typeof(Props))).eyes_wide_white();
                                ((tk2dBaseSprite) ((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((tk2dBaseSprite) ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                ((RainDrop_AI)_go.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                
                                val = othertag;
                                matches += 1;
                                this.increment_count(othertag);

                                this.StartCoroutine(this.handle_matches(_go, ck.transform.gameObject));
                                return val;
                            }
                        }
                    }
                }
            }
        }


        hit = Physics.OverlapSphere(_go.transform.position + new Vector3(0, -50, 0), 5);
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                bool already_matched = ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched;
                if (!already_matched || PlayerAI._levelWon) {
                    if (ck.transform != _go.transform) {
                        if (((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).canMatch) {
                            int mytag = ((Props) _go.GetComponent(typeof(Props)))._type;
                            int othertag = ((Props)ck.transform.GetComponent(typeof(Props)))._type;
                            if (mytag == othertag) {
                                ((Props) _go.GetComponent(typeof(Props))).eyes_wide_white();
                                ((Props) ck.transform.GetComponent(typeof(Props))).eyes_wide_white();
                                ((tk2dBaseSprite) ((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((tk2dBaseSprite) ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                
                                val = othertag;
                                matches += 1;
                                this.increment_count(othertag);

                                this.StartCoroutine(this.handle_matches(_go, ck.transform.gameObject));
                                ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                ((RainDrop_AI)_go.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                return val;
                            }
                        }
                    }
                }
            }
        }

        hit = Physics.OverlapSphere(_go.transform.position + new Vector3(-50, -50, 0), 5);
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                bool already_matched = ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched;
                if (!already_matched || PlayerAI._levelWon) {
                    if (ck.transform != _go.transform) {
                        if (((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).canMatch) {
                            int mytag = ((Props) _go.GetComponent(typeof(Props)))._type;
                            int othertag = ((Props)ck.transform.GetComponent(typeof(Props)))._type;
                            if (mytag == othertag) {
                                ((Props) _go.GetComponent(typeof(Props))).eyes_wide_white();
                                ((Props) ck.transform.GetComponent(typeof(Props))).eyes_wide_white();
                                ((tk2dBaseSprite) ((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((tk2dBaseSprite) ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                
                                val = othertag;
                                matches += 1;
                                this.increment_count(othertag);

                                this.StartCoroutine(this.handle_matches(_go, ck.transform.gameObject));
                                ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                ((RainDrop_AI)_go.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                return val;
                            }
                        }
                    }
                }
            }
        }

        hit = Physics.OverlapSphere(_go.transform.position + new Vector3(-50, 0, 0), 5);
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                bool already_matched = ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched;
                if (!already_matched || PlayerAI._levelWon) {
                    if (ck.transform != _go.transform) {
                        if (((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).canMatch) {
                            int mytag = ((Props) _go.GetComponent(typeof(Props)))._type;
                            int othertag = ((Props)ck.transform.GetComponent(typeof(Props)))._type;
                            if (mytag == othertag) {
                                ((Props) _go.GetComponent(typeof(Props))).eyes_wide_white();
                                ((Props) ck.transform.GetComponent(typeof(Props))).eyes_wide_white();
                                ((tk2dBaseSprite) ((RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                ((tk2dBaseSprite) ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI))).sprite).color = Color.white;
                                
                                this.increment_count(othertag);
                                
                                val = othertag;
                                matches += 1;
                                this.StartCoroutine(this.handle_matches(_go, ck.transform.gameObject));
                                ((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                ((RainDrop_AI)_go.transform.GetComponent(typeof(RainDrop_AI)))._alreadyMatched = true;
                                return val;
                            }
                        }
                    }
                }
            }
        }
        
        return val;

        
    }

    /// <summary>
    /// Maps type codes 2 to 9 to monkey, lion, elephant, giraffe, koala, rhino, sheep and bear, and
    /// increments that count. Code 3 becomes lion. Any other code leaves the name null, so no
    /// slot's marker changes.
    /// </summary>
    public virtual void increment_count(int id)
    {
        string id_string = null;
        switch(id)
        {
            case 2:
                id_string = "monkey";
                this.monkey_count++;
                break;

            case 3:
                id_string = "lion";
                this.lion_count++;
                break;

            case 4:
                id_string = "elephant";
                this.elephant_count++;
                break;

            case 5:
                id_string = "giraffe";
                this.giraffe_count++;
                break;

            case 6:
                 id_string = "koala";
                this.koala_count++;
                break;

            case 7:
                id_string = "rhino";
                this.rhino_count++;
                break;

            case 8:
                id_string = "sheep";
                this.sheep_count++;
                break;

            case 9:
                id_string = "bear";
                this.bear_count++;
                break;
        }
        this.update_goalItemCount(id_string);
    }

    /// <summary>
    /// Every slot of the given type decrements its marker, so two slots of the same animal both
    /// count down for one pair.
    /// </summary>
    public virtual void update_goalItemCount(string id)
    {
        for(int i = 0; i < this.goals.length; i++)
        {
            GoalItem gi = (GoalItem)this.goals[i];
            if(gi != null && gi._type == id)
                ((GoalObjectAI)gi.go.GetComponent(typeof(GoalObjectAI))).decrement_amount();
        }
    }

    /// <summary>
    /// Prepares the next level's state: the boat's target is set to its current x, damage and the
    /// won flag are cleared, the level number goes up, the score is redrawn, the island is hidden
    /// and the deck is shuffled, followed by a wait.
    /// </summary>
    public virtual IEnumerator next_level()
    {
        this._goalComplete = false;
        xpos = this.my_xpos = this.transform.position.x;
        this._targetDrownLevel = this._startWaterLevel;

        ++PlayerAI.gameLevel;
        scoreMesh.text = string.Format("{0:0000000}", score);
        scoreMesh.Commit();
        
        PlayerAI._levelWon = false;
        
        this.bomb_hits = 0;
        ((EndLevelIslandAI)this._island.GetComponent(typeof(EndLevelIslandAI))).StartCoroutine(((EndLevelIslandAI)this._island.GetComponent(typeof(EndLevelIslandAI))).hide_me());
        ((RainDropper)this._rainDropper.GetComponent(typeof(RainDropper))).shuffle_deck();
        
        if(onAndroid)
            yield return new WaitForSeconds(1.5F);
        else
            yield return new WaitForSeconds(3);
        
    }

    /// <summary>
    /// Shifts the water target. Update eases the water object toward it during live play.
    /// </summary>
    public virtual void adjust_water_level(float val)
    {
        this.waterLevel += val;
    }

    /// <summary>
    /// Ends live play for the level. It shows the final score, adds the level time to the total,
    /// empties and hides the carrier gauges, destroys all sawfish with a poof, stops the rain,
    /// marks the level won, lowers the water to -13 and shows the island.
    /// </summary>
    public virtual void level_complete()
    {
        this.scoreMesh.gameObject.SetActiveRecursively(true);
        this.scoreMesh.text = string.Format("{0:0000000}", score);
		this.scoreMesh.color = new Color(Random.value, Random.value, Random.value, 1);
        this.scoreMesh.Commit();
        this.scoreMeshShadow.text = this.scoreMesh.text;
        this.scoreMeshShadow.Commit();

        this._totalPlayTime += this._currentLevelTime;

        if(this.levelClearText)
            this.levelClearText.color = new Color(0, 1, 0, 1);

        this.kill_leaks();
        this.yellowBirdGauge = 0;
        this.blueBirdGauge = 0;
        this.redBirdGauge = 0;

        this._carrierInterfaceScript.update_gauges((int)this.blueBirdGauge, (int)this.yellowBirdGauge, (int)this.redBirdGauge);
        this._carrierInterfaceScript.hide_all();

        UnityEngine.GameObject[] allGO = UnityEngine.GameObject.FindGameObjectsWithTag("sawfish");
        for (int i = 0; i < allGO.Length; i++) {
            var go = allGO[i];

            GameObject poof = (GameObject)CFX_SpawnSystem.GetNextObject(this._poofParticles, true);
            poof.transform.position = go.transform.position;
            poof.transform.position = new Vector3(poof.transform.position.x, poof.transform.position.y, -50);
            Destroy(go);
        }
        this.sfxAudio.Stop();

        PlayerAI._levelWon = true;
        this.waterLevel = -13;
        this._island.gameObject.SetActiveRecursively(true);
        ((EndLevelIslandAI)this._island.GetComponent(typeof(EndLevelIslandAI))).show_me();
    }

    public virtual void sink_me()
    {
        // Random.Range(0, 10) gives 0 to 9, so results 6 to 9 (four in ten) tip the boat to +85
        // degrees and the rest to -85.
        var result = Random.Range(0, 10);
        if (result > 5)
            this._targetSinkRot = Quaternion.Euler(0, 0, 85);
        else
            this._targetSinkRot = Quaternion.Euler(0, 0, -85);
        // Setting _isSunken switches Update to the sinking branch. Detaching the cargo lets the
        // items fall away on their own.
        PlayerAI._isSunken = true;
        this.disconnect_anchored();
    }

    public virtual void do_splash(Vector3 pos)
    {
    }

    public virtual void bombDunk(Vector3 pos)
    {

    }

    public virtual void animalDunk(Vector3 pos)
    {
        GameObject wse = (GameObject)CFX_SpawnSystem.GetNextObject(this._waterSplashParticles, true);
        wse.transform.position = pos;
        wse.transform.position = new Vector3(wse.transform.position.x, wse.transform.position.y, -50);

       this.sfxAudio.PlayOneShot(this.animalDunkSound);
    }

    public virtual void adjust_speed(float amount)
    {

    }

    /// <summary>
    /// Flashes the sky red. Update eases it back to the dark play colour during live play.
    /// </summary>
    public virtual void do_flash()
    {
        this._cam.backgroundColor = Color.red;
    }

    /// <summary>
    /// Does nothing before the first level has been played. Otherwise it clears leaks, hides the
    /// carrier UI, plays the breaking, game-over and laugh sounds on sfxAudio, shows the game-over
    /// sprite, hides the HUD, sinks the boat and resets the sky to the dark colour.
    /// </summary>
    public virtual void do_GameOver()
    {
		if (!this._first_time) {
			this.kill_leaks();
			this._carrierInterfaceScript.hide_all();
			this.sfxAudio.Stop();
			this.sfxAudio.PlayOneShot(this.woodBreaks);
			this.sfxAudio.PlayOneShot(this.gameOverMusic);
			this.sfxAudio.PlayOneShot(this.deah_laugh);
			this._gameOverSprite.SetActiveRecursively(true);
			((GAMEOVER_AI) this._gameOverSprite.GetComponent(typeof(GAMEOVER_AI))).StartCoroutine(((GAMEOVER_AI) this._gameOverSprite.GetComponent(typeof(GAMEOVER_AI))).show_me());
			this._hud.quickHide();
			this.sink_me();
			this._cam.backgroundColor = new Color(0.09f, 0, 0.09f, 1);
		}


    }

    /// <summary>
    /// Shows the won screen and starts the looping final score music.
    /// </summary>
    public virtual void do_GameWon()
    {
        this.gameWonObject.SetActiveRecursively(true);
        ((GameWonAI)this.gameWonObject.GetComponent(typeof(GameWonAI))).StartCoroutine(((GameWonAI)this.gameWonObject.GetComponent(typeof(GameWonAI))).show_me());
        this.play_finalScore_music();
        
    }

    /// <summary>
    /// Electrifies a lightning strike. Every anchored game item within 50 units, other than the
    /// target, gets a pooled stunt double placed over it on the mesh, both are electrified and the
    /// sky turns yellow. Then a double is placed over the target itself and the target is
    /// deactivated. The neighbours stay active here.
    /// </summary>
    public virtual void bolt_check(UnityEngine.GameObject _go)
    {
        int val = 0;
        int matches = 0;
        UnityEngine.GameObject g;
        
        Collider[] hit = Physics.OverlapSphere(_go.transform.position, 50);
        
        foreach (Collider ck in hit){
            if(!ck)
                continue;

            if (ck.transform.gameObject.layer == PlayerAI.gameItem) {
                if (((RainDrop_AI)ck.transform.GetComponent(typeof(RainDrop_AI)))._isAnchored) {
                    if (ck.transform != _go.transform) {

		            	this.stuntDoubleIndex++;

		            	if(this.stuntDoubleIndex > this.aStuntDoubles.length-1)
		            		this.stuntDoubleIndex = 0;

						g = (GameObject) this.aStuntDoubles[this.stuntDoubleIndex];
						
						g.active = true;
						g.transform.parent = this._mesh.transform;
						// Copies the neighbour's local position while the double is parented to
						// the mesh, so this lines up only for items that are themselves children
						// of the mesh.
						g.transform.localPosition = ck.transform.localPosition;
						g.transform.rotation = ck.transform.rotation;
						((Props)g.GetComponent(typeof(Props))).StartCoroutine(((Props)g.GetComponent(typeof(Props))).Electrify());
						((Props)ck.transform.GetComponent(typeof(Props))).StartCoroutine(((Props)ck.transform.GetComponent(typeof(Props))).Electrify());
						this._cam.backgroundColor = Color.yellow;
                    }
                }
            }
        }

        this.stuntDoubleIndex++;

        if(this.stuntDoubleIndex > this.aStuntDoubles.length-1)
    		this.stuntDoubleIndex = 0;

        g = (GameObject) this.aStuntDoubles[this.stuntDoubleIndex];
        
        g.active = true;
        g.transform.parent = this._mesh.transform;
        g.transform.localPosition = _go.transform.localPosition;
        g.transform.rotation = _go.transform.rotation;
        ((Props)g.GetComponent(typeof(Props))).StartCoroutine(((Props)g.GetComponent(typeof(Props))).Electrify());

        RainDrop_AI goai = (RainDrop_AI)_go.GetComponent(typeof(RainDrop_AI));
        goai.deactivate_me();

        this.audio.PlayOneShot(this.boltZap);

    }

    /// <summary>
    /// Deactivates every entry in the stunt double pool through StuntDouble_AI. It needs
    /// buildStuntDoubleCast to have run, and must not run after OnGameWon has destroyed the
    /// entries.
    /// </summary>
    public virtual void wash_stuntDoubles()
    {
        for(int i=0; i < this.aStuntDoubles.length; i++)
        {
            Object go = (Object) this.aStuntDoubles[i];
            GameObject g = (GameObject) go;
            ((StuntDouble_AI)g.GetComponent(typeof(StuntDouble_AI))).deactivate_me();
        }
    }

    public virtual void play_skull_mad_sound()
    {
        this.sfxAudio.PlayOneShot(this.skull_mad);
    }
}
