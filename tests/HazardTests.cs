// Hazards, carrier-bird powers, pause and volume, then the rules they rest on.
// A later level is reached by the game's own state: while the first intro is being built, the goal
// index and level counters are set as a won previous level leaves them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own GameRun inside a using block, so Engine.output is restored and any
/// temporary prefs file is removed even when an assertion fails. Tests never overlap, because
/// GameRun.cs turns off xUnit parallelization for the assembly. xUnit creates a new instance for
/// every test, so the helpers below share state only within one test.
/// </summary>
public class HazardTests
{
    /// <summary>
    /// Set as a side effect of Level's wait predicate, and reassigned by hand after a second
    /// launch. Carried, Quiet, Carry, Health, Panel, Gauge, Icon and TapOK all read it, so Level
    /// must run before any of them.
    /// </summary>
    PlayerAI pl;

    // Launch, tap play, bring the intro to `level`, tap to start it and (if `live`) wait until play is live.
    GameRun Level(int level, string prefs = null, int seed = 1, bool live = true)
    {
        // With prefs null, GameRun makes and later deletes its own temp file. Passing a path lets
        // two launches in a row share saved settings.
        GameRun run = new GameRun(seed, prefs);
        run.Do("wait 1", "tap 240 387");
        // Polls for up to 5 s until a PlayerAI exists and is showing its first goal, with goal
        // index still -1. Until would return false on timeout, and the Assert turns that into a
        // failure here rather than a null reference later.
        Assert.True(Until(run, () => (pl = GameRun.Find<PlayerAI>()) != null && pl._showingNextGoal && pl.current_goalIndex == -1, 5));
        // Worked example for level 4: goal index 2, _currLevel 3 and gameLevel 4. These are
        // written before the starting tap, so that tap starts level 4 rather than level 1.
        pl.current_goalIndex = level - 2;
        PlayerAI._currLevel = level - 1;
        PlayerAI.gameLevel = level;
        run.Do("wait 5", "tap 240 427");
        // With live false the method returns right after the tap. The caller's own polling loop
        // then also sees the frames before play is live.
        if (live) Assert.True(Until(run, () => PlayerAI._playingGame && !pl._first_time, 5));
        // Confirms the starting tap moved _currLevel from level - 1 to level, which shows the
        // counters set above were honoured.
        Assert.Equal(level, PlayerAI._currLevel);
        return run;
    }

    /// <summary>
    /// Unity's FindObjectsOfType returns only active objects, so pooled items that are switched off
    /// never appear here. With none, the result is an empty array, not null.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

    /// <summary>
    /// Carry sets isSkull exactly when kind is 1. The tests use Kind(r) &gt;= 2 to pick non-skull
    /// items, and Falling also drops kind 0.
    /// </summary>
    static int Kind(Component c) { return c.GetComponent<Props>()._type; }

    static string Spr(tk2dBaseSprite s) { return s.CurrentSpriteName; }

    /// <summary>
    /// Checks the condition before each 1/60 s step, so a condition that already holds returns at
    /// once without advancing the game. For example, 5 seconds gives 300 steps plus a final check.
    /// The method returns false on timeout; callers that need success wrap it in Assert.True.
    /// </summary>
    static bool Until(GameRun run, Func<bool> done, float seconds)
    {
        for (int f = 0; f < seconds * 60; f++)
        {
            // A step that should end the polling must be checked before the next wait runs.
            // Otherwise state that holds for only one frame would be missed.
            if (done()) return true;
            run.Do("wait 0.0167");
        }
        return done();
    }

    /// <summary>
    /// The invariant culture and the "0" format give whole numbers with no locale decimal comma.
    /// For example, a position of 123.6 becomes "tap 124 …".
    /// </summary>
    static void Tap(GameRun run, Vector3 p) { run.Do(string.Format(CultureInfo.InvariantCulture, "tap {0:0} {1:0}", p.x, p.y)); }

    /// <summary>
    /// Counts exact matches over the whole run, not since a mark. Callers compare before and after
    /// values or use sums across clip variants.
    /// </summary>
    static int Heard(GameRun run, string clip) { return run.lines.Count(l => l == "sound " + clip); }

    // One frame of the arrow keys toward boat x (read off the target spot that shows where it heads).
    void Steer(GameRun run, float x)
    {
        // The boat's offset from the target is scaled and clamped to the axis range. For example,
        // a target 50 units to the right gives 50 / 23.33 ≈ 2.14, which clamps to 1. A target 10
        // units to the right gives about 0.43, so the boat slows as it closes in.
        float v = Mathf.Clamp((x - pl._targetSpot.transform.position.x) / (1400f / 60), -1, 1);
        // The invariant culture keeps "-0.5" from being written as "-0,5", which the host command
        // would not read.
        run.Do("axis Horizontal " + v.ToString(CultureInfo.InvariantCulture), "wait 0.0167");
    }

    // Steers so the falling item lands `slot` to the right of the boat's middle.
    bool Catch(GameRun run, RainDrop_AI item, float slot = 0)
    {
        // Stops after at most 600 steps (about 10 s), or as soon as the item is switched off,
        // stops running or anchors. Aiming the boat at item x minus slot makes the item land at
        // +slot on the boat.
        for (int f = 0; f < 600 && item.gameObject.active && item._isRunning && !item._isAnchored; f++)
            Steer(run, item.transform.position.x - slot);
        // Releases the axis so later waits do not keep driving the boat.
        run.Do("axis Horizontal 0");
        // The result is false for a miss, for an item that vanished, or for a timeout. Callers
        // that tolerate misses (the skull retry loop) check this value.
        return item._isAnchored;
    }

    static RainDrop_AI Falling(GameRun run, Func<RainDrop_AI, bool> what, float seconds = 20)
    {
        RainDrop_AI found = null;
        // Only running, non-raindrop items of kind 1 or more, between y 350 and 800, that pass the
        // filter are considered. The lowest on screen (smallest y) is picked, and `found` is set
        // inside the predicate so the loop can return it.
        Until(run, () => (found = All<RainDrop_AI>().Where(r => r._isRunning && !r.isRainDrop && Kind(r) >= 1
            && r.transform.position.y > 350 && r.transform.position.y < 800 && what(r)).OrderBy(r => r.transform.position.y).FirstOrDefault()) != null, seconds);
        // Fails the test here if nothing matching fell within the time limit, rather than passing
        // null to Catch.
        Assert.NotNull(found);
        return found;
    }

