// Game scene (level intro, steering, catch and stack, match, level won, clock) and the
// rules they rest on, each started from the title screen through the example host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Re-finds the PlayerAI on every read instead of caching it, so helpers always see the player
    /// of the scene that is loaded now.
    /// </summary>
    static PlayerAI Pl { get { return GameRun.Find<PlayerAI>(); } }
    /// <summary>
    /// Returns every loaded object of type T in whatever order Unity gives back; callers that need
    /// an order sort the result themselves, as Falling does.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    /// <summary>
    /// Formats with at most three decimals in invariant culture, so command text always uses a dot:
    /// 0.5217 becomes "0.522" and 1 becomes "1".
    /// </summary>
    static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
    /// <summary>
    /// Checks only the local x and y against the expected slot, each within 0.01, and ignores z;
    /// the failure message names the object and gives its actual position.
    /// </summary>
    static void At(float x, float y, Component c)
    {
        Vector3 p = c.transform.localPosition;
        Assert.True(Math.Abs(p.x - x) < 0.01f && Math.Abs(p.y - y) < 0.01f, c.name + " at " + p);
    }

    /// <summary>
    /// Euler z comes back in 0..360, so values over 180 are shifted down; a slight clockwise tilt
    /// of 357 reads as -3, which lets the tests check the sign of the lean.
    /// </summary>
    static float Z(Transform t) { float z = t.eulerAngles.z; return z > 180 ? z - 360 : z; }

    // Title: pick a difficulty in the options (if any), tap play; returns once the game scene is up.
    static GameRun Intro(string difficulty = null, bool android = false)
    {
        // The android flag is passed on to the host unchanged; the first two arguments are the
        // same for every run in this class.
        GameRun run = new GameRun(1, null, android);
        run.Do("wait 1");
        // The option row is chosen by its y: "easy" taps 620, "novice" 500, and any other non-null
        // string, "hard" included, taps 380.
        if (difficulty != null)
            run.Do("wait 1.5", "tap 240 287", "wait 0.5", "tap 240 " + (difficulty == "easy" ? 620 : difficulty == "novice" ? 500 : 380), "wait 0.5", "tap 240 120", "wait 1");
        run.Do("tap 240 387");
        // Polls in 0.05 s steps for at most 100 steps, about 5 s of game time. The assert that
        // follows turns a scene that never loads into a failure rather than a hang.
        for (int i = 0; i < 100 && !run.Saw("scene game"); i++) run.Do("wait 0.05");
        Assert.True(run.Saw("scene game"));
        return run;
    }

    // The intro up to "ready", then the starting tap; returns once the level is live.
    static GameRun Play(string difficulty = null, bool android = false)
    {
        GameRun run = Intro(difficulty, android);
        WaitReady(run);
        run.Do("tap 240 427", "wait 0.5");
        // The level counts as live only while the playing flag is set and the won flag is not, the
        // same pair that later tests check for "not live".
        Assert.True(PlayerAI._playingGame && !PlayerAI._levelWon);
        return run;
    }

    static void WaitReady(GameRun run)
    {
        NextChallengeListAI next = GameRun.Find<NextChallengeListAI>();
        // Waits at most 200 steps of 0.05 s, about 10 s, for the ready prompt; the intro test
        // waits on it before checking the whole built scene.
        for (int i = 0; i < 200 && !next._ready.active; i++) run.Do("wait 0.05");
        Assert.True(next._ready.active);
    }

    static List<RainDrop_AI> Falling()
    {
        // Only animals more than 20 units above the boat count, so ones already caught or sinking
        // are skipped. Props type 2 or above excludes types 0 and 1, and sorting by y puts the
        // lowest animal first.
        float y = Pl.transform.position.y + 20;
        return All<RainDrop_AI>().Where(r => r._isRunning && r._isActive && r.GetComponent<Props>()._type >= 2 && r.transform.position.y > y)
            .OrderBy(r => r.transform.position.y).ToList();
    }

    /// <summary>
    /// An animal counts as carried only when it is anchored and parented directly to the boat's
    /// mesh, which is the transform the snap tests check against.
    /// </summary>
    static List<RainDrop_AI> Carried() { return All<RainDrop_AI>().Where(r => r._isAnchored && r.transform.parent == Pl._mesh.transform).ToList(); }

    // A player steering with the arrows: each frame the axis is set so the boat's target spot heads
    // for the lowest falling animal's x minus slot(animal) (NaN or out of reach: keep 140 clear of it).
    static void Steer(GameRun run, float seconds, Func<RainDrop_AI, float> slot, Func<bool> until = null, Action each = null)
    {
        PlayerAI pl = Pl;
        // One loop pass is one 60 Hz frame, so 10 seconds is at most 600 frames; the until check
        // runs before each frame and can stop the loop early.
        for (int f = 0; f < seconds * 60 && (until == null || !until()); f++)
        {
            RainDrop_AI low = Falling().FirstOrDefault();
            float target = pl.my_xpos;
            if (low != null)
            {
                // The boat aims for x - off, so the animal lands off units from the boat's centre.
                // With off = -60 the boat goes to x + 60, the animal lands at local x -60 and
                // snaps to the slot at -75.
                float x = low.transform.position.x, off = slot(low);
                // The aim is used only when it falls inside the boat's 64..416 range. NaN or an
                // aim out of range makes the boat dodge 140 toward the centre side when it is
                // closer than 140; otherwise it holds still.
                if (!float.IsNaN(off) && x - off >= 64 && x - off <= 416) target = x - off;
                else if (Math.Abs(x - pl.my_xpos) < 140) target = x < 240 ? x + 140 : x - 140;
            }
            // The axis is the gap divided by 23 and clamped to ±1. A gap of 11.5 gives 0.5, and a
            // gap of 46 or more gives full speed.
            run.Do("axis Horizontal " + F(Mathf.Clamp((target - pl.my_xpos) / 23f, -1, 1)), "wait 0.0167");
            if (each != null) each();
        }
        // The axis is reset to 0 so the last steering value does not keep the boat moving into
        // later commands.
        run.Do("axis Horizontal 0");
    }

    // ---- level intro ----

    [Fact]
    public void Level_intro_builds_goal_slots_bubbles_chalkboard_card_and_ready_then_a_tap_starts_play()
    {
        using (GameRun run = Intro())
        {
            // Since(from) reads only log lines written after this index, so the sound checks below
            // cover the wait for ready alone.
            int from = run.lines.Count;
            WaitReady(run);
            PlayerAI pl = Pl;
            Assert.Equal(8, pl.goal_groups.length);
            GoalObjectAI[] slots = pl.goalList.GetComponentsInChildren(typeof(GoalObjectAI)).Cast<GoalObjectAI>().ToArray();
            // Level 1 builds exactly two goal slots, monkey then lion, each needing one animal.
            Assert.Equal(new[] { "monkey_goal", "lion_goal" }, slots.Select(s => s.name));
            Assert.Equal(new[] { "goal_monkey", "goal_lion" }, slots.Select(s => s.animal1.CurrentSpriteName));
            Assert.All(slots, s => Assert.Equal("1", s.howMany.CommittedText));
            Assert.Equal(58, slots[1].transform.localPosition.x);
            BubbleObjectAI[] bubbles = All<BubbleObjectAI>();
            Assert.Single(bubbles, b => b.levelTextMesh != null && b.levelTextMesh.CommittedText == "1");
            Assert.Equal(new[] { "lion_texture", "monkey_texture" }, bubbles.Select(b => b.animal1.CurrentSpriteName).Where(s => s != null).OrderBy(s => s));
            // Every bubble must be resting between 240 and 854 on y when ready appears.
            Assert.All(bubbles, b => Assert.InRange(b.transform.position.y, 240, 854));     // at rest on the goal wall
            Assert.Contains(run.Since(from), l => l == "sound crate_floor" || l == "sound crate_crate");
            Assert.Equal(2, run.Since(from).Count(l => l == "sound sound1"));
            Assert.True(pl._chalkboard.active && pl._chalkboard.GetComponent<tk2dSprite>().color.a > 0.95f);
            GameObject card = GameObject.FindGameObjectWithTag("instruction");
            Assert.Equal("instruction_match_animals(Clone)", card.name);
            Assert.Equal(854, card.transform.position.y, 1);
            NextChallengeListAI next = GameRun.Find<NextChallengeListAI>();
            Vector3 r0 = next._ready.transform.position;
            run.Do("wait 0.1");
            // The ready prompt keeps moving while the game waits, but the level is not yet live.
            Assert.NotEqual(r0, next._ready.transform.position);
            Assert.False(PlayerAI._playingGame && !PlayerAI._levelWon);

            from = run.lines.Count;
            // The starting tap is at the same spot Play uses; within 0.1 s it must zap, and the
            // instruction card must be gone.
            run.Do("tap 240 427", "wait 0.1");
            Assert.Contains("sound zapSound", run.Since(from));
            Assert.Contains(All<GameObject>(), g => g.name == "lightning_zap(Clone)");
            Assert.Null(GameObject.FindGameObjectWithTag("instruction"));
            run.Do("wait 1.2");
            // After 1.3 s in total the upcoming-goals list has slid out to x 800, the bubbles are
            // destroyed and the clouds are closed.
            Assert.Equal(800, next.transform.position.x, 1);
            Assert.Empty(All<BubbleObjectAI>());
            Assert.False(pl.openCloud_top.active || pl.openCloud_middle.active || pl.openCloud_bottom.active);
            Assert.Equal(0, pl._mesh.transform.localPosition.x);
            hudAI hud = GameRun.Find<hudAI>();
            // The HUD parts have moved to their play positions: the clock at y 804, goals at y 0
            // and pause at x 36, each checked to one decimal place.
            Assert.Equal(804, hud.bonus_timer.transform.localPosition.y, 1);
            Assert.Equal(0, hud.goals.transform.localPosition.y, 1);
            Assert.Equal(36, hud.pauseButton.transform.localPosition.x, 1);
            Assert.Equal("_rainLoop", pl.sfxAudio.clip.name);
            Assert.True(pl.sfxAudio.isPlaying);
            Assert.Contains("sound _rainLoop", run.Since(from));
            run.Do("wait 1.5");
            // Objects of props type 0 also fall once play starts; Falling leaves them out.
            Assert.Contains(All<RainDrop_AI>(), r => r._isRunning && r._props._type == 0 && r.transform.position.y < 850);
            RainDrop_AI animal = Falling().First();
            float y0 = animal.transform.position.y;
            run.Do("wait 0.1");
            // The lowest animal has to drop more than 10 units in 0.1 s, which confirms it is
            // falling and not just placed.
            Assert.True(animal.transform.position.y < y0 - 10);
        }
    }

    // ---- steering ----

    [Fact]
    public void Arrow_axis_moves_and_tilts_the_boat_and_keeps_it_within_64_to_416()
    {
        using (GameRun run = Play("easy"))
        {
            Transform boat = Pl.transform;
            // The boat starts centred at 240; from here on the boat's position and tilt are
            // checked at each step.
            Assert.Equal(240, boat.position.x, 1);
            run.Do("axis Horizontal 1", "wait 0.1");
            // Within 0.1 s at full right the boat has moved over 40 units and leans clockwise
            // (negative Z); one more second pins it at the 416 limit.
            Assert.True(boat.position.x > 280);
            Assert.True(Z(boat) < -2);
            run.Do("wait 1");
            Assert.Equal(416, boat.position.x, 1);
            run.Do("axis Horizontal -1", "wait 0.1");
            Assert.True(Z(boat) > 2);
            run.Do("wait 1");
            Assert.Equal(64, boat.position.x, 1);
            run.Do("axis Horizontal 0", "wait 0.5");
            // At precision 0, Z is rounded to a whole number, so the boat must level to within
            // about half a degree 0.5 s after the axis is released.
            Assert.Equal(0, Z(boat), 0);
        }
    }

    [Fact]
    public void On_android_device_tilt_steers_the_boat_and_the_arrows_do_not()
    {
        using (GameRun run = Play("easy", true))
        {
            Transform boat = Pl.transform;
            // On the device variant the arrow axis leaves the boat at 240. Tilt steers it instead:
            // negative tilt y moves the boat right and positive tilt y moves it left.
            run.Do("axis Horizontal 1", "wait 0.5");
            Assert.Equal(240, boat.position.x, 1);
            run.Do("tilt 0 -0.5 0", "wait 0.1");
            Assert.True(boat.position.x > 280);
            Assert.True(Z(boat) < -2);
            run.Do("wait 1");
            Assert.Equal(416, boat.position.x, 1);
            run.Do("tilt 0 0.5 0", "wait 1.2");
            Assert.Equal(64, boat.position.x, 1);
        }
    }

    // ---- catch and stack ----

    [Fact]
    public void Caught_animal_snaps_into_nearest_slot_scores_10_stacks_and_a_missed_one_costs_125()
    {
        using (GameRun run = Play("easy"))
        {
            PlayerAI pl = Pl;
            int from = run.lines.Count;
            // Aiming -60 lands the first animal at local x -60, which snaps to slot -75 on the
            // bottom row at y 25.
            Steer(run, 10, r => -60, () => Carried().Count == 1);
            RainDrop_AI first = Carried().Single();
            At(-75, 25, first);
            Assert.Equal(10, pl.score);
            Assert.Contains("sound _addAnimalSound", run.Since(from));
            // Aiming 65 lands the second animal at local x 65, which snaps to the 75 slot; each
            // catch adds 10 points.
            Steer(run, 10, r => 65, () => Carried().Count == 2);
            At(75, 25, Carried().Single(c => c != first));
            Assert.Equal(20, pl.score);
            run.Do("wait 0.5");
            // Aiming -50 lands exactly between -75 and -25, takes the lower slot -75, and stacks
            // on the first animal at y 75.
            Steer(run, 10, r => -50, () => Carried().Count == 3);
            At(-75, 75, Carried().Single(c => c.transform.localPosition.y > 50));
            Assert.Equal(30, pl.score);
            from = run.lines.Count;
            int clock = pl._bonusTime;
            // NaN makes the boat dodge every animal, so steering goes on until one falls into the
            // water and the dunk sound plays.
            Steer(run, 10, r => float.NaN, () => run.Since(from).Contains("sound animalDunkSound"));
            // The clock's text lines in that stretch, less one, are taken as 100-point ticks. With
            // clock 5800 and three lines the expected value is 5800 - 125 - 200 = 5475.
            int ticks = run.Since(from).Count(l => l.StartsWith("text bonus_time")) - 1;
            Assert.Equal(clock - 125 - 100 * ticks, pl._bonusTime);
        }
    }

    // Level 1: monkeys to slots -75 then -25; a lion to 75, an elephant to 25 and the next lion onto
    // the elephant (diagonal to the first lion); the rest dodged.
    static float Level1(RainDrop_AI r)
    {
        // The carried list is read once per call, so the choice reflects the boat as it is in the
        // current frame.
        List<RainDrop_AI> on = Carried();
        // at(x) finds a carried animal on the bottom row only (local y under 30) within 1 unit of
        // slot x, or null if that slot is free.
        Func<float, RainDrop_AI> at = x => on.FirstOrDefault(c => Math.Abs(c.transform.localPosition.x - x) < 1 && c.transform.localPosition.y < 30);
        switch (r.GetComponent<Props>()._type)
        {
            case 2: return at(-75) == null ? -75 : -25;
            // A second lion is aimed at 25 only when an elephant sits on the bottom row there, so
            // it stacks on the elephant; otherwise it is dodged.
            case 3: return at(75) == null ? 75 : at(25) != null && at(25).name == "elephant" ? 25 : float.NaN;
            case 4: return at(25) == null ? 25 : float.NaN;
            default: return float.NaN;
        }
    }

    // ---- match ----

    [Fact]
    public void Matched_pairs_vanish_in_hearts_score_100_show_a_rising_count_and_turn_their_goal_slot_into_a_star()
    {
        using (GameRun run = Play("easy"))
        {
            PlayerAI pl = Pl;
            int before = 0, from = 0;
            float mid = 0;
            List<RainDrop_AI> pair = null;
            // The callback keeps updating before, from and pair while no monkey match has happened
            // yet, so after the loop they hold the values from the frame just before the pair
            // vanished.
            Steer(run, 30, Level1, () => pl.monkey_count == 1, () =>
            {
                if (pl.monkey_count > 0) return;
                before = pl.score; from = run.lines.Count;
                pair = Carried().Where(c => c.name == "monkey").ToList();
                if (pair.Count != 2) return;
                // mid is the world-space midpoint between the two monkeys, where the heart
                // particles are expected to appear within ±2.
                mid = (pair[0].transform.position.x + pair[1].transform.position.x) / 2;
                At(-75, 25, pair[0]); At(-25, 25, pair[1]);
            });
            Assert.Equal(100, pl.score - before);
            Assert.Equal(2, pair.Count);
            Assert.All(pair, m => Assert.False(m.gameObject.active));
            Assert.DoesNotContain(pl._mesh.GetComponentsInChildren(typeof(RainDrop_AI)), c => c.name == "monkey");
            GameObject heart = All<GameObject>().Single(g => g.name == "heart_particles(Clone)");
            Assert.InRange(heart.transform.position.x, mid - 2, mid + 2);
            PointMeshAI label = GameRun.Find<PointMeshAI>();
            Assert.Equal("100", label._mesh.CommittedText);
            float y = label.transform.position.y;
            run.Do("wait 0.1");
            // The point label must rise more than 20 units in 0.1 s.
            Assert.True(label.transform.position.y > y + 20);
            GoalObjectAI slot = GameObject.Find("monkey_goal").GetComponent<GoalObjectAI>();
            Assert.True(slot._star.gameObject.active);
            Assert.False(slot.animal1.gameObject.active || slot.howMany.gameObject.active);
            List<string> heard = run.Since(from);
            // The goal sound must be logged, and the monkey call must come after it.
            Assert.True(heard.IndexOf("sound _goalMatchSound") >= 0 && heard.IndexOf("sound monkeySound") > heard.IndexOf("sound _goalMatchSound"));
            Steer(run, 10, Level1, () => pl.lion_count == 1);
            // After the lion pair matches, the same point label shows "200".
            Assert.Equal("200", label._mesh.CommittedText);
            Assert.True(GameObject.Find("lion_goal").GetComponent<GoalObjectAI>()._star.gameObject.active);
        }
    }

    // ---- level won ----

    [Fact]
    public void Won_level_shows_score_sun_island_tallies_carried_animals_and_clock_then_bronze_then_next_goals()
    {
        using (GameRun run = Play("easy"))
        {
            PlayerAI pl = Pl;
            int from = run.lines.Count;
            Steer(run, 30, Level1, () => PlayerAI._levelWon);
            int clock = pl._bonusTime, score = pl.score;
            // 250 equals the two matched pairs at 100 each plus the five catches in Level1's plan
            // at 10 each.
            Assert.Equal(250, score);
            // The score text is zero-padded to seven digits.
            Assert.True(pl.scoreMesh.gameObject.active && pl.scoreMesh.CommittedText == "0000250");
            SunAI sun = pl._sun.GetComponent<SunAI>();
            Assert.True(pl._sun.active && sun._sprite.gameObject.active && !sun._init);
            Assert.Contains("sound stop _rainLoop", run.Since(from));
            // Only the elephant is still carried once both pairs have matched.
            RainDrop_AI elephant = Carried().Single();
            run.Do("wait 0.6");
            Assert.InRange(pl._island.transform.position.x, 220, 260);
            Assert.False(RainDropper._canDrop);
            Assert.DoesNotContain(All<RainDrop_AI>(), r => r._isRunning);
            run.Do("wait 3");
            Assert.False(elephant.gameObject.active);
            StuntDouble_AI jumper = All<StuntDouble_AI>().Single(d => d.transform.parent == pl._island.transform);
            Assert.Equal("elephant", jumper.name);
            At(-55, -180, jumper);
            // The one carried animal jumps onto the island, and the score goes up by 25.
            Assert.Equal(score + 25, pl.score);
            // The loop runs while the timer bonus is draining, or before it has started (clock
            // still unchanged), for at most 300 frames. Each frame the clock drops by 0 or by
            // min(clock, 100), and any drop adds exactly 100 points.
            for (int f = 0; f < 300 && (pl._doingTimerBonus || pl._bonusTime == clock); f++)
            {
                int b = pl._bonusTime, sc = pl.score;
                run.Do("wait 0.0167");
                int d = b - pl._bonusTime;
                Assert.Equal(d == 0 ? 0 : 100, pl.score - sc);
                Assert.True(d == 0 || d == Math.Min(b, 100), "step " + d);
            }
            Assert.Equal(0, pl._bonusTime);
            // Each partial hundred counts as a full 100-point step. Clock 4350 gives (4350 + 99) /
            // 100 = 44 steps, or 4400 points.
            Assert.Equal(score + 25 + (clock + 99) / 100 * 100, pl.score);
            run.Do("wait 2.5");
            RewardCoinAI coin = GameRun.Find<RewardCoinAI>();
            Assert.Equal("coin_BRONZE", coin.coinSprite.CurrentSpriteName);
            Assert.Equal(1, pl._totalBronze);
            // The coin's animal count shows "2", while the rounded bonus drains the clock to
            // exactly 0.
            Assert.Equal("2", coin.animalCount.CommittedText);
            from = run.lines.Count;
            run.Do("tap 240 427", "wait 3");
            Assert.Equal(new[] { "elephant_goal", "giraffe_goal" }, pl.goalList.GetComponentsInChildren(typeof(GoalObjectAI)).Select(g => g.name));
            Assert.Contains(All<BubbleObjectAI>(), b => b.levelTextMesh.CommittedText == "2");
            // Building the next level's goal wall plays sound1 twice, as the first level's did.
            Assert.Equal(2, run.Since(from).Count(l => l == "sound sound1"));
        }
    }

    // ---- clock ----

    [Fact]
    public void Clock_drops_100_a_second_from_3s_turns_red_under_2000_beeps_under_1000_and_ends_the_game_at_0()
    {
        using (GameRun run = Play("easy"))
        {
            PlayerAI pl = Pl;
            float start = pl._levelStartTime, lastTick = -1, redAbove = 0, redBelow = 1;
            int clock = pl._bonusTime, beeps = 0, from = run.lines.Count;
            // Easy play starts the clock at 6000.
            Assert.Equal(6000, clock);
            Steer(run, 60, r => float.NaN, () => PlayerAI._isSunken, () =>
            {
                int drop = clock - pl._bonusTime;
                // A frame's drop may be a tick (100), a missed animal (125) or both at once (225);
                // any other drop fails the check.
                Assert.True(drop == 0 || drop == 100 || drop == 125 || drop == 225, "drop " + drop);
                if (drop == 100 || drop == 225)
                {
                    // The first tick must come 3 s after the level started and each later tick 1 s
                    // after the previous one, each within 0.02 s.
                    Assert.InRange(Time.time - (lastTick < 0 ? start + 3 : lastTick + 1), 0, 0.02f);
                    lastTick = Time.time;
                }
                float g = pl._bonusTimeFrame.color.g;
                // redAbove tracks the most red seen while the clock is at or above 2000 and must
                // stay near 0. redBelow tracks the lowest green seen below 2000 and must fall
                // under 0.1.
                if (pl._bonusTime >= 2000) redAbove = Math.Max(redAbove, 1 - g); else if (pl._bonusTime > 0) redBelow = Math.Min(redBelow, g);
                int b = run.Since(from).Count(l => l == "sound TimerWarning");
                // A warning beep is allowed only while the clock reads 100..999; from is moved on
                // each frame so no beep is counted twice.
                if (b > 0) Assert.InRange(pl._bonusTime, 100, 999);
                beeps += b; from = run.lines.Count; clock = pl._bonusTime;
            });
            Assert.True(PlayerAI._isSunken && pl._bonusTime <= 0);
            Assert.True(redAbove < 0.01f && redBelow < 0.1f, "frame " + redAbove + " / " + redBelow);
            // The 100..999 window spans about nine ticks of a second, so between 5 and 10 beeps
            // are expected.
            Assert.InRange(beeps, 5, 10);
            Assert.True(pl._gameOverSprite.active);
            Assert.Contains("sound gameOverMusic", run.lines);
        }
    }

    [Fact]
    public void Animal_landing_on_a_lone_carried_animal_stacks_50_above_it()
    {
        using (GameRun run = Play("easy"))
        {
            // The second -25 aim lands on the lone first animal, so it stacks at y 75; the loop
            // also stops if the game ends first.
            Steer(run, 10, r => -25, () => Carried().Count == 1);
            Steer(run, 10, r => -25, () => Carried().Count == 2 || PlayerAI._isSunken);
            At(-25, 75, Carried().Single(c => c.transform.localPosition.y > 50));
        }
    }

    // ---- rules: difficulty ----

    [Theory]
    [InlineData("easy", false, 225, 1.08f, 8, 2, 300)]
    [InlineData("novice", false, 305, 1.08f, 16, 5, 400)]
    [InlineData("hard", false, 405, 0.93f, 32, 8, 500)]
    [InlineData("easy", true, 315, 0.6f, 8, 2, 300)]
    public void Difficulty_sets_fall_speed_drop_delay_deck_coin_levels_and_bird_speed(string level, bool android, float speed, float rate, int deck, int bronze, float birds)
    {
        using (GameRun run = Intro(level, android))
        {
            WaitReady(run);
            PlayerAI pl = Pl;
            Assert.Equal(speed, RainDropper.speed, 2);
            Assert.Equal(rate, RainDropper._dropRate, 3);
            // The deck holds deck/8 copies of each type from 2 to 9. The 8-card easy deck must
            // also stay in order, while the larger decks are checked only by count.
            int[] items = GameRun.Find<RainDropper>()._gameItems.Cast<object>().Select(Convert.ToInt32).ToArray();
            Assert.Equal(deck, items.Length);
            for (int t = 2; t <= 9; t++) Assert.Equal(deck / 8, items.Count(i => i == t));
            if (deck == 8) Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9 }, items);
            // The four reward levels are consecutive, starting at the bronze value for that
            // difficulty.
            Assert.Equal(new[] { bronze, bronze + 1, bronze + 2, bronze + 3 }, new[] { pl.bronze_requirement, pl.silver_requirement, pl.gold_requirement, pl.platinum_requirement });
            run.Do("tap 240 427", "wait 0.1");
            // Every bird carrier picks up the speed for that difficulty once play starts.
            Assert.All(All<CarrierAI>(), c => Assert.Equal(birds, c._speed));
        }
    }

    [Fact]
    public void Without_a_saved_difficulty_the_base_speed_and_the_ordered_deck_are_kept()
    {
        using (GameRun run = Intro("hard"))
        {
            RainDropper d = GameRun.Find<RainDropper>();
            // The saved difficulty is removed after the intro, so set_diff runs without one.
            PlayerPrefs.DeleteKey("game difficulty");
            d.set_diff(100, 0.5f);
            // Speed 100 is expected to become 115, and the 0.5 drop rate is kept unchanged.
            Assert.Equal(115, RainDropper.speed, 2);
            Assert.Equal(0.5f, RainDropper._dropRate, 3);
            d.init_game();
            Assert.Equal(new object[] { 2, 3, 4, 5, 6, 7, 8, 9 }, d._gameItems.Cast<object>());
        }
    }

    // ---- rules: reward tiers ----

    [Theory]
    [InlineData(1, null)]
    [InlineData(2, "coin_BRONZE")]
    [InlineData(3, "coin_SILVER")]
    [InlineData(4, "coin_GOLD")]
    [InlineData(5, "coin_PLATINUM")]
    [InlineData(9, "coin_PLATINUM")]
    public void Level_matches_against_bronze_2_silver_3_gold_4_platinum_5_reveal_one_coin_then_the_next_goals(int matches, string coin)
    {
        using (GameRun run = Intro("easy"))
        {
            WaitReady(run);
            PlayerAI pl = Pl;
            // The match count is set directly, and the reward coroutine is started without playing
            // the level.
            pl._currentLevelAnimalMatches = matches;
            pl.StartCoroutine(pl.check_reward());
            run.Do("wait 1.3");
            Assert.Equal(coin != null, pl._RewardCoin.active);
            int[] totals = { pl._totalBronze, pl._totalSilver, pl._totalGold, pl._totalPlatinum };
            string[] tiers = { "coin_BRONZE", "coin_SILVER", "coin_GOLD", "coin_PLATINUM" };
            // Exactly one tally is raised, the one for the tier shown; with one match nothing is
            // raised.
            for (int i = 0; i < 4; i++) Assert.Equal(tiers[i] == coin ? 1 : 0, totals[i]);
            if (coin != null)
            {
                Assert.Equal(coin, pl._RewardCoin.GetComponent<RewardCoinAI>().coinSprite.CurrentSpriteName);
                Assert.Equal(0, pl.current_goalIndex);
                // While a coin is showing, the goal index stays 0 for at least 6.8 s after the
                // reward starts. Without a coin, the index moves to the next goals within 1.9 s.
                run.Do("wait 5.5");
                Assert.Equal(0, pl.current_goalIndex);
                run.Do("wait 1.5");
            }
            run.Do("wait 0.6");
            Assert.Equal(1, pl.current_goalIndex);
            Assert.Equal(new[] { "elephant_goal", "giraffe_goal" }, pl.goalList.GetComponentsInChildren(typeof(GoalObjectAI)).Select(g => g.name));
        }
    }

    // ---- rules: the clock ----

    [Theory]
    [InlineData(2000, "2000", 1.1f, false, false)]
    [InlineData(1999, "1999", 1.100025f, true, false)]
    [InlineData(1000, "1000", 1.125f, true, false)]
    [InlineData(999, "0999", 1.125025f, true, true)]
    [InlineData(100, "0100", 1.1475f, true, true)]
    [InlineData(99, "0099", 1.147525f, true, false)]
    [InlineData(0, "0000", 1f, true, false)]
    public void Clock_update_shows_the_time_raises_the_pitch_reddens_under_2000_beeps_from_999_to_100_and_ends_at_0(int time, string shown, float pitch, bool red, bool beep)
    {
        using (GameRun run = Play())
        {
            run.Do("wait 2");
            PlayerAI pl = Pl;
            // The frame is reset to white first, so any red afterwards comes from this one update.
            pl._bonusTimeFrame.color = Color.white;
            int from = run.lines.Count;
            pl._bonusTime = time;
            pl.updateBonusTime(time);
            Assert.Equal(shown, pl._bonusTimeMesh.CommittedText);
            // Between 1 and 2000 the pitch matches 1.1 + (2000 - time) × 0.000025: 1000 gives
            // 1.125 and 100 gives 1.1475. At 0 it returns to 1.
            Assert.Equal(pitch, pl.sfxAudio.pitch, 4);
            Assert.Equal(red, pl._bonusTimeFrame.color == new Color(1, 0, 0, 1));
            Assert.Equal(beep, run.Since(from).Contains("sound TimerWarning"));
            Assert.Equal(time == 0, PlayerAI._isSunken);
            Assert.Equal(time == 0, pl._gameOverSprite.active);
        }
    }

    [Fact]
    public void Clock_at_0_ends_neither_the_intro_nor_a_won_level()
    {
        using (GameRun run = Intro())
        {
            WaitReady(run);
            PlayerAI pl = Pl;
            // The level is not won and the starting tap has not been made, so a clock of 0 during
            // the intro must not end the game.
            PlayerAI._levelWon = false;
            pl._bonusTime = 0;
            pl.updateBonusTime(0);
            Assert.False(PlayerAI._isSunken);
            run.Do("tap 240 427", "wait 2.5");
            // Once the level is won, an update at 500 must leave the frame white, the pitch at 1
            // and no beep anywhere in the log; 0 must not end the game either.
            PlayerAI._levelWon = true;
            pl._bonusTimeFrame.color = Color.white;
            pl.sfxAudio.pitch = 1;
            pl._bonusTime = 500;
            pl.updateBonusTime(500);
            Assert.True(pl._bonusTimeFrame.color == Color.white && pl.sfxAudio.pitch == 1 && !run.lines.Contains("sound TimerWarning"));
            pl._bonusTime = 0;
            pl.updateBonusTime(0);
            Assert.False(PlayerAI._isSunken);
        }
    }

    // ---- rules: catching, stacking, matching, goals ----

    // A pooled animal of that kind, started (one frame at its home, off screen) but not falling.
    static RainDrop_AI Pooled(GameRun run, int type)
    {
        // The first inactive object in the animal pool is taken; the helper fails if every pooled
        // animal is already active.
        GameObject o = GamePoolObject._animalPool.Cast<GameObject>().First(g => !g.active);
        o.active = true;
        o.GetComponent<Props>().set_texture(type);
        // One frame lets the reactivated object run its start code before the caller places or
        // anchors it.
        run.Do("wait 0.0167");
        return o.GetComponent<RainDrop_AI>();
    }

    static RainDrop_AI Drop(GameRun run, int type, Vector3 at)
    {
        RainDrop_AI r = Pooled(run, type);
        r.transform.position = at;
        // It falls at -225 per unit of time. Placed just above the boat, it lands within the
        // single frame that follows.
        r.set_speed(-225);
        r.init();
        run.Do("wait 0.0167");
        return r;
    }

    [Theory]
    [InlineData(-100, -75)]
    [InlineData(-50, -75)]
    [InlineData(0, -25)]
    [InlineData(10, 25)]
    [InlineData(50, 25)]
    [InlineData(100, 75)]
    public void Animal_landing_on_the_boat_snaps_to_the_nearest_slot_lower_on_a_tie_at_local_y_25(float dx, float slot)
    {
        using (GameRun run = Play())
        {
            PlayerAI pl = Pl;
            int score = pl.score;
            Vector3 boat = pl._mesh.transform.position;
            // The animal starts 30 above the boat with offset dx. A dx of 0 lies midway between
            // -25 and 25 and takes -25, and -50 lies midway between -75 and -25 and takes -75.
            RainDrop_AI r = Drop(run, 2, boat + new Vector3(dx, 30, 0));
            Assert.True(r._isAnchored);
            Assert.Same(pl._mesh.transform, r.transform.parent);
            At(slot, 25, r);
            Assert.Equal(score + 10, pl.score);
        }
    }

    [Theory]
    [InlineData(0, true, true)]
    [InlineData(29, true, true)]
    [InlineData(-29, true, true)]
    [InlineData(31, true, false)]
    [InlineData(0, false, false)]
    public void Animal_landing_within_30_sideways_on_one_that_takes_a_stacker_stacks_50_above_it(float dx, bool canStack, bool stacks)
    {
        using (GameRun run = Play())
        {
            Vector3 boat = Pl._mesh.transform.position;
            // The lower animal is placed at -25 beside the boat and snaps to that slot. The upper
            // one starts 39 above it, shifted by dx.
            RainDrop_AI under = Drop(run, 2, boat + new Vector3(-25, 30, 0));
            under._canHaveStacker = canStack;
            RainDrop_AI top = Drop(run, 3, under.transform.position + new Vector3(dx, 39, 0));
            Assert.Equal(stacks, top.transform.parent == Pl._mesh.transform);
            if (stacks) At(-25, 75, top);
            // After a stack the lower animal no longer takes another stacker; without a stack its
            // flag stays as set.
            Assert.Equal(canStack && !stacks, under._canHaveStacker);
        }
    }

    [Theory]
    [InlineData(50, 0, 2, false, true)]
    [InlineData(50, -50, 2, false, true)]
    [InlineData(0, -50, 2, false, true)]
    [InlineData(-50, -50, 2, false, true)]
    [InlineData(-50, 0, 2, false, true)]
    [InlineData(0, 50, 2, false, false)]
    [InlineData(50, 50, 2, false, false)]
    [InlineData(100, 0, 2, false, false)]
    [InlineData(50, 0, 3, false, false)]
    [InlineData(50, 0, 2, true, false)]
    public void Carried_pair_of_one_kind_matches_only_right_left_below_or_diagonal_below_and_unlocked(float dx, float dy, int kind, bool locked, bool match)
    {
        using (GameRun run = Play())
        {
            PlayerAI pl = Pl;
            RainDrop_AI a = Pooled(run, 2), b = Pooled(run, kind);
            foreach (RainDrop_AI r in new[] { a, b }) { r.anchor_me(); r.canMatch = true; }
            a.transform.localPosition = new Vector3(0, 75, 0);
            // b is placed relative to a at (0, 75). Only the right, left, below and the two
            // below-diagonal spots 50 away match. Above, 100 away, another kind or a locked animal
            // do not.
            b.transform.localPosition = new Vector3(dx, 75 + dy, 0);
            b._alreadyMatched = locked;
            int score = pl.score, from = run.lines.Count;
            // check_matches returns 2 for a matched pair and 0 otherwise. A match also counts one
            // monkey pair, adds 100, deactivates both animals, stars the goal and logs the point
            // label.
            Assert.Equal(match ? 2 : 0, pl.check_matches(a.gameObject));
            Assert.Equal(match ? 1 : 0, pl.monkey_count);
            Assert.Equal(match ? score + 100 : score, pl.score);
            Assert.Equal(!match, a.gameObject.active && b.gameObject.active);
            Assert.Equal(match, GameObject.Find("monkey_goal").GetComponent<GoalObjectAI>()._star.gameObject.active);
            Assert.Equal(match, run.Since(from).Contains("text point_mesh: 100"));
        }
    }

    [Fact]
    public void One_sweep_matches_every_pair_on_board_and_a_goal_passed_by_two_pairs_is_still_met()
    {
        using (GameRun run = Play())
        {
            PlayerAI pl = Pl;
            // Carried in order a, b, c, d: a pairs with c on its right; b pairs only from itself, with d below right.
            RainDrop_AI[] m = { Pooled(run, 2), Pooled(run, 2), Pooled(run, 2), Pooled(run, 2) };
            // Monkeys a and c are 50 apart on the bottom row. Monkey d is 50 right of and 50 below
            // b.
            Vector3[] at = { new Vector3(-75, 25, 0), new Vector3(25, 75, 0), new Vector3(-25, 25, 0), new Vector3(75, 25, 0) };
            for (int i = 0; i < 4; i++) { m[i].anchor_me(); m[i].canMatch = true; m[i].transform.localPosition = at[i]; }
            int from = run.lines.Count;
            pl.check_all_matches();
            Assert.All(m, r => Assert.False(r.gameObject.active));
            Assert.Equal(2, pl.monkey_count);
            // Two pairs are counted, but the monkey goal records completed only once.
            Assert.Equal(1, pl.goals.Cast<GoalItem>().Single(g => g._type == "monkey").completed);
            Assert.Contains("sound _goalMatchSound", run.Since(from));
        }
    }

    [Fact]
    public void Drop_tick_takes_a_free_pooled_animal_in_the_last_slot_and_wraps_round_to_one_before_the_index()
    {
        using (GameRun run = Play())
        {
            RainDropper dropper = GameRun.Find<RainDropper>();
            RainDrop_AI[] pool = GamePoolObject._animalPool.Cast<GameObject>().Select(g => g.GetComponent<RainDrop_AI>()).ToArray();
            RainDrop_AI last = pool[pool.Length - 1], early = pool[3];
            // Every pool entry is marked busy except the last one, and the index starts just
            // before it.
            foreach (RainDrop_AI r in pool) r._isActive = r != last;
            dropper._aPoolIndex = pool.Length - 2;
            Assert.Same(last.gameObject, dropper.get_next_animal());
            last._isActive = true;
            early._isActive = false;
            // With the last entry now busy, the search wraps to the start and finds entry 3.
            Assert.Same(early.gameObject, dropper.get_next_animal());
        }
    }

    [Theory]
    [InlineData(2, "monkey", "monkeySound")]
    [InlineData(3, "lion", "lionSound")]
    [InlineData(4, "elephant", "elephantSound")]
    [InlineData(5, "giraffe", "giraffeSound")]
    [InlineData(6, "koala", "koalaSound")]
    [InlineData(7, "rhino", "hippoSound")]
    [InlineData(8, "sheep", "sheepSound")]
    [InlineData(9, "bear", "bearSound")]
    public void Goal_slot_counts_down_its_kind_and_at_zero_shows_a_star_with_the_goal_sound_and_that_animals_call_once(int type, string animal, string call)
    {
        using (GameRun run = Play())
        {
            PlayerAI pl = Pl;
            GoalObjectAI slot = GameObject.Find("monkey_goal").GetComponent<GoalObjectAI>();
            slot.set_animal(animal, 2);
            // The goals are replaced by one item needing two of the chosen kind, shown in the
            // reused monkey slot.
            pl.goals = new UnityScript.Lang.Array(new GoalItem { _type = animal, needed = 2, go = slot.gameObject });
            int from = run.lines.Count;
            // Type 1 is not counted for the goal: after one type 1 and one matching animal, the
            // slot reads 1 left and no sound is logged.
            pl.increment_count(1);
            pl.increment_count(type);
            pl.check_goal();
            Assert.Equal("1", slot.howMany.CommittedText);
            Assert.False(pl.determine_all_goals_met());
            Assert.Empty(run.Since(from).Where(l => l.StartsWith("sound")));
            pl.increment_count(type);
            pl.check_goal();
            // check_goal runs twice after the second animal; the log must still hold just one goal
            // sound and one call, and completed must stay at 1.
            pl.check_goal();
            Assert.True(slot._star.gameObject.active && !slot.howMany.gameObject.active);
            Assert.Equal(1, ((GoalItem)pl.goals[0]).completed);
            Assert.True(pl.determine_all_goals_met());
            Assert.Equal(new[] { "sound _goalMatchSound", "sound " + call }, run.Since(from).Where(l => l.StartsWith("sound") && !l.StartsWith("sound stop")));
        }
    }

    [Fact]
    public void Level_is_won_the_frame_after_every_goal_slot_is_done_and_not_before()
    {
        using (GameRun run = Play())
        {
            PlayerAI pl = Pl;
            // In level 1 a type 2 count meets the monkey goal and a type 3 count meets the lion
            // goal, each needing one.
            pl.increment_count(2);
            pl.check_goal();
            Assert.False(pl.determine_all_goals_met());
            run.Do("wait 0.1");
            Assert.False(PlayerAI._levelWon);
            pl.increment_count(3);
            pl.check_goal();
            Assert.True(pl.determine_all_goals_met());
            // The won flag is set one frame after both goals are met, along with the island and
            // the sun.
            run.Do("wait 0.0167");
            Assert.True(PlayerAI._levelWon);
            Assert.True(pl._island.active && pl._sun.active);
        }
    }
}
