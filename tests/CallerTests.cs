// Parts that a caller starts: each in the running scene the example host builds,
// through the call a caller would make.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class CallerTests
{
    /// <summary>
    /// The barrels that Game collects; the bomb test reads them after tapping the bomb button.
    /// </summary>
    BarrelBombAI[] barrels;

    // Launch, tap play on the title, wait for the game scene (its barrels taken before their Start
    // parks them); play: tap "ready" so the level runs.
    GameRun Game(bool play = false)
    {
        // Every test except the title one starts this way and leaves through a using block, so
        // each gets its own run.
        GameRun run = new GameRun(1);
        run.Do("wait 1", "tap 240 387");
        // Gives up after 300 steps of 0.0167, about five seconds; the later Assert calls fail if
        // "scene game" never showed.
        for (int i = 0; i < 300 && !run.Saw("scene game"); i++) run.Do("wait 0.0167");
        barrels = All<BarrelBombAI>();
        run.Do("wait 0.5");
        if (play)
        {
            run.Do("wait 2.5", "tap 240 427", "wait 1");
            // Checks that the "ready" tap really started play: the level is being played and is
            // not yet won.
            Assert.True(PlayerAI._playingGame && !PlayerAI._levelWon);
        }
        return run;
    }

    /// <summary>
    /// Used where a test needs every instance of a component, for example the rain particles or the
    /// clouds, rather than the single one that GameRun.Find gives.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

    /// <summary>
    /// Rounds to whole numbers with the invariant culture, so no decimal comma reaches the command;
    /// for example (120.6, 300.2) becomes "tap 121 300".
    /// </summary>
    static void Tap(GameRun run, Vector3 p) { run.Do(string.Format(CultureInfo.InvariantCulture, "tap {0:0} {1:0}", p.x, p.y)); }

    /// <summary>
    /// Maps an Euler z in 0..360 to -180..180, so a tilt of 350 reads as -10 and can be compared
    /// with small negative angles.
    /// </summary>
    static float Z(Transform t) { float z = t.eulerAngles.z; return z > 180 ? z - 360 : z; }

    /// <summary>
    /// Distance in the x-y plane only, so z does not count; for example (0,0,5) and (3,4,0) are 5
    /// apart.
    /// </summary>
    static float D2(Vector3 a, Vector3 b) { return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }

    /// <summary>
    /// The message shows both vectors, so a failure can be read without a debugger.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float by = 0.5f) { Assert.True(Vector3.Distance(want, got) < by, "want " + want + ", got " + got); }

    // ---- bombs ----

    [Fact]
    public void Bomb_then_corner_tap_drops_every_barrel_from_900_above_the_boat()
    {
        using (GameRun run = Game(true))
        {
            BombInventoryAI inv = GameRun.Find<BombInventoryAI>();
            // One bomb makes the button show and its text mesh commit "1".
            inv.add_bomb();
            Assert.True(inv._buttonSprite.gameObject.active);
            Assert.Equal("1", inv._textMesh.CommittedText);
            float boatX = GameObject.Find("_Boat").transform.position.x;
            // 30,30 lies inside the corner that the Theory below sets at x and y under 60.
            run.Do("tap 30 30");
            Assert.NotEmpty(barrels);
            foreach (BarrelBombAI b in barrels)
            {
                Assert.False(b._isDead);
                // Precision 0 compares the two values rounded to whole numbers.
                Assert.Equal(boatX, b.transform.position.x, 0);
                // Right after the tap, each barrel sits between 850 and 900, near the 900 drop
                // height.
                Assert.InRange(b.transform.position.y, 850, 900);
            }
            run.Do("wait 0.3");
            // Three tenths of a second later, each one has fallen into 150..840.
            foreach (BarrelBombAI b in barrels) Assert.InRange(b.transform.position.y, 150, 840);
        }
    }

    /// <summary>
    /// Columns: tap x, tap y, bombs added, bombs expected afterwards.
    /// </summary>
    [Theory]
    [InlineData(59, 59, 2, 0)]   // a corner tap spends every bomb
    [InlineData(60, 30, 1, 1)]   // x 60 is outside the corner
    [InlineData(30, 60, 1, 1)]   // y 60 is outside the corner
    public void Bomb_button_fires_only_on_a_corner_tap_and_spends_every_bomb(int x, int y, int bombs, int left)
    {
        using (GameRun run = Game())
        {
            BombInventoryAI inv = GameRun.Find<BombInventoryAI>();
            for (int i = 0; i < bombs; i++) inv.add_bomb();
            Assert.True(inv._buttonSprite.gameObject.active);
            Assert.Equal(bombs.ToString(), inv._textMesh.CommittedText);
            run.Do("tap " + x + " " + y);
            Assert.Equal(left, inv.bomb_count);
            // The button hides once no bomb is left and stays while any remains.
            Assert.Equal(left > 0, inv._buttonSprite.gameObject.active);
        }
    }

    // ---- buoy and stump ----

    [Fact]
    public void Buoy_shows_the_level_and_drifts_from_x_minus10_to_10_on_each_call()
    {
        using (GameRun run = Game())
        {
            BuoyAI buoy = GameRun.Find<BuoyAI>();
            // Run twice so a second show_buoy must restart the drift from -10 and show the new
            // level.
            foreach (int level in new[] { 4, 5 })
            {
                buoy.show_buoy(level);
                Assert.Equal(level.ToString(), buoy._textMesh.CommittedText);
                Assert.Equal(-10, buoy.transform.position.x, 1);
                run.Do("wait 3");
                // Three seconds in, the buoy is just short of the middle.
                Assert.InRange(buoy.transform.position.x, -2, 0);
                // At 2 decimals the mesh must be tilted somewhere in mid-drift.
                Assert.NotEqual(0, Z(buoy._mesh.transform), 2);
                run.Do("wait 4");
                Assert.False(buoy._isAnimating);
                // After seven seconds the drift has ended at 10; the extra second below checks
                // that it stays there.
                Assert.InRange(buoy.transform.position.x, 10, 10.1f);
                run.Do("wait 1");
                Assert.InRange(buoy.transform.position.x, 10, 10.1f);
            }
        }
    }

    [Fact]
    public void Stump_slides_in_from_minus200_tilted_then_bounces_upright()
    {
        using (GameRun run = Game())
        {
            StumpAI stump = GameRun.Find<StumpAI>();
            stump.show_me();
            // show_me puts the stump at x -200 with a tilt of 15 at once, before any frame runs.
            Assert.Equal(-200, stump.transform.localPosition.x, 1);
            Assert.Equal(15, Z(stump.transform), 1);
            run.Do("wait 0.07");
            Assert.InRange(stump.transform.localPosition.x, -190, -10);
            bool swungBack = false;
            // For about 20 frames it watches for the moment the stump has arrived at x 0 yet leans
            // past -10, the other way.
            for (int i = 0; i < 20; i++)
            {
                run.Do("wait 0.0167");
                swungBack |= stump.transform.localPosition.x == 0 && Z(stump.transform) < -10;
            }
            Assert.True(swungBack);
            run.Do("wait 1");
            Assert.Equal(0, stump.transform.localPosition.x, 2);
            // After another second it has come to rest at 0, upright.
            Assert.Equal(0, Z(stump.transform), 1);
        }
    }

    // ---- hit birds ----

    [Fact]
    public void Hit_birds_fly_to_their_gauge_icon_with_their_colour_and_go_home()
    {
        using (GameRun run = Game())
        {
            PlayerAI pl = GameRun.Find<PlayerAI>();
            pl.buildBirdHitCast();
            // buildBirdHitCast makes a pool of 20 hit birds.
            Assert.Equal(20, pl.birdHitArray.length);
            string[] sprites = { "blue_bird_hit", "yellow_bird_hit", "red_bird_hit" };
            // Same order as sprites: bird 0 blue to the hammer, 1 yellow to the clock, 2 red to
            // the bomb.
            GameObject[] icons = { pl.hammer_icon, pl.clock_icon, pl.bomb_icon };
            BirdHItAI[] birds = new BirdHItAI[3];
            Vector3[] homes = new Vector3[3];
            // Starts huge so the first Math.Min takes the real distance.
            float[] closest = { 1e9f, 1e9f, 1e9f };
            for (int i = 0; i < 3; i++)
            {
                birds[i] = pl.get_next_birdHit().GetComponent<BirdHItAI>();
                homes[i] = birds[i].transform.position;
                birds[i].fly(i, icons[i].transform.position);
                Assert.Equal(sprites[i], birds[i]._sprite.CurrentSpriteName);
            }
            // At most 240 frames, about four seconds, stopping early once no bird is flying.
            for (int f = 0; f < 240 && birds.Any(b => b._isFlying); f++)
            {
                run.Do("wait 0.0167");
                for (int i = 0; i < 3; i++)
                    if (birds[i]._isFlying) closest[i] = Math.Min(closest[i], D2(birds[i].transform.position, icons[i].transform.position));
            }
            for (int i = 0; i < 3; i++)
            {
                Assert.False(birds[i]._isFlying);
                Assert.True(closest[i] < 120, "bird " + i + " came only within " + closest[i]);
                // The bird must end at the exact spot it started from.
                Assert.Equal(homes[i], birds[i].transform.position);
            }
        }
    }

    [Fact]
    public void Hit_bird_holds_still_while_the_game_is_paused()
    {
        using (GameRun run = Game())
        {
            PlayerAI pl = GameRun.Find<PlayerAI>();
            pl.buildBirdHitCast();
            BirdHItAI bird = pl.get_next_birdHit().GetComponent<BirdHItAI>();
            bird.fly(0, pl.hammer_icon.transform.position);
            run.Do("wait 0.1");
            // The pause flag is set directly on the player; the bird must not move while it is
            // set.
            pl._gameIsPaused = true;
            Vector3 at = bird.transform.position;
            run.Do("wait 0.5");
            Assert.Equal(at, bird.transform.position);
            pl._gameIsPaused = false;
            run.Do("wait 0.1");
            // Once unpaused, the same bird moves again from where it stopped.
            Assert.NotEqual(at, bird.transform.position);
        }
    }

    // ---- tally tokens ----

    // Steps until the token is gone; the score it added in its last frame.
    static int Arrival(GameRun run, PlayerAI pl, MonoBehaviour token)
    {
        // 120 steps of 0.0167, about two seconds, then -1, which fails any score assertion.
        for (int f = 0; f < 120; f++)
        {
            int before = pl.score;
            run.Do("wait 0.0167");
            // Unity's bool test on an object is false once it is destroyed, so this catches the
            // frame the token goes.
            if (!token) return pl.score - before;
        }
        return -1;
    }

    [Fact]
    public void Tally_tokens_fly_home_and_score_their_value()
    {
        using (GameRun run = Game(true))
        {
            PlayerAI pl = GameRun.Find<PlayerAI>();
            RainDrop_AI piece = GameRun.Find<RainDrop_AI>();
            piece.show_heart();
            Vector3 heartAt = piece._heart.transform.position;
            // Tallying hides the heart and spawns exactly one TallyAI, which Single checks.
            piece.tally_heart();
            Assert.False(piece._heart.gameObject.active);
            TallyAI token = All<TallyAI>().Single();
            Near(heartAt, token.transform.position);
            run.Do("wait 0.3");
            // Within 0.3 s it has covered over 80% of the way to (240, 830).
            Assert.True(D2(token.transform.position, new Vector3(240, 830, 0)) < 0.2f * D2(heartAt, new Vector3(240, 830, 0)));
            Assert.Equal(200, Arrival(run, pl, token));

            // A TallyHeartAI made by hand with value 350 flies toward (0, 10) instead.
            TallyHeartAI heart = new GameObject("tally_heart").AddComponent<TallyHeartAI>();
            heart.transform.position = new Vector3(300, 500, 0);
            heart._value = 350;
            run.Do("wait 0.3");
            Assert.True(D2(heart.transform.position, new Vector3(0, 10, 0)) < 120);
            Assert.Equal(350, Arrival(run, pl, heart));
        }
    }

    // ---- rain particles ----

    [Fact]
    public void Rain_particles_fall_from_900_and_start_again_at_the_top()
    {
        using (GameRun run = Game(true))
        {
            // No particles exist until make_raindropParticles is called.
            Assert.Empty(All<RainDropParticleAI>());
            GameRun.Find<RainDropper>().make_raindropParticles(3);
            // One frame so the new particles exist before they are collected.
            run.Do("wait 0.0167");
            RainDropParticleAI[] drops = All<RainDropParticleAI>();
            Assert.Equal(3, drops.Length);
            int wraps = 0;
            for (int f = 0; f < 8; f++)
            {
                float[] before = drops.Select(d => d.transform.position.y).ToArray();
                run.Do("wait 0.0167");
                for (int i = 0; i < 3; i++)
                {
                    Transform t = drops[i].transform;
                    Assert.Equal(8, drops[i].gameObject.layer);
                    Assert.InRange(t.position.x, -10, 490);
                    // A y of exactly 900 means the drop was put back at the top this frame;
                    // otherwise it must have fallen 150..300 in the frame.
                    if (t.position.y == 900) wraps++;
                    else Assert.InRange(before[i] - t.position.y, 150, 300);
                }
            }
            // Over 8 frames the three drops must wrap at least 3 times in all.
            Assert.True(wraps >= 3);
        }
    }

    // ---- carrier bird items ----

    [Theory]
    [InlineData(0, "item_hammer", "sound hammerSound")]
    [InlineData(1, "item_bomb", "sound bombSound")]
    [InlineData(2, "item_clock", "sound backSpinSound")]
    public void Tapped_item_bird_gives_its_item_at_once(int item, string shown, string sound)
    {
        using (GameRun run = Game(true))
        {
            CarrierBirdItemAI bird = GameRun.Find<CarrierBirdItemAI>();
            bird.startFlying(item);
            Assert.True(bird._isFlying);
            // The bird starts off the left edge at one of four heights.
            Assert.InRange(bird.transform.position.x, -280, -181);
            Assert.Contains(bird.transform.position.y, new float[] { 300, 400, 450, 500 });
            foreach (tk2dSprite s in new[] { bird._hammer, bird._bomb, bird._clock })
                Assert.Equal(s.name == shown, s.gameObject.active);
            // Waits up to four seconds for the bird to reach x 80, where it can be tapped.
            for (int i = 0; i < 40 && bird.transform.position.x < 80; i++) run.Do("wait 0.1");
            Assert.InRange(bird.transform.position.x, 80, 200);
            // Only output after this point counts toward the tap's sound and text.
            int from = run.lines.Count;
            Tap(run, bird.transform.position);
            Assert.Contains(sound, run.Since(from));
            // tk2dTextMesh.Commit prints "text NAME: TEXT", so this is the bonus_time mesh
            // committing 6500.
            if (item == 2) Assert.Contains("text bonus_time: 6500", run.Since(from));
            Assert.False(bird._isFlying);
            // A tapped bird is parked at x -600.
            Assert.Equal(-600, bird.transform.position.x);
        }
    }

    [Fact]
    public void Item_bird_stops_past_the_right_edge_and_flies_again_4s_later()
    {
        using (GameRun run = Game())
        {
            CarrierBirdItemAI bird = GameRun.Find<CarrierBirdItemAI>();
            bird.startFlying(0);
            run.Do("wait 0.1");
            Vector3 p = bird.transform.position;
            // Moved to 598 so it crosses the right edge within the next frames.
            bird.transform.position = new Vector3(598, p.y, p.z);
            run.Do("wait 0.2");
            Assert.False(bird._isFlying);
            float x = bird.transform.position.x;
            // It stays stopped and still for 3.5 s, then by about 4.1 s it flies again from the
            // left.
            run.Do("wait 3.5");
            Assert.False(bird._isFlying);
            Assert.Equal(x, bird.transform.position.x);
            run.Do("wait 0.6");
            Assert.True(bird._isFlying);
            Assert.InRange(bird.transform.position.x, -280, -100);
        }
    }

    // ---- next hints ----

    [Fact]
    public void Next_hints_show_the_two_animals_by_id()
    {
        using (GameRun run = Game())
        {
            NextHintAI hints = GameRun.Find<NextHintAI>();
            string[] names = { "monkey", "lion", "elephant", "giraffe", "koala", "rhino", "sheep" };
            // Ids 2..8 index names at id - 2; the second hint is the next id, with 8 wrapping to
            // 2.
            for (int id = 2; id <= 8; id++)
            {
                int other = id == 8 ? 2 : id + 1;
                hints.show_hints(id, other);
                // The hint sprite's name is the animal's name with "_texture" added.
                Assert.Equal(names[id - 2] + "_texture", hints.hint1.CurrentSpriteName);
                Assert.Equal(names[other - 2] + "_texture", hints.hint2.CurrentSpriteName);
            }
        }
    }

    // ---- scene-only components ----

    [Fact]
    public void Spinning_animals_fall_spin_and_wrap_and_orbit_camera_follows_the_axes()
    {
        using (GameRun run = Game())
        {
            Sprite_script[] animals = All<Sprite_script>();
            Assert.Equal(5, animals.Length);
            // Each spinning animal has been given a sprite id between 0 and 7.
            Assert.All(animals, a => Assert.InRange(a.GetComponent<tk2dSprite>().spriteId, 0, 7));
            float[] y0 = animals.Select(a => a.transform.position.y).ToArray();
            float[] r0 = animals.Select(a => a.transform.eulerAngles.z).ToArray();
            run.Do("wait 0.5");
            for (int i = 0; i < 5; i++)
            {
                // In half a second each falls 19..61 and turns.
                Assert.InRange(y0[i] - animals[i].transform.position.y, 19, 61);
                Assert.NotEqual(r0[i], animals[i].transform.eulerAngles.z);
            }
            // Set near the bottom, the animal wraps to the top, 820..854, within 0.2 s.
            animals[0].pos.y = 1;
            run.Do("wait 0.2");
            Assert.InRange(animals[0].transform.position.y, 820, 854);

            CameraOrbit orbit = GameRun.Find<CameraOrbit>();
            // The point the orbit camera looks at lies 12 above its target.
            Vector3 look = orbit.target.position + new Vector3(0, 12, 0);
            run.Do("axis Horizontal 0.2", "wait 0.05", "axis Horizontal 0", "axis Vertical -1", "wait 0.05", "axis Vertical 0");
            // The axis input turned the camera to yaw 150 and pitch 80, 2.5 from the look point.
            Assert.Equal(150, orbit.transform.eulerAngles.y, 1);
            Assert.Equal(80, orbit.transform.eulerAngles.x, 1);
            Assert.Equal(2.5f, Vector3.Distance(look, orbit.transform.position), 2);
            Input.SetAxis("Mouse ScrollWheel", -1);   // the host's "axis" command cannot name an axis with a space
            run.Do("wait 0.1");
            float zoomed = Vector3.Distance(look, orbit.transform.position);
            // Zoom is gradual: after 0.1 s the distance lies between 3 and 19.9, and after another
            // second it reaches 20.
            Assert.InRange(zoomed, 3, 19.9f);
            run.Do("wait 1");
            Input.SetAxis("Mouse ScrollWheel", 0);
            Assert.Equal(20, Vector3.Distance(look, orbit.transform.position), 2);
            // At rest the camera sits 20 back from the look point along its own forward.
            Near(look - orbit.transform.rotation * Vector3.forward * 20, orbit.transform.position, 0.01f);
        }
    }

    [Fact]
    public void In_play_water_scrolls_and_tints_and_grey_clouds_drift_and_wrap()
    {
        using (GameRun run = Game(true))
        {
            DrownWaterAI drown = GameRun.Find<DrownWaterAI>();
            FloorMover[] floors = All<FloorMover>();
            Assert.Equal(2, floors.Length);
            CloudAI[] clouds = All<CloudAI>();
            Assert.NotEmpty(clouds);
            Transform spot = GameObject.Find("target_spot").transform;
            float[] f0 = floors.Select(f => f.renderer.material.mainTextureOffset.x).ToArray();
            float[] c0 = clouds.Select(c => c.transform.position.x).ToArray();
            float spot0 = spot.position.y;
            run.Do("wait 0.5");
            // The drowning water's texture offset is game time times 1.65, checked at 2 decimals.
            Assert.Equal(Time.time * 1.65f, drown.renderer.material.mainTextureOffset.x, 2);
            Color tint = drown._meshMaterial.color;
            // The summed colour error from (0.2, 0.2, 0.5) must stay under 0.01.
            Assert.True(Mathf.Abs(tint.r - 0.2f) + Mathf.Abs(tint.g - 0.2f) + Mathf.Abs(tint.b - 0.5f) < 0.01f, "tint " + tint);
            // Both floors scrolled 0.25 in the half second.
            for (int i = 0; i < 2; i++) Assert.Equal(0.25f, floors[i].renderer.material.mainTextureOffset.x - f0[i], 2);
            Assert.NotEqual(spot0, spot.position.y);
            // The target spot moved but stays within 146..154.
            Assert.InRange(spot.position.y, 146, 154);
            for (int i = 0; i < clouds.Length; i++)
            {
                // In 0.5 s each cloud moved right about 34.6..68.3, from 0.5*95/1.2 - 5 and
                // 0.5*95/0.75 + 5.
                Assert.InRange(clouds[i].transform.position.x - c0[i], 0.5f * 95 / 1.2f - 5, 0.5f * 95 / 0.75f + 5);
                // A red channel of 0.29..0.41 shows the clouds are grey.
                Assert.InRange(clouds[i].sprite.color.r, 0.29f, 0.41f);
            }
            // Put past the right edge at 735, the cloud comes back at -256..-230 with a new height
            // in 660..959.
            clouds[0].transform.position = new Vector3(735, 800, 1);
            run.Do("wait 0.1");
            Assert.InRange(clouds[0].transform.position.x, -256, -230);
            Assert.InRange(clouds[0].transform.position.y, 660, 959);
        }
    }

    [Fact]
    public void Title_sun_turns_and_pulses_its_rays_and_clouds_drift_right_and_come_back_left()
    {
        // No tap, so the run stays on the title.
        using (GameRun run = new GameRun(1))
        {
            run.Do("wait 0.5");
            SunAI sun = GameRun.Find<SunAI>();
            Transform[] rays = sun._rays.transform.Cast<Transform>().ToArray();
            float sunZ = Z(sun._rays.transform);
            float[] s0 = rays.Select(r => r.localScale.y).ToArray();
            FinalScoreCloudAI[] clouds = All<FinalScoreCloudAI>();
            Assert.Equal(8, clouds.Length);
            float[] x0 = clouds.Select(c => c.transform.localPosition.x).ToArray();
            run.Do("wait 1");
            // The turn is brought into -180..180; a change of 335 gives (335 + 540) % 360 - 180 =
            // -25, one second's turn.
            Assert.Equal(-25, ((Z(sun._rays.transform) - sunZ) % 360 + 540) % 360 - 180, 1);
            for (int i = 0; i < rays.Length; i++)
            {
                Assert.NotEqual(s0[i], rays[i].localScale.y);
                Assert.InRange(rays[i].localScale.y, 0.75f, 1.75f);
            }
            for (int i = 0; i < 8; i++)
            {
                Assert.InRange(clouds[i].speed, 120, 299);
                // In one second each cloud moved exactly its speed, compared as whole numbers.
                Assert.Equal(clouds[i].speed, clouds[i].transform.localPosition.x - x0[i], 0);
            }
            clouds[0].transform.localPosition = new Vector3(649, 0, -10);
            run.Do("wait 0.1");
            // Past the right edge, the cloud returns far to the left with a new height in
            // -450..450.
            Assert.InRange(clouds[0].transform.localPosition.x, -2000, -480);
            Assert.InRange(clouds[0].transform.localPosition.y, -450, 450);
        }
    }
}