    List<RainDrop_AI> Carried()
    {
        // Anchored items are children of the boat mesh, as Carry also sets up. Inactive children
        // are skipped, so items already thrown off or eaten but still parented are not counted.
        return pl._mesh.transform.Cast<Transform>().Select(t => t.GetComponent<RainDrop_AI>()).Where(r => r != null && r.gameObject.active).ToList();
    }

    // A pooled item of that kind put on the boat at (x, y), as a catch anchors it.
    RainDrop_AI Carry(GameRun run, int kind, float x, float y = 25)
    {
        // Takes the first switched-off object in the animal pool. First throws if every pooled
        // object is in use.
        GameObject go = GamePoolObject._animalPool.Cast<GameObject>().First(g => !g.active);
        go.SetActiveRecursively(true);
        run.Do("wait 0.0167");                                        // its Start
        RainDrop_AI r = go.GetComponent<RainDrop_AI>();
        go.GetComponent<Props>().set_texture(kind);
        // isSkull must agree with kind 1 before init runs.
        r.isSkull = kind == 1;
        r.init();
        // Parenting to the mesh first makes localPosition relative to the boat. For example, x -25
        // and 25 at y 25 are two side-by-side slots, and y 75 is the row above.
        go.transform.parent = pl._mesh.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        // Anchoring last, after the item sits in its slot, mirrors what a catch does.
        r.anchor_me();
        return r;
    }

    // No more drops, nothing falling and an empty boat.
    void Quiet()
    {
        // Stops new drops first, so nothing appears while the rest is being cleared.
        RainDropper._canDrop = false;
        // Covers both items in the air (_isRunning) and items on the boat (_isAnchored).
        foreach (RainDrop_AI r in All<RainDrop_AI>().Where(r => r._isRunning || r._isAnchored)) r.deactivate_me();
        // Replaces the player's list of carried animals with an empty one, so entries for the
        // items just switched off do not remain. Later asserts read _animals directly.
        pl._animals = new UnityScript.Lang.Array();
    }

    BoatHealthAI Health() { return pl.boatHealth.GetComponent<BoatHealthAI>(); }

    CarrierInterfaceAI Panel() { return pl._carrierInterfaceScript; }

    // ---- through play ------------------------------------------------------------------------

    [Fact]
    public void Skull_caught_on_the_boat_gets_angry_and_explodes_throwing_off_all_carried_for_one_damage()
    {
        using (GameRun run = Level(4))
        {
            RainDrop_AI skull = null;
            List<RainDrop_AI> carried = null;
            // Up to four tries, because whether a skull lands on the boat next to another item
            // depends on the drops. `carried` stays null until one try meets every condition.
            for (int attempt = 0; attempt < 4 && carried == null; attempt++)
            {
                // Waits up to 3 s for any skull already aboard to be gone, so an older skull
                // cannot be the one that explodes.
                Until(run, () => !Carried().Any(r => r.isSkull), 3);
                // A non-skull goes aboard first, so the explosion has something to throw off.
                Catch(run, Falling(run, r => Kind(r) >= 2));
                skull = Falling(run, r => r.isSkull);
                // At least one of the two laugh clips has played by the time a skull is falling.
                Assert.True(Heard(run, "skull_laugh1") + Heard(run, "skull_laugh2") > 0);
                // Catches the skull 50 units right of the middle. The try is abandoned on a miss,
                // or if a second skull is also aboard.
                if (!Catch(run, skull, 50) || Carried().Any(r => r.isSkull && r != skull)) continue;
                Assert.True(skull.GetComponent<Props>()._animAnchored.gameObject.active);
                Assert.True(run.Saw("sound skull_mad"));
                int hits = pl.bomb_hits, booms = Heard(run, "skullExplode");
                List<RainDrop_AI> before = Carried();
                // Up to 180 steps (3 s) while the skull is still active. `before` is taken just
                // before each step, so it ends as the load from the last frame that still had the
                // skull.
                for (int f = 0; f < 180 && skull.gameObject.active; f++) { before = Carried(); run.Do("wait 0.0167"); }
                // The try counts only if exactly one new explosion played and that last load held
                // the skull and at least one non-skull.
                if (Heard(run, "skullExplode") != booms + 1 || !before.Contains(skull) || !before.Any(r => Kind(r) >= 2)) continue;
                Assert.Equal(hits + 1, pl.bomb_hits);
                carried = before;
            }
            // Non-null means one of the four tries met every condition.
            Assert.NotNull(carried);
            Assert.True(run.Saw("sound _abandonShipSound"));
            Assert.Empty(Carried());
            Assert.Equal(0, pl._animals.length);
            // Each thrown-off item is neither anchored nor still a child of the mesh.
            foreach (RainDrop_AI r in carried) Assert.False(r._isAnchored || r.transform.parent == pl._mesh.transform);
            // The sprite name tracks the damage count. For example, 1 hit gives "health_damage1".
            Assert.Equal("health_damage" + pl.bomb_hits, Spr(Health()._boatSprite));
        }
    }

    [Fact]
    public void Buzzard_knocks_a_falling_item_aside_shows_its_hit_sprite_and_turns_back()
    {
        // Seed 4 with live false, so polling begins right after the starting tap.
        using (GameRun run = Level(7, null, 4, false))
        {
            RainDrop_AI[] loose = null;
            // Until the first buzzardHit, each step records the items in the air that are not
            // anchored. On the hit frame the lambda returns before overwriting, so `loose` is the
            // set from the frame before the hit.
            Assert.True(Until(run, () => { if (Heard(run, "buzzardHit") > 0) return true; loose = All<RainDrop_AI>().Where(r => r._isRunning && !r._isAnchored).ToArray(); return false; }, 60));
            // Single demands exactly one buzzard in its hit pose: hit sprite shown, normal sprite
            // hidden.
            BuzzardAI bz = All<BuzzardAI>().Single(b => b._hitSprite.gameObject.active && !b._sprite.gameObject.active);
            // Exactly one active item must be flagged _wasHit with a vertical speed above -3 times
            // its own speed.
            RainDrop_AI knocked = All<RainDrop_AI>().Single(r => r.gameObject.active && r._wasHit && r.v_speed > -3 * r.speed);
            Assert.Contains(knocked, loose);
            int dir = bz.dir;
            float bx = bz.transform.position.x, x = knocked.transform.position.x, y = knocked.transform.position.y;
            // The knocked item was within 65 horizontally and 50 vertically of the buzzard at the
            // hit.
            Assert.True(Math.Abs(x - bx) < 65 && Math.Abs(y - bz.transform.position.y) < 50);
            run.Do("wait 0.45");
            Assert.Equal(-dir, bz.dir);
            Assert.True(bz._isActive && bz._sprite.gameObject.active && !bz._hitSprite.gameObject.active);
            // After the 0.45 s wait the item has moved up. The sign check then shows it moved
            // sideways away from the buzzard; for example, an item right of the buzzard moves
            // further right.
            Assert.True(knocked.transform.position.y > y);
            Assert.Equal(Math.Sign(x - bx), Math.Sign(knocked.transform.position.x - x));
        }
    }

