// The game scene (scene 1, "game") built in code the way the Unity scene file held it: the player
// on its boat in the water, the HUD with the pause menu, the goal list, the next-challenge panel, the
// weather (sun, clouds, lightning), the hazards (shark, sawfish, buzzards, skulls), the carrier birds
// and their side panel, the level-end island and reward coin, the game-over and game-won screens and
// the summary with its high-score entry. Prefabs are templates outside the scene (Engine.Prefab).
// World = screen pixels (480 x 854). Art is a blank placeholder and every sound an AudioClip named
// after its field (SceneKit.FillBlanks); objects that scripts call into are wired by hand.
// Colliders are made in an order where no button lies under an earlier collider (GameSummaryAI
// takes the first collider at a tap).
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Holds every top-level scene object made through Root, so the last step of Build can pass
    /// each one to SceneKit.FillBlanks. Templates made through Prefab are not added here, because
    /// Prefab fills them itself.
    /// </summary>
    static List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// Order matters here. The templates are made first because scene objects hold references to
    /// them. Then the summary and end screens are built, then the rest of the scene. The player's
    /// references are assigned near the end, once every target exists, and the FillBlanks pass runs
    /// last, after all hand wiring is done.
    /// </summary>
    public static void Build()
    {
        // The list is new on each build, so a later Build does not run FillBlanks again over roots
        // left from an earlier one.
        roots = new List<GameObject>();

        // ---- camera -------------------------------------------------------------------------
        GameObject camGo = Root("Main Camera", 0, 0, "MainCamera");   // the 2D camera's origin is the screen's bottom-left
        // This one camera is handed to CloudAI, AudioControllerAI and PlayerAI.
        Camera cam = Add<Camera>(camGo);
        // This source becomes PlayerAI._audioSource. It is separate from the AudioSource added to
        // the player object itself.
        AudioSource camAudio = Add<AudioSource>(camGo);

        // ---- prefabs (templates outside the scene) -------------------------------------------
        GameObject zap = Fx("lightning_zap"), blood = Fx("blood_particles"), goalFx = Fx("goal_particles");
        // The item template is made once and given to both GamePool and RainDropper, so both clone
        // the same object. The carrier template goes to the pool, and the stunt template goes to
        // the player.
        GameObject item = ItemPrefab(blood), carrier = CarrierPrefab(), stunt = StuntPrefab();
        // In a goal slot, the two animals sit at x -10 and +10, the star sits between them, and
        // the count sits at (20, -15).
        GameObject goalSlot = Prefab("goal_slot", "goal_list_object", 0, go =>
        {
            GoalObjectAI g = Add<GoalObjectAI>(go);
            g.animal1 = Spr("animal1", -10, 0, go); g.animal2 = Spr("animal2", 10, 0, go);
            g._star = Spr("star", 0, 0, go); g.howMany = Txt("how_many", 20, -15, go); g._ps = goalFx;
        });
        // The body is non-kinematic with gravity off, and the 60 x 60 box is solid rather than a
        // trigger, so the bubble collides with goal_wall instead of passing into it.
        GameObject bubble = Prefab("bubble", "goalCrates", 0, go =>
        {
            Body(go); Box(go, 60, 60);
            BubbleObjectAI b = Add<BubbleObjectAI>(go);
            b.animal1 = Spr("animal1", -8, 0, go); b.animal2 = Spr("animal2", 8, 0, go);
        });
        // The level bubble is larger at 80 x 80 and carries only a level number text, with no
        // animal sprites.
        GameObject levelBubble = Prefab("level_bubble", "goalCrates", 0, go =>
        {
            Body(go); Box(go, 80, 80);
            Add<BubbleObjectAI>(go).levelTextMesh = Txt("level_number", 0, 0, go);
        });
        // The order of this array decides the instruction indices read by the player wiring
        // further down (0 is match_animals, 7 is special). A new card needs its index added there
        // too.
        string[] cards = { "match_animals", "birdTap", "lightning", "skulls", "shark", "sawfish", "penalty", "special" };
        GameObject[] instructions = new GameObject[cards.Length];
        for (int i = 0; i < cards.Length; i++)
        {
            // Prefab runs the lambda at once, so each template gets its own card sprite. For
            // example, instruction_shark holds card_shark at (240, -300).
            string card = cards[i];
            instructions[i] = Prefab("instruction_" + card, "instruction", 0, go => Spr("card_" + card, 240, -300, go));
        }
        // The sawfish has a kinematic body and a 50 x 120 trigger. This template becomes
        // PlayerAI._finalSawFish.
        GameObject sawfish = Prefab("sawfish", "sawfish", 0, go =>
        {
            Body(go, true); Box(go, 50, 120, true);
            Add<SawfishAI>(go).sawfish = Anim("sawfish_sprite", 0, 0, go);
        });
        GameObject bolt = Prefab("lightning_bolt", null, 0, go => { Add<LightningBoltAI>(go); Spr("bolt_sprite", 0, 0, go); });
        // Each cloud clone carries the shared zap and bolt templates and the scene camera.
        GameObject cloud = Prefab("cloud", null, 0, go =>
        {
            CloudAI c = Add<CloudAI>(go);
            c.sprite = Spr("cloud_sprite", 0, 0, go); c.lightningZap = zap; c.lightningBolt = bolt; c._cam = cam;
        });
        GameObject rainParticle = Prefab("rain_particle", null, 0, go => Add<RainDropParticleAI>(go).sprite = Spr("rain_particle_sprite", 0, 0, go));
        GameObject birdHit = Prefab("bird_hit", null, 0, go => Add<BirdHItAI>(go)._sprite = Spr("bird_hit_sprite", 0, 0, go));
        GameObject finalCloud = Prefab("final_cloud", null, 0, go => Add<FinalScoreCloudAI>(go).sprite = Spr("final_cloud_sprite", 0, 0, go));
        // Only this template's sprite is used: it is given to GameManager_script further down, not
        // an object in the scene.
        GameObject spinner = Prefab("spinning_animal", null, 0, go => { Add<tk2dSprite>(go); Add<Sprite_script>(go); });

        // ---- summary, game over, game won (first: their buttons take taps first) --------------
        GameSummaryAI sum = BuildSummary();
        // (240, 427) is the centre of the 480 x 854 screen, and the banner sits 100 above it.
        GAMEOVER_AI over = Add<GAMEOVER_AI>(Root("game_over", 240, 427));
        over._redBGSprite = Spr("game_over_bg", 0, 0, over.gameObject);
        over._sprite = Spr("game_over_banner", 0, 100, over.gameObject);
        // Both game-over layers start at alpha 0. The background also starts with rgb 0, so
        // GAMEOVER_AI has to change its colour, not just its alpha, to show it.
        over._redBGSprite.color = new Color(0, 0, 0, 0);
        over._sprite.color = new Color(1, 1, 1, 0);
        // The game-over and game-won screens share the same summary object.
        over._gameSummary = sum.gameObject;
        over._cloud = finalCloud;
        GameWonAI won = Add<GameWonAI>(Root("game_won", 240, 427));
        won._sprite = Spr("game_won_banner", 0, 100, won.gameObject);
        won._sprite.color = new Color(1, 1, 1, 0);
        won._gameSummary = sum.gameObject;
        won._starParticles = Fx("star_particles");
        // The won screen and all its children start inactive. The summary still receives it as
        // _starController on the next line.
        won.gameObject.SetActiveRecursively(false);
        sum._starController = won.gameObject;

        // ---- the player: water > player_holder > boat ---------------------------------------
        GameObject water = Root("Water", 0, -13);
        GameObject player = Obj("Player", 240, 150, water, "player_holder");
        PlayerAI pl = Add<PlayerAI>(player);
        Add<AudioSource>(player);                      // PlayerAI.audio (menu sounds, timer warning, bolt zap)
        Add<SwipeAI>(player);
        // The boat is the object tagged "Player" on PlayerAI.playerLayer, with a solid 180 x 30
        // box. Its parent, the player holder, carries the scripts.
        GameObject boat = Obj("_Boat", 0, 0, player, "Player", PlayerAI.playerLayer);
        Add<tk2dSprite>(boat);
        Box(boat, 180, 30);

        // target_spot is a root at (240, 150), so it does not take the water's -13 offset.
        tk2dSprite targetSpot = Add<tk2dSprite>(Root("target_spot", 240, 150));
        // water_floor has a 3000-wide trigger on PlayerAI.floorLayer at y 40. It is far wider than
        // the 480-pixel screen and has no sprite.
        Box(Root("water_floor", 240, 40, null, PlayerAI.floorLayer), 3000, 40, true);
        // The three water layers sit at y 60, 90 and 0. Each gets a material from Surface, and
        // only fWater also gets the target spot.
        FloorMover fWater = Add<FloorMover>(Root("fWater", 240, 60));
        FloorMover bWater = Add<FloorMover>(Root("bWater", 240, 90));
        DrownWaterAI drown = Add<DrownWaterAI>(Root("drown_water", 240, 0));
        fWater._meshMaterial = Surface(fWater.gameObject);
        bWater._meshMaterial = Surface(bWater.gameObject);
        drown._meshMaterial = Surface(drown.gameObject);
        fWater._targetSpot = targetSpot.gameObject;

        // ---- curtains, chalkboard, goal wall, next challenge, sun, island, reward coin --------
        GameObject cloudTop = SprRoot("openCloud_top", 332.8f, 700), cloudMid = SprRoot("openCloud_middle", 0, 427),
                   cloudBottom = SprRoot("openCloud_bottom", 332.8f, 150);
        GameObject chalk = SprRoot("chalkboard", 240, 560);
        // SprRoot already added the tk2dSprite, so _board is that same sprite.
        Add<ChalkBoardAI>(chalk)._board = chalk.GetComponent<tk2dSprite>();
        GameObject goalWall = Root("goal_wall", 240, 140, "physicWall");   // top at 240; deep, so no falling bubble passes through in one step
        Box(goalWall, 480, 200);
        // The wall starts inactive with its box. PlayerAI receives it as goalPhysicsWall.
        goalWall.SetActiveRecursively(false);

        NextChallengeListAI next = Add<NextChallengeListAI>(Root("next_challenge", 240, 0));
        // The ready button is 140 x 60 at world (240, 255). Setting active to false hides only
        // this button, not the list.
        GameObject ready = Button("ready", 0, 255, 140, 60, next.gameObject);
        Add<tk2dSprite>(ready);
        ready.active = false;
        next._ready = ready; next._player = player; next.lightningZap = zap;
        next.bubbleObject = bubble; next.levelObject = levelBubble; next.goalObject = goalSlot;

        SunAI sun = Add<SunAI>(Root("sun", 240, 650));
        sun._sprite = Spr("sun_sprite", 0, 0, sun.gameObject);
        sun._rays = Obj("rays", 0, 0, sun.gameObject);
        // With i from 0 to 5, the rays turn 0, 60, 120, 180, 240 and 300 degrees, one full circle.
        for (int i = 0; i < 6; i++) Spr("ray" + i, 0, 0, sun._rays).transform.Rotate(0, 0, i * 60);

        // The island starts at x -800, left of the screen and outside Host.Show's 100-pixel
        // margin.
        EndLevelIslandAI island = Add<EndLevelIslandAI>(SprRoot("island", -800, 330));
        island._player = player;
        sun._island = island.gameObject;
        next._sun = sun.gameObject; next._island = island.gameObject;

        RewardCoinAI coin = Add<RewardCoinAI>(Root("_RewardCoin", 240, 480));
        GameObject c0 = coin.gameObject;
        coin._base = Spr("reward_base", 0, -53, c0);
        coin.coinSprite = Spr("coin", 0, 0, c0);
        // Commit makes the assigned text the committed text, which is what Host.Show prints. Text
        // that is set but not committed does not show there.
        coin.congrats = Txt("congrats", 0, 150, c0); coin.congrats.text = "congratulations!"; coin.congrats.Commit();
        coin.you_matched = Txt("you_matched", 0, -110, c0); coin.you_matched.text = "you matched"; coin.you_matched.Commit();
        coin.animalCount = Txt("animal_count", 0, -150, c0);
        coin.underShine = SprObj("under_shine", 0, 0, c0);
        coin.sparkle_topLeft = SprObj("sparkle_topLeft", -40, 40, c0);
        coin.sparkle_topRight = SprObj("sparkle_topRight", 40, 40, c0);
        coin.sparkle_botLeft = SprObj("sparkle_botLeft", -40, -40, c0);
        coin.sparkle_botRight = SprObj("sparkle_botRight", 40, -40, c0);

        // ---- HUD and pause menu ---------------------------------------------------------------
        hudAI hud = Add<hudAI>(Root("HUD", 0, 0));
        GameObject h = hud.gameObject;
        // goals_holder at (30, 20) plus goal_list at (0, -250) places the list at world (30,
        // -230), below the screen.
        GameObject goalList = Obj("goal_list", 0, -250, Obj("goals_holder", 30, 20, h));
        hud.goals = goalList;
        // The score starts at y 1200, above the 854 top of the screen. Its shadow is offset by
        // (+2, -2) from the score text.
        hud.score = Obj("score", 0, 1200, h);
        tk2dTextMesh scoreMesh = Txt("score_text", 240, 0, hud.score), scoreShadow = Txt("score_shadow", 242, -2, hud.score);
        hud.bonus_timer = Obj("bonus_timer", 240, 900, h);
        tk2dSprite bonusFrame = Spr("bonus_frame", 0, 0, hud.bonus_timer);
        tk2dTextMesh bonusTime = Txt("bonus_time", 0, 0, hud.bonus_timer);
        // The pause button starts at x -600, left of the screen, and is 60 x 60.
        GameObject pause = Button("PauseButton", -600, 810, 60, 60, h);
        Add<PauseButtonAI>(pause)._sprite = Add<tk2dSprite>(pause);
        BoatHealthAI health = Add<BoatHealthAI>(Obj("boat_health", -200, 810, h));
        health._boatSprite = Spr("health_sprite", 0, 0, health.gameObject);
        health._sos = Anim("sos", 0, -30, health.gameObject);
        hud.healthBoat = health.gameObject;
        hud.pauseButton = pause;
        tk2dTextMesh levelClear = Txt("level_clear_text", 440, 20, h);
        tk2dSprite levelIcon = Spr("level_icon", 440, 50, h);
        // "game paused" starts at y 1000, above the screen. The pause background sits at the
        // screen centre.
        hud.gamePausedText = Obj("game_paused", 240, 1000, h);
        tk2dTextMesh paused = Add<tk2dTextMesh>(hud.gamePausedText);
        paused.text = "game paused"; paused.Commit();
        hud.pause_background = SprObj("pause_background", 240, 427, h);
        // The audio controller starts at x 1000, right of the screen.
        AudioControllerAI audio = Add<AudioControllerAI>(Obj("audio_controller", 1000, 520, h));
        audio._cam = cam;
        string[] vols = { "low", "medium", "high", "off" };
        tk2dSprite[] volSprites = new tk2dSprite[4];
        for (int i = 0; i < 4; i++)
        {
            // -150 + 100 * i gives -150, -50, 50 and 150, so the four 80-wide buttons have 20
            // pixels between them.
            GameObject b = Button(vols[i], -150 + 100 * i, 0, 80, 60, audio.gameObject);
            volSprites[i] = Add<tk2dSprite>(b);
        }
        // The indices follow vols: 0 is low, 1 is medium, 2 is high, 3 is off.
        audio.button_low = volSprites[0]; audio.button_med = volSprites[1]; audio.button_high = volSprites[2]; audio.button_off = volSprites[3];
        hud.audioController = audio.gameObject;
        // Resume and quit start at x -200, left of the screen, and back_to_title starts at x 1200,
        // right of it. All three are 200 x 60 through SprButton.
        hud.resume_game = SprButton("resume_game", -200, 640, h);
        hud.help_button = SprButton("back_to_title", 1200, 400, h);   // the menu's third item: back to the title
        hud.quit_button = SprButton("quit", -200, 280, h);

        // The panel starts at x 600, right of the screen. Each item has a still sprite and a blink
        // animation at the same spot, at y 70, 0 and -70.
        CarrierInterfaceAI panel = Add<CarrierInterfaceAI>(Root("carrier_interface", 600, 560));
        GameObject p0 = panel.gameObject;
        panel.hammer_sprite = Spr("hammer_icon", 0, 70, p0); panel.hammer_blink = Anim("hammer_blink", 0, 70, p0);
        panel.clock_sprite = Spr("clock_icon", 0, 0, p0); panel.clock_blink = Anim("clock_blink", 0, 0, p0);
        panel.bomb_sprite = Spr("bomb_icon", 0, -70, p0); panel.bomb_blink = Anim("bomb_blink", 0, -70, p0);

        // The point mesh starts at x -1000 and the band aid at x -3000, both far left of the
        // screen.
        PointMeshAI points = Add<PointMeshAI>(Root("point_mesh", -1000, 0));
        points._mesh = Add<tk2dTextMesh>(points.gameObject);
        GameObject bandAid = SprRoot("band_aid", -3000, 0);

        // ---- spawners and hazards -------------------------------------------------------------
        GamePoolObject pool = Add<GamePoolObject>(Root("GamePool", 0, 0));
        // The pool receives the same item template that RainDropper gets below.
        pool._rain = item; pool._carrierBird = carrier;

        BuoyAI buoy = Add<BuoyAI>(Root("buoy", -10, 120));
        buoy._textMesh = Txt("buoy_level", 0, 10, buoy.gameObject);
        buoy._mesh = SprObj("buoy_mesh", 0, 0, buoy.gameObject);

        // The one item template fills both _rain and _rainDrop.
        RainDropper dropper = Add<RainDropper>(Root("TheOlRainDropper", 0, 0));
        dropper._rain = item; dropper._rainDrop = item; dropper._cloud = cloud; dropper._rainParticle = rainParticle;
        dropper._island = island.gameObject; dropper._buoy = buoy.gameObject;

        // The kinematic body sits on the shark root, and the trigger box sits on its sprite child,
        // so that box belongs to the root's rigidbody. Host.Show therefore does not list it as a
        // button.
        SharkAI shark = Add<SharkAI>(Root("shark", 700, 50));
        Body(shark.gameObject, true);
        shark._sprite = Anim("shark_sprite", 0, 0, shark.gameObject, "shark");
        Box(shark._sprite.gameObject, 120, 50, true);
        shark._turnSprite = Spr("shark_turn", 0, 0, shark.gameObject);
        shark._bones = Spr("shark_bones", 0, 0, shark.gameObject);
        shark.boat = player;

        // Two buzzards are built, at y 450 and 550 and x -280. Their trigger boxes have no
        // rigidbody, and each hit sprite starts hidden.
        for (int i = 0; i < 2; i++)
        {
            BuzzardAI bz = Add<BuzzardAI>(Root("buzzard", -280, 450 + 100 * i));
            Box(bz.gameObject, 70, 40, true);
            bz._sprite = Anim("buzzard_sprite", 0, 0, bz.gameObject);
            bz._hitSprite = Spr("buzzard_hit", 0, 0, bz.gameObject);
            bz._hitSprite.gameObject.active = false;
        }

        // The item bird is built like the carrier template: the same layer, body and 70 x 50
        // trigger. It is a single scene object at x -600, given to PlayerAI as itemBird.
        GameObject ib = Root("item_bird", -600, 300, null, PlayerAI.carrierBirdLayer);
        Body(ib); Box(ib, 70, 50, true);                // birds are tapped, and push nothing
        CarrierBirdItemAI itemBird = Add<CarrierBirdItemAI>(ib);
        Add<CarrierDelegate>(ib);
        // The bird sprite and its three item sprites are children of bird_group, so moving the
        // group moves them together. The items hang 25 below the bird.
        itemBird._birdGroup = Obj("bird_group", 0, 0, ib);
        itemBird._mySprite = Anim("item_bird_sprite", 0, 0, itemBird._birdGroup);
        itemBird._hammer = Spr("item_hammer", 0, -25, itemBird._birdGroup);
        itemBird._bomb = Spr("item_bomb", 0, -25, itemBird._birdGroup);
        itemBird._clock = Spr("item_clock", 0, -25, itemBird._birdGroup);

        // ---- parts that a caller starts, and parts that only need to be here ------------------
        BombInventoryAI bombs = Add<BombInventoryAI>(Root("bomb_inventory", 30, 30));
        bombs._buttonSprite = Spr("bomb_button", 0, 0, bombs.gameObject);
        bombs._textMesh = Txt("bomb_count", 20, 0, bombs.gameObject);
        // The barrel starts at (-1000, -1000). It has a non-kinematic, gravity-free body and a
        // sphere collider of radius 20.
        GameObject barrel = SprRoot("barrel_bomb", -1000, -1000);
        Body(barrel); Add<SphereCollider>(barrel).radius = 20;
        Add<AudioSource>(barrel).clip = SceneKit.Clip("barrel_hit");
        Add<BarrelBombAI>(barrel);
        Add<StumpAI>(SprObj("stump", 0, 0, Root("stump_holder", 240, 130)));
        NextHintAI hints = Add<NextHintAI>(Root("next_hint", 240, 700));
        hints.hint1 = Spr("hint1", -40, 0, hints.gameObject); hints.hint2 = Spr("hint2", 40, 0, hints.gameObject);
        // The spinner template's sprite is given here, not a sprite in the scene.
        Add<GameManager_script>(Root("game_manager", 0, 0))._sprite = spinner.GetComponent<tk2dSprite>();
        Add<CameraOrbit>(Root("orbit_camera", 240, 427)).target = player.transform;
        // This cloud is an object in the scene. It is separate from the finalCloud template given
        // to the game-over screen.
        GameObject scoreCloud = Root("final_score_cloud", -1000, -1000);
        Add<FinalScoreCloudAI>(scoreCloud).sprite = Spr("final_score_cloud_sprite", 0, 0, scoreCloud);

        // ---- the player's references ----------------------------------------------------------
        pl._mesh = boat; pl._cam = cam; pl._audioSource = camAudio; pl._targetSpot = targetSpot;
        pl._drownWater = drown.gameObject; pl.fWater = fWater.gameObject; pl.bWater = bWater.gameObject;
        pl._buoy = buoy.gameObject; pl._island = island.gameObject; pl._sun = sun.gameObject;
        pl._rainDropper = dropper.gameObject; pl._nextChallengeList = next.gameObject;
        pl.goalList = goalList; pl.goalObject = goalSlot;
        pl._bonusTimeMesh = bonusTime; pl._bonusTimeFrame = bonusFrame;
        pl.scoreMesh = scoreMesh; pl.scoreMeshShadow = scoreShadow; pl.levelClearText = levelClear; pl.UILevelMesh = levelIcon;
        // Each Fx call makes its own template. Only water_fountain_particles has a tag,
        // water_leak.
        pl._boatHitParticles = Fx("boat_hit_particles"); pl._skullExplodeParticles = Fx("skull_explode_particles");
        pl._poofParticles = Fx("poof_particles"); pl._heartParticles = Fx("heart_particles");
        pl._waterSplashParticles = Fx("water_splash_particles"); pl._sawFishWoodParticles = Fx("sawfish_wood_particles");
        pl._waterFountainParticles = Fx("water_fountain_particles", "water_leak"); pl._fingerTapParticles = Fx("finger_tap_particles");
        pl._gameOverSprite = over.gameObject; pl.gameWonObject = won.gameObject; pl._RewardCoin = coin.gameObject;
        pl._hudGO = h; pl.boatHealth = health.gameObject; pl._audioController = audio.gameObject;
        pl.openCloud_top = cloudTop; pl.openCloud_middle = cloudMid; pl.openCloud_bottom = cloudBottom;
        pl.stuntDoubleGameObject = stunt; pl.birdHitGameObject = birdHit; pl.itemBird = ib;
        pl._pointMesh = points.gameObject; pl._carrierInterface = p0;
        // These icons are the panel's still sprites, not its blink animations.
        pl.hammer_icon = panel.hammer_sprite.gameObject; pl.clock_icon = panel.clock_sprite.gameObject; pl.bomb_icon = panel.bomb_sprite.gameObject;
        pl.goalPhysicsWall = goalWall; pl.bandAid = bandAid; pl._finalSawFish = sawfish; pl._shark = shark.gameObject;
        pl._chalkboard = chalk;
        // These indices follow the order of the cards array.
        pl.instruction_match_animals = instructions[0]; pl.instruction_birdTap = instructions[1];
        pl.instruction_lightning = instructions[2]; pl.instruction_skulls = instructions[3];
        pl.instruction_shark = instructions[4]; pl.instruction_sawfish = instructions[5];
        pl.instruction_penalty = instructions[6]; pl.instruction_special = instructions[7];

        // This runs after all hand wiring. Templates were already passed to FillBlanks inside
        // Prefab, and they are not in roots.
        foreach (GameObject r in roots) SceneKit.FillBlanks(r);
    }

    // The summary: clear time, medal tallies, final score, rank badge, level reached, top five,
    // high-score entry with its DONE button, and the button back to the title.
    static GameSummaryAI BuildSummary()
    {
        // The summary root is at the origin, so child positions are world positions.
        GameSummaryAI sum = Add<GameSummaryAI>(Root("game_summary", 0, 0));
        GameObject s = sum.gameObject;
        // Back-to-title starts at x -600, left of the screen. DONE sits on screen at (240, 480).
        sum._backToTitleButton = SprButton("_backToTitleButton", -600, 90, s);
        sum._done = SprButton("DONE", 240, 480, s);
        sum._bg = Spr("summary_bg", 240, 427, s);
        sum._youDidIt = Spr("you_did_it", 240, 600, s);
        sum._gameSummaryHeader = Spr("game_summary_header", 240, 790, s);
        // Clear time, rewards and final score all start at y -400, below the screen.
        sum._clearTime = Obj("clear_time", 240, -400, s);
        sum._clockColon = SprObj("clock_colon", 0, 0, sum._clearTime);
        sum._minutes = Txt("minutes", -400, 0, sum._clearTime);
        sum._seconds = Txt("seconds", 400, 0, sum._clearTime);

        sum._rewards = Obj("rewards", 240, -400, s);
        string[] medals = { "bronze", "silver", "gold", "platinum" };
        tk2dSprite[] coins = new tk2dSprite[4];
        GameObject[] amountGOs = new GameObject[4];
        tk2dTextMesh[] amounts = new tk2dTextMesh[4];
        // -165 + 110 * i gives -165, -55, 55 and 165, which puts the medals at world x 75, 185,
        // 295 and 405.
        for (int i = 0; i < 4; i++)
        {
            coins[i] = Spr(medals[i] + "_coin", -165 + 110 * i, 40, sum._rewards);
            // Each coin starts as a half-transparent black shape.
            coins[i].color = new Color(0, 0, 0, 0.5f);
            amountGOs[i] = Obj(medals[i] + "_amount", -165 + 110 * i, 0, sum._rewards);
            amounts[i] = Txt(medals[i] + "_count", 0, 0, amountGOs[i]);
        }
        // The indices follow the medals array: 0 bronze, 1 silver, 2 gold, 3 platinum.
        sum._bronzeCoin = coins[0]; sum._bronzeAmountGO = amountGOs[0]; sum._bronzeAmount = amounts[0];
        sum._silverCoin = coins[1]; sum._silverAmountGO = amountGOs[1]; sum._silverAmount = amounts[1];
        sum._goldCoin = coins[2]; sum._goldAmountGO = amountGOs[2]; sum._goldAmount = amounts[2];
        sum._platinumCoin = coins[3]; sum._platinumAmountGO = amountGOs[3]; sum._platinumAmount = amounts[3];
        sum._rewardMultiplier = Obj("reward_multiplier", 0, -70, sum._rewards);
        sum._multiplyAmount = Txt("multiply_amount", -40, 0, sum._rewardMultiplier);
        sum._multiplyValue = Txt("multiply_value", 40, 0, sum._rewardMultiplier);

        sum._finalScore = Obj("final_score", 240, -400, s);
        sum._finalScoreText = Txt("final_score_text", 0, 0, sum._finalScore);
        // The rank and its badge start at x -600, and the badge sits 300 to its right.
        sum._yourRank = SprObj("your_rank", -600, 200, s);
        sum._badge = Spr("badge", 300, 0, sum._yourRank);
        sum._highestLevel = Obj("highest_level", 240, 760, s);
        sum._finalLevel = Obj("final_level", 240, 1200, s);
        sum._levelText = Txt("level_text", 0, 0, sum._finalLevel);

        // 120 - 50 * i gives rows at 120, 70, 20, -30 and -80, which is world y 620 down to 420
        // under high_five's y 500.
        sum._highFive = Obj("high_five", -600, 500, s);
        GameObject[] rows = new GameObject[5];
        tk2dTextMesh[] initials = new tk2dTextMesh[5], scores = new tk2dTextMesh[5];
        tk2dSprite[] badges = new tk2dSprite[5];
        for (int i = 0; i < 5; i++)
        {
            rows[i] = Obj("high" + (i + 1), 0, 120 - 50 * i, sum._highFive);
            initials[i] = Txt("initials_" + (i + 1), -120, 0, rows[i]);
            scores[i] = Txt("score_" + (i + 1), 20, 0, rows[i]);
            badges[i] = Spr("badge_" + (i + 1), 150, 0, rows[i]);
        }
        sum._high1 = rows[0]; sum._high2 = rows[1]; sum._high3 = rows[2]; sum._high4 = rows[3]; sum._high5 = rows[4];
        sum._intitials1 = initials[0]; sum._intitials2 = initials[1]; sum._intitials3 = initials[2]; sum._intitials4 = initials[3]; sum._intitials5 = initials[4];
        sum._score1 = scores[0]; sum._score2 = scores[1]; sum._score3 = scores[2]; sum._score4 = scores[3]; sum._score5 = scores[4];
        sum._badge1 = badges[0]; sum._badge2 = badges[1]; sum._badge3 = badges[2]; sum._badge4 = badges[3]; sum._badge5 = badges[4];

        sum._highScoreEntry = Obj("high_score_entry", 240, 620, s);
        // The entry and the summary refer to each other: the summary holds its object, and the
        // entry holds the summary.
        HighScoreEntryAI entry = Add<HighScoreEntryAI>(sum._highScoreEntry);
        entry._initialsText = Txt("initials", 0, 0, sum._highScoreEntry);
        entry._gameSummary = sum;
        return sum;
    }

    // ---- prefabs -------------------------------------------------------------------------------

    // The falling piece (animal, skull or rain drop): the GamePool clones it for every pool.
    static GameObject ItemPrefab(GameObject blood)
    {
        // The template is named "rain", tagged game_item and on PlayerAI.gameItem. It has a
        // non-kinematic, gravity-free body and a solid 40 x 40 box.
        return Prefab("rain", "game_item", PlayerAI.gameItem, go =>
        {
            Body(go); Box(go, 40, 40);
            Props p = Add<Props>(go);
            RainDrop_AI r = Add<RainDrop_AI>(go);
            AnimalArt(p, go);
            // This must come after AnimalArt, which is what sets p.sprite. Before that call,
            // RainDrop_AI would copy an unset sprite.
            r.sprite = p.sprite;
            r._heart = Spr("heart", 0, 0, go);
            r._bloodParticles = blood;
        });
    }

    static GameObject StuntPrefab()
    {
        return Prefab("stunt_double", "stuntDouble", 0, go =>
        {
            Add<StuntDouble_AI>(go);
            AnimalArt(Add<Props>(go), go);
            Add<JumpToIsland>(go);
        });
    }

    /// <summary>
    /// Both the falling item and the stunt double get these same five children on a Props
    /// component. big_eyes sits 2 above the others.
    /// </summary>
    static void AnimalArt(Props p, GameObject go)
    {
        p.sprite = Spr("sprite", 0, 0, go);
        p._animFall = Anim("skull_fall", 0, 0, go);
        p._animAnchored = Anim("skull_angry", 0, 0, go);
        p._animAnchored.clipLength = 2; // the angry clip's frames are missing: 2 s lets a second skull land beside it
        p._animSkullAnchored = Anim("skull_anchored", 0, 0, go);
        p.big_eyes = Spr("big_eyes", 0, 2, go);
    }

    static GameObject CarrierPrefab()
    {
        return Prefab("carrier_bird", null, PlayerAI.carrierBirdLayer, go =>
        {
            Body(go); Box(go, 70, 50, true);
            CarrierAI c = Add<CarrierAI>(go);
            Add<CarrierDelegate>(go);
            c._aSprite = Anim("blue_bird", 0, 0, go);
            c._bSprite = Anim("yellow_bird", 0, 0, go);
            c._cSprite = Anim("red_bird", 0, 0, go);
            c._item = Spr("item", 0, -25, go);
            c._speed = 300;                             // the scene's value; OnGameStart sets it by difficulty
        });
    }

    /// <summary>
    /// The build callback does its wiring before FillBlanks runs on the template. The template is
    /// returned without being added to roots.
    /// </summary>
    static GameObject Prefab(string name, string tag, int layer, System.Action<GameObject> build)
    {
        GameObject go = SceneKit.Prefab(name, 0, 0, tag, layer);  // first, so the template itself gets no Awake
        build(go);
        SceneKit.FillBlanks(go);
        return go;
    }

    // An effect (particles in the original): a blank sprite handed out by CFX_SpawnSystem.
    static GameObject Fx(string name, string tag = null)
    {
        return Prefab(name, tag, 0, go => Add<tk2dSprite>(go));
    }

    // ---- small helpers -------------------------------------------------------------------------

    static GameObject Root(string name, float x, float y, string tag = null, int layer = 0)
    {
        GameObject go = SceneKit.Make(name, x, y, null, tag, layer);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// The parent is required: a null parent throws at parent.transform.
    /// </summary>
    static GameObject Obj(string name, float x, float y, GameObject parent, string tag = null, int layer = 0)
    {
        return SceneKit.Make(name, x, y, parent.transform, tag, layer);
    }

    static T Add<T>(GameObject go) where T : Component { return SceneKit.Add<T>(go); }

    static tk2dSprite Spr(string name, float x, float y, GameObject parent) { return SceneKit.Sprite(name, x, y, parent.transform); }

    static GameObject SprObj(string name, float x, float y, GameObject parent) { return Spr(name, x, y, parent).gameObject; }

    /// <summary>
    /// The object is registered as a root and gets a sprite on itself, not on a child.
    /// </summary>
    static GameObject SprRoot(string name, float x, float y) { GameObject go = Root(name, x, y); Add<tk2dSprite>(go); return go; }

    /// <summary>
    /// The animation lives on its own new child object, which can carry a tag, as the shark sprite
    /// does.
    /// </summary>
    static tk2dAnimatedSprite Anim(string name, float x, float y, GameObject parent, string tag = null)
    {
        return Add<tk2dAnimatedSprite>(Obj(name, x, y, parent, tag));
    }

    static tk2dTextMesh Txt(string name, float x, float y, GameObject parent) { return SceneKit.Text(name, x, y, parent.transform); }

    static GameObject Button(string name, float x, float y, float w, float h, GameObject parent)
    {
        return SceneKit.Button(name, x, y, w, h, parent.transform).gameObject;
    }

    /// <summary>
    /// Every sprite button is 200 x 60, with the sprite on the button's own object.
    /// </summary>
    static GameObject SprButton(string name, float x, float y, GameObject parent)
    {
        GameObject b = Button(name, x, y, 200, 60, parent);
        Add<tk2dSprite>(b);
        return b;
    }

    /// <summary>
    /// Sizes are in screen pixels, and z is always 1. Boxes are solid unless trigger is set.
    /// </summary>
    static BoxCollider Box(GameObject go, float w, float h, bool trigger = false)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.size = new Vector3(w, h, 1);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Bodies are non-kinematic unless asked otherwise.
    /// </summary>
    static Rigidbody Body(GameObject go, bool kinematic = false)
    {
        Rigidbody body = Add<Rigidbody>(go);
        body.isKinematic = kinematic;
        body.useGravity = false;                        // the scripts set the velocities themselves
        return body;
    }

    // A water surface: a mesh renderer whose material the water scripts scroll and tint.
    static Material Surface(GameObject go)
    {
        return Add<MeshRenderer>(go).material;
    }
}
