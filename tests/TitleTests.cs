/*
 * Checks the title screen through the GameRun harness: its music, the seeded and saved high-score
 * table, bird, cloud and table timing, the options panel and saved difficulty, the saved audio
 * volume, the quit and play buttons, and the cloud, sun and loading-bird helpers. Taps are screen
 * points, waits advance time, and run.lines logs scene loads, sounds and quit; tests slice it with
 * Since from a count taken just before an action. A later launch is simulated by opening a second
 * GameRun with the first run's prefs, so values written in one run are read at the next start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Tap commands for the title buttons and the options panel's Done button, given as screen
    /// points.
    /// </summary>
    const string Play = "tap 240 387", Options = "tap 240 287", Quit = "tap 240 187", Done = "tap 240 120";

    static GameObject Go(string name) { return GameObject.Find(name); }
    static Vector3 Local(string name) { return Go(name).transform.localPosition; }
    static AudioSource Music() { return (AudioSource)Camera.main.GetComponent(typeof(AudioSource)); }
    /// <summary>
    /// Finds every loaded object of type T, active or not as FindObjectsOfType reports them.
    /// </summary>
    static T[] All<T>() where T : Object { return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    static string Text(string name) { return ((tk2dTextMesh)Go(name).GetComponent(typeof(tk2dTextMesh))).CommittedText; }
    static string SpriteName(string name) { return ((tk2dBaseSprite)Go(name).GetComponent(typeof(tk2dBaseSprite))).CurrentSpriteName; }
    static int Flying(TitleBirdAI[] birds) { return birds.Count(b => b._isFlying); }
    static OptionsMenuTitleAI Panel() { return GameRun.Find<OptionsMenuTitleAI>(); }
    static MainMenuAI Menu() { return GameRun.Find<MainMenuAI>(); }

    /// <summary>
    /// Checks one table row through the objects named initialsN, scoreN and badgeN.
    /// </summary>
    static void AssertRow(int row, string initials, string score, string badge)
    {
        Assert.Equal(initials, Text("initials" + row));
        Assert.Equal(score, Text("score" + row));
        Assert.Equal(badge, SpriteName("badge" + row));
    }

    [Fact]
    public void Title_opens_with_music_seeded_table_sliding_title_and_eight_drifting_clouds()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.1");
            Assert.Equal("titleMusic", Music().clip.name);
            Assert.True(Music().isPlaying);
            string[] initials = { "ABC", "DEF", "GHI", "JKL", "MNO" };
            string[] scores = { "0500000", "0250000", "0100000", "0040000", "0010000" };
            // A first launch seeds rows ABC to MNO with scores 500000 down to 10000, all with the
            // easy0 badge, and writes them to PlayerPrefs.
            for (int i = 0; i < 5; i++) AssertRow(i + 1, initials[i], scores[i], "_badge_easy0");
            Assert.Equal(500000, PlayerPrefs.GetInt("high score_1"));
            FinalScoreCloudAI[] clouds = All<FinalScoreCloudAI>();
            Assert.Equal(8, clouds.Length);
            float[] x0 = clouds.Select(c => c.transform.position.x).ToArray();
            run.Do("wait 0.5");
            // Every cloud moves more than 50 units right in half a second.
            for (int i = 0; i < 8; i++) Assert.True(clouds[i].transform.position.x > x0[i] + 50);
            run.Do("wait 4.6");
            // About 5.2 s after launch the title has slid to local x -125.
            Assert.Equal(-125f, Local("title").x, 1);
        }
    }

    [Fact]
    public void Title_birds_fly_in_one_by_one_with_letters_then_table_slides_in_and_birds_fly_again()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 1.25");
            TitleBirdAI[] birds = All<TitleBirdAI>();
            string[] letters = birds.Select(b => b._letter.CurrentSpriteName).ToArray();
            Assert.Equal(8, letters.Length);
            Assert.All(letters, l => Assert.Matches("^_[A-Z]$", l));
            // Eight birds carry capital-letter sprites and one letter repeats, so there are seven
            // distinct names.
            Assert.Equal(7, letters.Distinct().Count());
            // The birds set off one at a time: 1 at 1.25 s, 4 at 2.75 s, 5 at 4.05 s and all 8 at
            // 5.45 s.
            Assert.Equal(1, Flying(birds));
            run.Do("wait 1.5");
            Assert.Equal(4, Flying(birds));
            run.Do("wait 1.3");
            Assert.Equal(5, Flying(birds));
            run.Do("wait 1.4");
            Assert.Equal(8, Flying(birds));
            run.Do("wait 3.05");
            // The table waits off screen at x 1200 and slides in to x 16 within 0.8 s, by which
            // time the first bird is back at rest.
            Assert.Equal(1200f, Local("highFive").x, 1);
            run.Do("wait 0.8");
            Assert.Equal(16f, Local("highFive").x, 1);
            Assert.False(birds[0]._isFlying);
            Assert.Equal(new Vector3(350, 250, 1), birds[0].transform.localPosition);
            // Eight seconds later the first bird flies again before the last one and the table has
            // left to x -1200; it is then reset to x 1200 and the last bird follows 3.3 s later.
            run.Do("wait 8");
            Assert.True(birds[0]._isFlying);
            Assert.False(birds[7]._isFlying);
            Assert.Equal(-1200f, Local("highFive").x, 1);
            run.Do("wait 0.7");
            Assert.Equal(1200f, Local("highFive").x, 1);
            run.Do("wait 3.3");
            Assert.True(birds[7]._isFlying);
        }
    }

    [Fact]
    public void Later_launch_shows_saved_rows_and_reseeds_only_missing_keys()
    {
        using (GameRun first = new GameRun())
        {
            first.Do("wait 0.1");
            PlayerPrefs.SetString("initials score_1", "ZZZ");
            PlayerPrefs.SetInt("high score_1", 12345678);
            PlayerPrefs.SetString("badge_1", "_badge_hard2");
            PlayerPrefs.SetInt("high score_3", 77);
            PlayerPrefs.DeleteKey("high score_5");
            // The second launch reseeds only keys that are missing, so values changed in the first
            // run are kept.
            using (GameRun run = new GameRun(2, first.prefs))
            {
                run.Do("wait 0.1");
                AssertRow(1, "ZZZ", "12345678", "_badge_hard2");
                // Row 3 keeps its seeded initials and badge but shows the saved score 77 as
                // 0000077.
                AssertRow(3, "GHI", "0000077", "_badge_easy0");
                // Row 5 lost only its score key, which the launch seeds again as 10000.
                AssertRow(5, "MNO", "0010000", "_badge_easy0");
                Assert.Equal(12345678, PlayerPrefs.GetInt("high score_1"));
            }
        }
    }

    [Theory]
    [InlineData("low", 0.1f)]
    [InlineData("medium", 0.5f)]
    [InlineData("high", 1f)]
    [InlineData("off", 0f)]
    [InlineData("loud", 0.3f)]
    public void Saved_audio_volume_sets_the_camera_volume_and_unknown_value_leaves_it(string saved, float volume)
    {
        using (GameRun first = new GameRun())
        {
            PlayerPrefs.SetString("audio volume", saved);
            using (GameRun run = new GameRun(1, first.prefs))
            {
                // The volume is preset to 0.3 before the first wait, so the loud case shows
                // whether the saved value changed it.
                Music().volume = 0.3f;
                run.Do("wait 0.1");
                Assert.Equal(volume, Music().volume, 3);
                Assert.True(Music().isPlaying);
            }
        }
    }

    [Fact]
    public void Options_choice_is_saved_and_shown_on_next_launch()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 1.5", Options, "wait 0.1");
            OptionsMenuTitleAI panel = Panel();
            // Opening options slides the panel to x 0 and the menu to x 800, and removes all title
            // birds.
            Assert.Equal(0f, panel.transform.position.x);
            Assert.True(panel._bg.active);
            Assert.Equal(800f, Menu().transform.position.x);
            Assert.False(Menu()._birdMenuGroup.active);
            Assert.Empty(All<TitleBirdAI>());
            int from = run.lines.Count;
            // The point 240 620 is the easy choice: it turns on its sprite, bounces it above scale
            // 1.05, and plays the giraffe sound and a hammer click.
            run.Do("tap 240 620");
            Assert.True(panel._easyOn.active);
            Assert.False(panel._noviceOn.active);
            Assert.True(panel._easyOn.transform.localScale.x > 1.05f);
            Assert.Contains("sound _giraffeSound", run.Since(from));
            Assert.Contains(run.Since(from), l => l.StartsWith("sound hammerClick"));
            Assert.Equal("easy", PlayerPrefs.GetString("game difficulty"));
            run.Do("wait 1", Done, "wait 0.5");
            // Done slides the panel back to x -4000, brings the menu to x 240 and recreates all
            // eight birds.
            Assert.Equal(-4000f, panel.transform.position.x);
            Assert.False(panel._bg.active);
            Assert.Equal(240f, Menu().transform.position.x, 0);
            Assert.True(Menu()._birdMenuGroup.active);
            Assert.Equal(8, All<TitleBirdAI>().Length);
            // The next launch reads the saved difficulty and shows easy as selected.
            using (GameRun next = new GameRun(1, run.prefs))
            {
                next.Do("wait 0.1");
                Assert.True(Panel()._easyOn.active);
                Assert.False(Panel()._noviceOn.active);
                Assert.False(Panel()._easyOff.active);
            }
        }
    }

    [Theory]
    [InlineData("tap 240 620", "tap 240 380", "easy", "_giraffeSound")]
    [InlineData("tap 240 500", "tap 240 380", "novice", "_monkeySound")]
    [InlineData("tap 240 380", "tap 240 620", "hard", "_lionSound")]
    public void Each_difficulty_tap_shows_only_its_on_sprite_bounces_and_plays_its_animal(string tap, string otherTap, string choice, string sound)
    {
        using (GameRun run = new GameRun())
        {
            // A different choice is tapped first, so the tap under test always changes the
            // selection.
            run.Do("wait 0.5", Options, otherTap, "wait 1");
            int from = run.lines.Count;
            run.Do(tap);
            OptionsMenuTitleAI p = Panel();
            // Exactly the chosen difficulty shows its on sprite, and the other two show their off
            // sprites.
            GameObject[] on = { p._easyOn, p._noviceOn, p._hardOn }, off = { p._easyOff, p._noviceOff, p._hardOff };
            int k = System.Array.IndexOf(new[] { "easy", "novice", "hard" }, choice);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i == k, on[i].active);
                Assert.Equal(i != k, off[i].active);
            }
            Assert.True(on[k].transform.localScale.x > 1.05f);
            Assert.Contains("sound " + sound, run.Since(from));
            Assert.Contains(run.Since(from), l => l.StartsWith("sound hammerClick"));
            Assert.Equal(choice, PlayerPrefs.GetString("game difficulty"));
            run.Do("wait 1");
            // Within one second the bounce settles back to scale 1.
            Assert.Equal(1f, on[k].transform.localScale.x, 2);
        }
    }

    [Fact]
    public void Saved_difficulty_matching_no_choice_changes_no_sprite_and_is_kept()
    {
        using (GameRun run = new GameRun())
        {
            // An unknown saved difficulty matches none of the three choices, so none of the six
            // sprites is switched off and the value is not overwritten.
            PlayerPrefs.SetString("game difficulty", "extreme");
            run.Do("wait 0.1");
            OptionsMenuTitleAI p = Panel();
            foreach (GameObject g in new[] { p._easyOn, p._easyOff, p._noviceOn, p._noviceOff, p._hardOn, p._hardOff })
                Assert.True(g.active);
            Assert.Equal("extreme", PlayerPrefs.GetString("game difficulty"));
        }
    }

    [Fact]
    public void New_launch_defaults_difficulty_to_novice()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.1");
            // With no saved difficulty, a new launch writes novice and shows it as selected.
            Assert.Equal("novice", PlayerPrefs.GetString("game difficulty"));
            Assert.True(Panel()._noviceOn.active);
            Assert.False(Panel()._easyOn.active || Panel()._hardOn.active);
        }
    }

    [Fact]
    public void Tap_on_no_button_does_nothing_on_title_or_options()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.5");
            int from = run.lines.Count;
            run.Do("tap 60 500", "tap 420 60", "wait 0.7");
            // Any logged line that is not a chirp sound counts as a reaction to the tap.
            Assert.DoesNotContain(run.Since(from), l => !l.StartsWith("sound chirp"));
            Assert.Equal(-4000f, Panel().transform.position.x);
            Assert.True(Menu()._isActive);
            run.Do(Options, "wait 0.1");
            from = run.lines.Count;
            run.Do("tap 420 250", "tap 60 700", "wait 0.7");
            Assert.DoesNotContain(run.Since(from), l => !l.StartsWith("sound chirp"));
            Assert.Equal(0f, Panel().transform.position.x);
            // Taps off the buttons on the options panel neither move the panel nor change the
            // saved difficulty.
            Assert.Equal("novice", PlayerPrefs.GetString("game difficulty"));
        }
    }

    [Fact]
    public void Quit_plays_hammer_and_explosion_and_ends_program_half_a_second_later()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.5");
            int from = run.lines.Count;
            run.Do(Quit);
            Assert.Contains("sound bombSound", run.Since(from));
            Assert.Contains(run.Since(from), l => l.StartsWith("sound hammerClick"));
            // The program is still running 0.4 s after Quit and has quit by 0.5 s, with quit as
            // the last logged line.
            run.Do("wait 0.4");
            Assert.False(Engine.quit);
            run.Do("wait 0.1");
            Assert.True(Engine.quit);
            Assert.Equal("quit", run.lines.Last());
        }
    }

    [Fact]
    public void Play_hides_ad_stops_music_closes_curtains_shows_loading_bird_and_loads_game_after_2s()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.5");
            int from = run.lines.Count;
            run.Do(Play);
            // Play hides the ad, stops the title music and plays one of three animal sounds.
            Assert.True(GameRun.Find<AdMobPlugin>().IsHidden);
            Assert.False(Music().isPlaying);
            Assert.Contains("sound stop titleMusic", run.Since(from));
            Assert.Contains(run.Since(from), l => l == "sound lionSound" || l == "sound elephantSound" || l == "sound giraffeSound");
            run.Do("wait 1.3");
            // After 1.3 s the three cloud curtains are closed at these local x positions.
            Assert.Equal(20f, Local("cloudCurtainTop").x, 1);
            Assert.Equal(-60f, Local("cloudCurtainMid").x, 1);
            Assert.Equal(20f, Local("cloudCurtainBot").x, 1);
            GameObject bird = Go("loading_bird");
            // The loading bird is unparented and centred at 240, 427; after the scene change it is
            // still the same object.
            Assert.Null(bird.transform.parent);
            Assert.Equal(new Vector3(240, 427, 0), bird.transform.position);
            Assert.False(Menu()._sun.active);
            run.Do("wait 0.6");
            // The game scene loads between 1.9 and 2.05 s after the tap.
            Assert.DoesNotContain("scene game", run.lines);
            run.Do("wait 0.15");
            Assert.Contains("scene game", run.lines);
            Assert.Same(bird, Go("loading_bird"));
        }
    }

    [Fact]
    public void Play_turns_off_further_title_taps()
    {
        using (GameRun run = new GameRun())
        {
            // After Play, the Quit and Options taps are ignored: no explosion sound, no quit, and
            // only one game scene load.
            run.Do("wait 0.5", Play, Quit, Options, "wait 2.1");
            Assert.DoesNotContain("sound bombSound", run.lines);
            Assert.False(Engine.quit);
            Assert.Single(run.lines, "scene game");
        }
    }

    // Rules of the title's helpers
    [Fact]
    public void Title_cloud_past_650_respawns_off_left_with_new_speed_and_depth()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.1");
            FinalScoreCloudAI cloud = All<FinalScoreCloudAI>()[0];
            // Moving at 600 per second from x 640, the cloud passes 650 within 0.05 s and is
            // respawned off left with a new position, depth and speed.
            cloud.transform.localPosition = new Vector3(640, 0, -9);
            cloud.speed = 600;
            run.Do("wait 0.05");
            Vector3 p = cloud.transform.localPosition;
            Assert.InRange(p.x, -2000f, -490f);
            Assert.InRange(p.y, -450f, 450f);
            Assert.InRange(p.z, -12f, -7.5f);
            Assert.InRange(cloud.speed, 120f, 299f);
        }
    }

    [Fact]
    public void Sun_rises_pulses_rays_out_of_step_and_tracks_island_after_show()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 1");
            SunAI sun = GameRun.Find<SunAI>();
            float y = sun.transform.position.y;
            // A second after launch the sun has risen into this height range, and its four rays
            // each have a different length.
            Assert.InRange(y, 701f, 871.6f);
            float[] scales = sun._rays.transform.Cast<Transform>().Select(t => t.localScale.y).ToArray();
            Assert.Equal(4, scales.Distinct().Count());
            Assert.All(scales, s => Assert.InRange(s, 0.75f, 1.75f));
            Assert.NotEqual(Quaternion.identity, sun._rays.transform.rotation);
            Assert.Equal(380f, sun.transform.position.x);
            sun._island = new GameObject("island");
            sun._island.transform.position = new Vector3(100, 0, 0);
            // hide_me turns the sun off and makes it transparent at once.
            sun.hide_me();
            Assert.False(sun.gameObject.active);
            Assert.Equal(0f, sun._sprite.color.a);
            // show_me places the sun at the island's x and fades it in slowly: after one second
            // its alpha is still between 0.01 and 0.1.
            sun.show_me();
            run.Do("wait 1");
            Assert.True(sun.gameObject.active);
            Assert.Equal(100f, sun.transform.position.x);
            Assert.InRange(sun._sprite.color.a, 0.01f, 0.1f);
        }
    }

    [Fact]
    public void Loading_bird_hide_flies_off_when_shown_and_goes_at_once_when_not()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 0.1");
            LoadingBirdAI idle = GameRun.Find<LoadingBirdAI>();
            // A copy is shown so one bird is visible and the other is idle when hide_me runs on
            // both.
            LoadingBirdAI shown = ((GameObject)Object.Instantiate(idle.gameObject)).GetComponent<LoadingBirdAI>();
            shown.show_me();
            run.Do("wait 0.6");
            Assert.Equal(new Vector3(240, 427, 0), shown.transform.position);
            idle.StartCoroutine(idle.hide_me());
            shown.StartCoroutine(shown.hide_me());
            run.Do("wait 0.05");
            // A bird that was never shown is destroyed within 0.05 s.
            Assert.True(idle == null);
            Assert.False(shown == null);
            // A shown bird first clears _showing, flies right past x 300 and is destroyed within
            // about 0.6 s.
            Assert.False(shown._showing);
            run.Do("wait 0.3");
            Assert.True(shown.transform.position.x > 300);
            run.Do("wait 0.25");
            Assert.True(shown == null);
        }
    }
}