    [Fact]
    public void Buzzard_shows_its_hit_sprite_only_on_a_hit()
    {
        using (GameRun run = Level(7))
        {
            // Waits up to 60 s for any buzzard to become active. The next line checks all active
            // buzzards at that single frame.
            Assert.True(Until(run, () => All<BuzzardAI>().Any(b => b._isActive), 60));
            Assert.All(All<BuzzardAI>().Where(b => b._isActive), b => Assert.False(b._hitSprite.gameObject.active));
        }
    }

    [Fact]
    public void Shark_near_a_loaded_boat_attacks_and_eats_what_it_touches_with_groan_and_blood()
    {
        // Seed 3 on level 5. The shark must already be active when play starts.
        using (GameRun run = Level(5, null, 3))
        {
            SharkAI shark = GameRun.Find<SharkAI>();
            Assert.True(shark._isActive);
            // Puts an item on the boat so there is something to eat.
            Assert.True(Catch(run, Falling(run, r => Kind(r) >= 2)));
            float top = -999;
            bool dived = false;
            Dictionary<RainDrop_AI, Vector3> at = null;
            Vector3 s = Vector3.zero;
            int blood = 0;
            // Runs up to 2400 steps (40 s) until either groan clip plays. Item positions, the
            // shark position and the blood count are taken before each step, so after the loop
            // they describe the frame just before the groan frame.
            for (int f = 0; f < 60 * 40 && Heard(run, "crowd_groan1") + Heard(run, "crowd_groan2") == 0; f++)
            {
                at = All<RainDrop_AI>().ToDictionary(r => r, r => r.transform.position);
                s = shark.transform.position;
                blood = Blood().Count();
                // Steering toward the shark's x keeps the boat in its path.
                Steer(run, s.x);
                // `dived` latches once the warning has played and the shark is below y 0. From
                // then on, `top` records the highest y the shark reaches.
                dived |= run.Saw("sound sharkWarningSound") && shark.transform.position.y < 0;
                if (dived) top = Math.Max(top, shark.transform.position.y);
            }
            Assert.True(run.Saw("sound sharkWarningSound"));
            Assert.InRange(top, 90, 150);
            // Eaten items are the ones switched off in that last frame whose previous position lay
            // within 90 in x and 55 in y of the shark.
            List<RainDrop_AI> eaten = at.Keys.Where(r => !r.gameObject.active && Math.Abs(at[r].x - s.x) < 90 && Math.Abs(at[r].y - s.y) < 55).ToList();
            Assert.NotEmpty(eaten);
            // Exactly one new blood effect per eaten item, each within 60 of where its item was.
            Assert.Equal(blood + eaten.Count, Blood().Count());
            foreach (RainDrop_AI r in eaten)
            {
                Assert.Contains(Blood(), t => Math.Abs(t.position.x - at[r].x) < 60 && Math.Abs(t.position.y - at[r].y) < 60);
                Assert.DoesNotContain(r.gameObject, pl._animals.Cast<GameObject>());
            }
            run.Do("wait 0.5");
            // From the last warning onward, exactly four bite sounds have played after another 0.5
            // s.
            Assert.Equal(4, run.lines.Skip(run.lines.LastIndexOf("sound sharkWarningSound")).Count(l => l == "sound bite"));
        }
    }

    [Fact]
    public void Shark_that_bites_from_the_left_wanders_back_with_its_bite_off()
    {
        using (GameRun run = Level(5, null, 2))
        {
            // Clears the board, then carries one kind-2 item at the middle of the boat, so the
            // only thing aboard is known.
            Quiet();
            Carry(run, 2, 0);
            SharkAI shark = GameRun.Find<SharkAI>();
            run.Do("axis Horizontal -1");                               // the boat waits at the left edge
            // Waits up to 120 s for the shark's warning while the boat holds left.
            Assert.True(Until(run, () => run.Saw("sound sharkWarningSound"), 120));
            Assert.True(shark.transform.position.x < pl.transform.position.x);
            // Within 8 s the shark wanders, and its sprite collider is off, so it can no longer
            // touch items.
            Assert.True(Until(run, () => shark._isWandering, 8));
            Assert.False(shark._sprite.collider.enabled);
        }
    }

    /// <summary>
    /// Only active effects whose names start with blood_particles count.
    /// </summary>
    static IEnumerable<Transform> Blood() { return All<Transform>().Where(t => t.name.StartsWith("blood_particles") && t.gameObject.active); }

    [Fact]
    public void Sawfish_leaps_and_dives_onto_the_boat_for_two_damage_and_a_leak_and_six_damage_sinks_it()
    {
        using (GameRun run = Level(6))
        {
            // Single fails if level 6 has no sawfish or more than one.
            SawfishAI saw = All<SawfishAI>().Single();
            float top = -999;
            // Tracks the sawfish's highest y until the first damage, for up to 40 s.
            Assert.True(Until(run, () => { top = Math.Max(top, saw.transform.position.y); return pl.bomb_hits > 0; }, 40));
            Assert.InRange(top, 900, 1000);
            Assert.True(run.Saw("sound sawfishSound") && run.Saw("sound woodBreaks"));
            // One dive costs 2 damage at once and leaves exactly one active leak on the mesh.
            Assert.Equal(2, pl.bomb_hits);
            Assert.Equal("health_damage2", Spr(Health()._boatSprite));
            Assert.Single(pl._mesh.transform.Cast<Transform>(), t => t.name == "water_leak" && t.gameObject.active);
            Assert.False(pl._gameOverSprite.active);
            // Keeps playing, for up to 40 more s, until the boat sinks. It must sink at exactly 6
            // damage, with the game-over sprite and music.
            Assert.True(Until(run, () => PlayerAI._isSunken, 40));
            Assert.Equal(6, pl.bomb_hits);
            Assert.True(pl._gameOverSprite.active && run.Saw("sound gameOverMusic"));
        }
    }

    [Fact]
    public void Lightning_bolt_on_a_carried_animal_electrifies_it_and_neighbours_within_50_which_leave_the_boat()
    {
        using (GameRun run = Level(3, null, 3))
        {
            RainDrop_AI a = Falling(run, r => Kind(r) >= 2);
            // Two items of different kinds are caught at +25 and -25, adjacent slots, so a strike
            // on one has a neighbour.
            Assert.True(Catch(run, a, 25));
            Catch(run, Falling(run, r => Kind(r) >= 2 && Kind(r) != Kind(a)), -25);
            LightningBoltAI bolt = null;
            Assert.True(Until(run, () => (bolt = GameRun.Find<LightningBoltAI>()) != null, 60));
            List<RainDrop_AI> carried = Carried();
            // Picks the carried item with the most neighbours under Near. Each count includes the
            // item itself, since Near(c, c) is true.
            RainDrop_AI target = carried.OrderByDescending(c => carried.Count(o => Near(o.transform.localPosition, c.transform.localPosition))).First();
            float bx = 0;
            Dictionary<RainDrop_AI, Vector3> at = null;
            // Runs while the bolt object still exists, since a destroyed Unity object tests false,
            // and for at most 240 steps. The bolt x and the carried slots are taken before each
            // step. The boat aims at bolt x minus the target's local x, which puts the target
            // under the bolt.
            for (int f = 0; f < 240 && bolt; f++)
            {
                bx = bolt.transform.position.x;
                at = Carried().ToDictionary(c => c, c => c.transform.localPosition);
                Steer(run, bx - target.transform.localPosition.x);
            }
            Assert.True(run.Saw("sound boltZap"));
            Assert.True(run.lines.Any(l => l.StartsWith("sound thunderSound")));
            // The boat's x after the loop turns the saved local positions into world x.
            float boatX = pl._mesh.transform.position.x;
            // The struck item is taken to be the highest one whose world x was within 30 of the
            // bolt's last x.
            RainDrop_AI struck = at.Keys.Where(c => Math.Abs(at[c].x + boatX - bx) < 30).OrderByDescending(c => at[c].y).First();
            // Near uses the larger axis gap with 51 as the limit. For example, slots (-25,75) and
            // (25,25) give max(50,50) = 50, so they are near; (-25,75) and (75,25) give 100, so
            // they are not.
            List<RainDrop_AI> hit = at.Keys.Where(c => c != struck && Near(at[c], at[struck])).ToList(), spared = at.Keys.Where(c => c != struck && !hit.Contains(c)).ToList();
            Assert.NotEmpty(hit);
            Assert.False(struck.gameObject.active);
            Assert.All(hit, c => Assert.Equal("ElectroSkull", Spr(c.GetComponent<Props>().sprite)));
            Assert.All(spared, c => Assert.NotEqual("ElectroSkull", Spr(c.GetComponent<Props>().sprite)));
            // Within 0.55 s each electrified item has left the boat or been switched off.
            run.Do("wait 0.55");
            Assert.All(hit, c => Assert.False(c.gameObject.active || c.transform.parent == pl._mesh.transform));
            Assert.Empty(All<StuntDouble_AI>());
        }
    }

    // Within 50 on the boat's 50-unit slot grid (side by side, stacked or diagonal).
    static bool Near(Vector3 p, Vector3 q) { return Math.Max(Math.Abs(p.x - q.x), Math.Abs(p.y - q.y)) <= 51; }

    [Fact]
    public void Tapped_yellow_birds_fill_the_clock_gauge_and_a_right_swipe_spends_it_for_2000_capped_at_6500()
    {
        using (GameRun run = Level(2))
        {
            // With only yellow-bird (_type 1) taps, just the clock icon and its tap flag should
            // change.
            CarrierInterfaceAI panel = Panel();
            string[] sprites = { "CLOCK_ONE", "CLOCK_TWO", "CLOCK_FULL" };
            for (int n = 0; n < 3; n++)
            {
                CarrierAI bird = null;
                // Waits for a flying yellow bird between x 60 and 420, so the tap lands on screen.
                Assert.True(Until(run, () => (bird = All<CarrierAI>().FirstOrDefault(b => b._isFlying && b._type == 1
                    && b.transform.position.x > 60 && b.transform.position.x < 420)) != null, 20));
                // Taps 5 units right of the bird's position; the bird must stop flying at once.
                Tap(run, bird.transform.position + new Vector3(5, 0, 0));
                Assert.False(bird._isFlying);
                Assert.Equal(n + 1, pl.yellowBirdGauge);
                Assert.Equal(sprites[n], Spr(panel.clock_sprite));
                // The clock becomes spendable only when the third bird is tapped.
                Assert.Equal(n == 2, panel.clock_tap_OK);
            }
            Assert.Equal(3, Heard(run, "birdTapSound"));
            int clock = pl._bonusTime;
            // A rightward swipe spends the clock. For example, 5500 becomes min(7500, 6500) =
            // 6500.
            run.Do("swipe 100 400 300 400");
            Assert.Equal(Math.Min(clock + 2000, 6500), pl._bonusTime);
            Assert.Equal(0, pl.yellowBirdGauge);
            Assert.True(panel.clock_blink.gameObject.active && run.Saw("sound backSpinSound"));
            // After 1.1 s the icon is back to CLOCK_NONE, with the gauge at 0.
            run.Do("wait 1.1");
            Assert.Equal("CLOCK_NONE", Spr(panel.clock_sprite));
        }
    }

    [Fact]
    public void Pause_button_stops_play_blinks_slides_the_menu_in_and_resume_game_restarts_it()
    {
        using (GameRun run = Level(1))
        {
            hudAI hud = pl._hudGO.GetComponent<hudAI>();
            PauseButtonAI button = hud.pauseButton.GetComponent<PauseButtonAI>();
            // Marks the line count before the pause tap, so only sounds from the pause onward are
            // checked.
            int from = run.lines.Count;
            run.Do("tap 36 810");
            // Positions and the clock are taken after the pause tap, so any movement afterward
            // would break the paused state.
            RainDrop_AI[] falling = All<RainDrop_AI>().Where(r => r._isRunning && Kind(r) >= 2).ToArray();
            Vector3[] at = falling.Select(r => r.transform.position).ToArray();
            int clock = pl._bonusTime;
            float boatX = pl.transform.position.x;
            HashSet<string> blinks = new HashSet<string>();
            // Holds right for 2 s in twenty 0.1 s waits to show the boat ignores input while
            // paused. The button sprite is sampled at each wait.
            run.Do("axis Horizontal 1");
            for (int i = 0; i < 20; i++) { run.Do("wait 0.1"); blinks.Add(Spr(button._sprite)); }
            run.Do("axis Horizontal 0");
            Assert.True(pl._gameIsPaused);
            Assert.Equal(clock, pl._bonusTime);
            Assert.Equal(boatX, pl.transform.position.x);
            Assert.NotEmpty(falling);
            for (int i = 0; i < falling.Length; i++) Assert.Equal(at[i], falling[i].transform.position);
            // Exactly these two sprite names were seen, nulls dropped and sorted, which shows the
            // button alternates.
            Assert.Equal(new[] { "pause_game", "pause_game_blink" }, blinks.Where(s => s != null).OrderBy(s => s));
            // Exactly one pause sound followed by three menu swipes, and no other sound since the
            // mark.
            Assert.Equal(new[] { "sound pauseSound", "sound _menuSwipe", "sound _menuSwipe", "sound _menuSwipe" }, run.Since(from).Where(l => l.StartsWith("sound")));
            // Each menu item sits at world x 240 within 1, the pause button has moved to -600, and
            // the bonus timer has moved to local y 900.
            foreach (GameObject item in new[] { hud.resume_game, hud.quit_button, hud.help_button, hud.audioController })
                Assert.Equal(240, item.transform.position.x, 1);
            Assert.Equal(-600, hud.pauseButton.transform.position.x, 1);
            Assert.Equal(900, hud.bonus_timer.transform.localPosition.y, 1);
            // After resuming and waiting 1.5 s, the clock has dropped below its paused value and
            // at least one item has fallen further.
            run.Do("tap 240 640", "wait 1.5");
            Assert.False(pl._gameIsPaused);
            Assert.True(pl._bonusTime < clock);
            Assert.Contains(falling, r => r.transform.position.y < at[Array.IndexOf(falling, r)].y);
            Assert.Equal(-200, hud.resume_game.transform.localPosition.x, 1);
            Assert.Equal(36, hud.pauseButton.transform.position.x, 1);
        }
    }

    [Fact]
    public void Pause_menu_quit_ends_the_program_1_5_s_later()
    {
        using (GameRun run = Level(1))
        {
            // Pause, tap quit, then wait 1.4 s: the program has not quit yet, and the bomb sound
            // has already played.
            run.Do("tap 36 810", "wait 0.5", "tap 240 280", "wait 1.4");
            Assert.False(Engine.quit);
            Assert.True(run.Saw("sound bombSound"));
            // 0.2 s more (1.6 s in all) crosses the 1.5 s mark, so quit is set and "quit" is the
            // last line written.
            run.Do("wait 0.2");
            Assert.True(Engine.quit);
            Assert.Equal("quit", run.lines.Last());
        }
    }

    [Fact]
    public void Pause_menu_back_to_title_clears_the_game_and_loads_the_title()
    {
        using (GameRun run = Level(1))
        {
            // Pause, tap the title option, then wait 0.5 s.
            run.Do("tap 36 810", "wait 0.5", "tap 240 400", "wait 0.5");
            // Uses the latest scene line, since earlier scene loads are also in the log.
            Assert.Equal("scene titleScreen", run.lines.Last(l => l.StartsWith("scene")));
            Assert.Empty(All<RainDrop_AI>());
            Assert.Empty(All<CarrierAI>());
            // No pool objects survive, so nothing from the game leaks into the title scene.
            Assert.Empty(All<GamePoolObject>());
            Assert.Null(GameRun.Find<PlayerAI>());
            Assert.NotNull(GameRun.Find<MainMenuAI>());
        }
    }

    [Fact]
    public void Volume_chosen_in_the_pause_menu_is_lit_saved_and_used_by_the_next_title_and_game()
    {
        string prefs = System.IO.Path.GetTempFileName();
        using (GameRun run = Level(1, prefs))
        {
            AudioControllerAI ctl = pl._audioController.GetComponent<AudioControllerAI>();
            // Pause, then tap the low volume button in the menu.
            run.Do("tap 36 810", "wait 0.5", "tap 90 520");
            Assert.Equal(0.1f, AudioControllerAI.audioVolume);
            Assert.Equal(0.1f, pl._cam.GetComponent<AudioSource>().volume);
            Assert.Equal("Audio_LOW_active", Spr(ctl.button_low));
            Assert.Equal("Audio_MID_inactive", Spr(ctl.button_med));
            // The choice is written to PlayerPrefs under "audio volume" as "low".
            Assert.Equal("low", PlayerPrefs.GetString("audio volume"));
            Assert.True(run.Saw("sound hammerClick1") || run.Saw("sound hammerClick2"));
            run.Do("tap 240 640", "wait 0.5");
            // After resuming, the effects source also plays at 0.1, to within 2 decimal places.
            Assert.Equal(0.1f, pl.sfxAudio.volume, 2);
        }
        // A fresh launch on the same prefs file: the title camera must already use 0.1 before any
        // game starts.
        using (GameRun run = new GameRun(1, prefs))
        {
            run.Do("wait 1");
            Assert.Equal(0.1f, Camera.main.GetComponent<AudioSource>().volume);
            run.Do("tap 240 387", "wait 3");
            // pl is taken again, because the new launch built a new scene with a new PlayerAI.
            pl = GameRun.Find<PlayerAI>();
            Assert.Equal(0.1f, pl._cam.GetComponent<AudioSource>().volume);
            Assert.Equal(0.1f, pl.sfxAudio.volume);
            Assert.Equal("Audio_LOW_active", Spr(pl._audioController.GetComponent<AudioControllerAI>().button_low));
        }
        System.IO.File.Delete(prefs);
    }

    // ---- rules: gauges and their spending ------------------------------------------------------

    float Gauge(int id) { return id == 0 ? pl.blueBirdGauge : id == 1 ? pl.yellowBirdGauge : pl.redBirdGauge; }

    /// <summary>
    /// Sprite prefixes for ids 0, 1 and 2; Icon's result is a prefix plus _NONE, _ONE, _TWO or
    /// _FULL.
    /// </summary>
    static readonly string[] Icons = { "HAMMER", "CLOCK", "DYNOMITE" };

    /// <summary>
    /// Id 0 is the hammer and blue gauge, 1 the clock and yellow gauge, 2 the bomb and red gauge,
    /// matching Gauge.
    /// </summary>
    string Icon(int id) { CarrierInterfaceAI c = Panel(); return Spr(id == 0 ? c.hammer_sprite : id == 1 ? c.clock_sprite : c.bomb_sprite); }

    bool TapOK(int id) { CarrierInterfaceAI c = Panel(); return id == 0 ? c.repair_tap_OK : id == 1 ? c.clock_tap_OK : c.bomb_tap_OK; }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void Bird_taps_fill_only_their_gauge_to_full_at_3_then_just_chirp(int id)
    {
        using (GameRun run = Level(1))
        {
            string[] steps = { "_ONE", "_TWO", "_FULL" };
            for (int n = 1; n <= 3; n++)
            {
                // Calls the tap handler directly, so no bird needs to be on screen.
                pl.carrierBirdTapped(id, Vector3.zero);
                Assert.Equal(n, Gauge(id));
                Assert.Equal(Icons[id] + steps[n - 1], Icon(id));
                Assert.Equal(n == 3, TapOK(id));
                // The sum over all three gauges equals n, so only the tapped gauge moved.
                Assert.Equal(n, new[] { 0, 1, 2 }.Sum(g => Gauge(g)));
            }
            // A fourth tap leaves the gauge at 3 and adds no tap sound; the last line is a chirp
            // instead.
            pl.carrierBirdTapped(id, Vector3.zero);
            Assert.Equal(3, Gauge(id));
            Assert.Equal(3, Heard(run, "birdTapSound"));
            Assert.StartsWith("sound chirp", run.lines.Last());
        }
    }

    [Fact]
    public void Gauge_is_capped_at_3_and_the_panel_ignores_levels_outside_0_to_3()
    {
        using (GameRun run = Level(1))
        {
            // With an increment of 2, two taps would reach 4; the gauge stops at 3 and the icon
            // shows FULL.
            pl.gaugeInc = 2;
            pl.carrierBirdTapped(2, Vector3.zero);
            pl.carrierBirdTapped(2, Vector3.zero);
            Assert.Equal(3, pl.redBirdGauge);
            Assert.Equal("DYNOMITE_FULL", Icon(2));
            // Values 4, -1 and 9 are outside 0 to 3, so no icon changes: hammer and clock stay
            // NONE, and the bomb stays FULL and spendable.
            Panel().update_gauges(4, -1, 9);
            Assert.Equal(new[] { "HAMMER_NONE", "CLOCK_NONE", "DYNOMITE_FULL" }, new[] { Icon(0), Icon(1), Icon(2) });
            Assert.True(Panel().bomb_tap_OK);
        }
    }

    [Theory]
    [InlineData(0, "swipe 240 500 240 300", "hammerSound")]
    [InlineData(1, "swipe 100 400 300 400", "backSpinSound")]
    [InlineData(2, "swipe 240 300 240 500", "bombSound")]
    public void Swipe_down_right_up_spends_a_full_hammer_clock_bomb_gauge(int id, string swipe, string sound)
    {
        using (GameRun run = Level(1))
        {
            // Nine taps cycling ids 0, 1, 2 bring every gauge to 3.
            for (int n = 0; n < 9; n++) pl.carrierBirdTapped(n % 3, Vector3.zero);
            run.Do(swipe);
            Assert.True(run.Saw("sound " + sound));
            // Only the gauge matching the swipe is emptied; the other two stay at 3.
            for (int g = 0; g < 3; g++) Assert.Equal(g == id ? 0 : 3, Gauge(g));
            CarrierInterfaceAI c = Panel();
            Assert.True((id == 0 ? c.hammer_blink : id == 1 ? c.clock_blink : c.bomb_blink).gameObject.active);
        }
    }

    [Fact]
    public void Swipe_spends_nothing_below_3_leftward_short_or_paused()
    {
        using (GameRun run = Level(1))
        {
            // Six taps bring each gauge to 2, one short of spendable, so the first three swipes
            // spend nothing.
            for (int n = 0; n < 6; n++) pl.carrierBirdTapped(n % 3, Vector3.zero);
            int clock = pl._bonusTime;
            run.Do("swipe 240 500 240 300", "swipe 100 400 300 400", "swipe 240 300 240 500");
            for (int n = 0; n < 3; n++) pl.carrierBirdTapped(n, Vector3.zero);
            // With all gauges full, a leftward swipe, a 40-unit swipe and two swipes made while
            // paused must also spend nothing.
            run.Do("swipe 300 400 100 400", "swipe 240 400 240 440", "tap 36 810", "wait 0.5", "swipe 100 100 300 100", "swipe 240 200 240 100");
            Assert.Equal(new[] { 3f, 3f, 3f }, new[] { pl.blueBirdGauge, pl.yellowBirdGauge, pl.redBirdGauge });
            Assert.False(run.Saw("sound hammerSound") || run.Saw("sound backSpinSound") || run.Saw("sound bombSound"));
            // `<=` rather than equality, because the clock keeps running until the pause tap.
            Assert.True(pl._bonusTime <= clock);
        }
    }

    // ---- rules: powers -------------------------------------------------------------------------

    [Theory]
    [InlineData(3000, 5000)]
    [InlineData(5000, 6500)]
    public void Clock_adds_2000_up_to_6500(int before, int after)
    {
        using (GameRun run = Level(1))
        {
            pl._bonusTime = before;
            // StartCoroutine runs the coroutine up to its first yield before returning, so the
            // addition is already visible on the next line.
            pl.StartCoroutine(pl.use_clock());
            Assert.Equal(after, pl._bonusTime);
            // The mesh text is the new value as four digits, for example "6500".
            Assert.Equal(after.ToString("0000"), pl._bonusTimeMesh.CommittedText);
        }
    }

    [Theory]
    [InlineData(2, true, 1)]
    [InlineData(1, false, 0)]
    [InlineData(0, false, 0)]
    public void Hammer_patches_one_leak_and_gives_one_damage_back_never_below_0(int hits, bool leak, int after)
    {
        using (GameRun run = Level(1))
        {
            // A sawfish hit creates a real leak to patch. That hit adds its own damage, so
            // bomb_hits is overwritten next to set the case.
            if (leak) pl.sawFishHit(pl.transform.position);
            pl.bomb_hits = hits;
            GameObject hole = leak ? GameObject.FindGameObjectWithTag("water_leak") : null;
            pl.StartCoroutine(pl.use_hammer());
            Assert.True(run.Saw("sound hammerSound"));
            // With a leak, the patch is parented to the mesh at the hole's x. Without one, it
            // stays at x -3000.
            if (leak)
            {
                Assert.False(hole.active);
                Assert.Equal(pl._mesh.transform, pl.bandAid.transform.parent);
                Assert.Equal(hole.transform.position.x, pl.bandAid.transform.position.x, 1);
            }
            else Assert.Equal(-3000, pl.bandAid.transform.position.x, 1);
            // After 2.1 s one damage is given back, but never below 0. For example, 2 becomes 1
            // ("health_damage1") and 0 stays 0 ("health_full"); the patch is unparented and back
            // at -3000.
            run.Do("wait 2.1");
            Assert.Equal(after, pl.bomb_hits);
            Assert.Equal(after == 0 ? "health_full" : "health_damage" + after, Spr(Health()._boatSprite));
            Assert.Null(pl.bandAid.transform.parent);
            Assert.Equal(-3000, pl.bandAid.transform.position.x, 1);
        }
    }

    [Fact]
    public void Bomb_clears_carried_and_falling_skulls_knocks_shark_and_sawfish_and_spares_animals()
    {
        using (GameRun run = Level(8))
        {
            Quiet();
            // A carried skull at -25, an animal (kind 5) at 25, and a third skull that is moved
            // off the boat next.
            RainDrop_AI carriedSkull = Carry(run, 1, -25), animal = Carry(run, 5, 25), fallingSkull = Carry(run, 1, 0);
            // Unparenting, placing at (240, 600) and clearing _isAnchored make the third skull
            // count as falling, not carried.
            fallingSkull.transform.parent = null;
            fallingSkull.transform.position = new Vector3(240, 600, 0);
            fallingSkull._isAnchored = false;
            SharkAI shark = GameRun.Find<SharkAI>();
            shark._sprite.collider.enabled = true;                     // as in an attack
            SawfishAI saw = All<SawfishAI>().Single();
            saw.diving = saw.isActive = true;
            // Called directly, so no gauge or swipe is needed.
            pl.use_bomb();
            Assert.False(carriedSkull.gameObject.active || fallingSkull.gameObject.active);
            Assert.DoesNotContain(carriedSkull.gameObject, pl._animals.Cast<GameObject>());
            Assert.True(animal._isAnchored && animal.gameObject.active);
            Assert.True(shark._isDead && shark._bones.gameObject.active && !shark._sprite.gameObject.active);
            Assert.False(saw.diving || saw.isActive);
            // The sawfish is stopped and moved down to y -550.
            Assert.Equal(-550, saw.transform.position.y, 1);
            Assert.True(run.Saw("sound bombSound"));
        }
    }

    // ---- rules: boat health and damage ---------------------------------------------------------

    [Fact]
    public void Health_sprite_follows_damage_0_to_5_with_sos_at_5_six_stops_sos_other_values_change_nothing()
    {
        using (GameRun run = Level(1))
        {
            BoatHealthAI h = Health();
            foreach (int v in new[] { 0, 1, 2, 3, 4, 5, 6, 7 })
            {
                // Each value starts from 5, so the alarm is already playing before the value under
                // test is applied.
                h.update_health(5);
                h.update_health(v);
                // 0 shows full, 1 to 4 show their damage sprite, and 5 and up show damage 5.
                // Values 6 and 7 leave the sprite from 5.
                Assert.Equal(v < 5 ? (v == 0 ? "health_full" : "health_damage" + v) : "health_damage5", Spr(h._boatSprite));
                // The alarm plays for 5, and for 7, which changes nothing and so leaves it playing
                // from the 5 before; 6 stops it.
                Assert.Equal(v == 5 || v == 7, h._sos.IsPlaying);
            }
        }
    }

    [Fact]
    public void Each_sawfish_hit_costs_2_and_leaves_a_leak_and_the_third_sinks_the_boat()
    {
        using (GameRun run = Level(1))
        {
            // Counts active leak children of the mesh.
            Func<int> leaks = () => pl._mesh.transform.Cast<Transform>().Count(t => t.name == "water_leak" && t.gameObject.active);
            for (int n = 1; n <= 2; n++)
            {
                pl.sawFishHit(pl.transform.position);
                // Each hit adds 2, and one more leak. For example, the second hit gives 4 damage,
                // 2 leaks and "health_damage4".
                Assert.Equal(2 * n, pl.bomb_hits);
                Assert.Equal(n, leaks());
                Assert.Equal("health_damage" + 2 * n, Spr(Health()._boatSprite));
                Assert.False(PlayerAI._isSunken);
            }
            Assert.Equal(2, Heard(run, "woodBreaks"));
            // The third hit brings damage to 6, which sinks the boat and clears every leak.
            pl.sawFishHit(pl.transform.position);
            Assert.True(PlayerAI._isSunken && pl._gameOverSprite.active);
            Assert.Equal(0, leaks());
        }
    }

    [Theory]
    [InlineData(4, false)]
    [InlineData(5, true)]
    public void Skull_explosion_costs_1_and_the_sixth_damage_sinks_the_boat(int hits, bool over)
    {
        using (GameRun run = Level(1))
        {
            pl.bomb_hits = hits;
            // Called directly, as a skull explosion would call it. For example, 4 becomes 5 (still
            // afloat, alarm on) and 5 becomes 6 (sunk, game over, alarm off).
            pl.abandonShip(pl.transform.position);
            Assert.Equal(hits + 1, pl.bomb_hits);
            Assert.Equal(over, PlayerAI._isSunken);
            Assert.Equal(over, pl._gameOverSprite.active);
            Assert.Equal(!over, Health()._sos.IsPlaying);
        }
    }

    [Theory]
    [InlineData(50, true, true)]
    [InlineData(100, true, false)]
    [InlineData(50, false, false)]
    public void Sawfish_hits_only_while_diving_within_70_of_the_boat(float dx, bool diving, bool hit)
    {
        using (GameRun run = Level(6))
        {
            SawfishAI saw = All<SawfishAI>().Single();
            saw.isActive = saw.diving = diving;
            // The attack delay is pushed 100 s ahead, so the sawfish starts no new leap of its own
            // during the test.
            saw.canAttackDelay = Time.time + 100;
            Vector3 boat = pl._mesh.transform.position;
            // The sawfish is placed dx to the right of and 10 above the boat mesh; a single step
            // then decides whether it hits.
            saw.transform.position = new Vector3(boat.x + dx, boat.y + 10, 0);
            run.Do("wait 0.0167");
            Assert.Equal(hit ? 2 : 0, pl.bomb_hits);
        }
    }

    // ---- rules: the pause gate ------------------------------------------------------------------

    [Fact]
    public void While_paused_no_item_bird_buzzard_shark_cloud_bolt_boat_or_clock_moves()
    {
        using (GameRun run = Level(8))
        {
            BuzzardAI bz = All<BuzzardAI>().First();
            bz.activate_me();
            CloudAI cloud = All<CloudAI>().First();
            // A bolt may not come on the first call, so up to 20 calls are made until one exists.
            for (int i = 0; i < 20 && !GameRun.Find<LightningBoltAI>(); i++) cloud.chance_bolt();
            Assert.True(Until(run, () => All<CarrierAI>().Any(b => b._isFlying), 5));
            // Holds right and pauses in the same command, so the boat is being driven when the
            // pause lands.
            run.Do("axis Horizontal 1", "tap 36 810");
            // Everything that normally moves: items in the air, flying birds, the buzzard, the
            // shark, the cloud, the bolt and the boat.
            Component[] movers = All<RainDrop_AI>().Where(r => r._isRunning).Cast<Component>().Concat(All<CarrierAI>().Where(b => b._isFlying))
                .Concat(new Component[] { bz, GameRun.Find<SharkAI>(), cloud, GameRun.Find<LightningBoltAI>(), pl }).ToArray();
            Vector3[] at = movers.Select(m => m.transform.position).ToArray();
            int clock = pl._bonusTime;
            run.Do("wait 1");
            // Vector3's == in Unity compares within a small tolerance, so only real movement
            // fails. The message names the mover.
            for (int i = 0; i < movers.Length; i++) Assert.True(at[i] == movers[i].transform.position, movers[i].name + " moved");
            Assert.Equal(clock, pl._bonusTime);
            // After resuming, 0.3 s is enough for the buzzard, the cloud and the boat to have
            // moved.
            run.Do("tap 240 640", "wait 0.3", "axis Horizontal 0");
            foreach (Component m in new Component[] { bz, cloud, pl }) Assert.NotEqual(at[Array.IndexOf(movers, m)], m.transform.position);
        }
    }

    // ---- rules: skulls and bolts ---------------------------------------------------------------

    [Fact]
    public void Two_skulls_side_by_side_vanish_in_a_puff_without_score_or_explosion()
    {
        using (GameRun run = Level(1))
        {
            Quiet();
            // Score and match-sound totals are recorded after clearing, as a baseline.
            int score = pl.score, matchSounds = Heard(run, "_matchUp") + Heard(run, "_matchDown");
            // Two skulls in adjacent slots, 50 apart on the same row.
            RainDrop_AI a = Carry(run, 1, -25), b = Carry(run, 1, 25);
            run.Do("wait 0.5");
            Assert.False(a.gameObject.active || b.gameObject.active);
            Assert.Equal(score + 20, pl.score);                        // the two catches only
            Assert.Equal(matchSounds, Heard(run, "_matchUp") + Heard(run, "_matchDown"));
            // The two skulls leave an active puff effect instead of an explosion.
            Assert.Contains(All<Transform>(), t => t.name.StartsWith("poof_particles") && t.gameObject.active);
            // A further 2.5 s with no damage and no explosion sound shows neither skull went off
            // later.
            run.Do("wait 2.5");
            Assert.Equal(0, pl.bomb_hits);
            Assert.False(run.Saw("sound skullExplode"));
        }
    }

    [Fact]
    public void Bolt_electrifies_the_struck_item_and_every_carried_item_within_50_only()
    {
        using (GameRun run = Level(1))
        {
            Quiet();
            // Layout: below at (-25,25), diagonal at (25,25), far at (75,25), struck at (-25,75)
            // and side at (25,75). Far is 100 from struck in x, so Near-style distance puts it out
            // of reach.
            RainDrop_AI below = Carry(run, 4, -25), diagonal = Carry(run, 5, 25), far = Carry(run, 6, 75);
            RainDrop_AI struck = Carry(run, 2, -25, 75), side = Carry(run, 3, 25, 75);
            // Strikes the item directly, with no bolt object needed.
            pl.bolt_check(struck.gameObject);
            Assert.False(struck.gameObject.active);
            Assert.True(run.Saw("sound boltZap"));
            foreach (RainDrop_AI r in new[] { side, below, diagonal }) Assert.Equal("ElectroSkull", Spr(r.GetComponent<Props>().sprite));
            Assert.NotEqual("ElectroSkull", Spr(far.GetComponent<Props>().sprite));
            Assert.Equal(4, All<StuntDouble_AI>().Length);
            // After 0.55 s the three electrified items are gone, while far is still anchored and
            // active.
            run.Do("wait 0.55");
            foreach (RainDrop_AI r in new[] { side, below, diagonal }) Assert.False(r.gameObject.active);
            Assert.True(far._isAnchored && far.gameObject.active);
        }
    }
}
