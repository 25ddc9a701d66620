/*
 * Drives the game through the GameRun harness with tap, wait and type commands, then checks the
 * end-of-game summary: the game-over and game-won sequences, medal tallies, rank badge choice,
 * top-five placement, initials entry, saving of the five-row high-score table and clear-time text.
 * The helpers reach the summary and entry components through the player's game-over sprite, seed
 * or compare the PlayerPrefs rows, and poll with Until. Most theories reach the game scene through
 * InGame and then call summary methods directly, stepping a coroutine once with MoveNext instead
 * of letting it run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SummaryTests
{
    /// <summary>
    /// Harness tap commands for the buttons, given as screen points; Back is the summary's
    /// return-to-title button.
    /// </summary>
    const string Play = "tap 240 387", Begin = "tap 240 427", Done = "tap 240 480", Back = "tap 240 90";
    /// <summary>
    /// A falling five-row table for probing place boundaries: row i holds Table[i - 1], so 500 is
    /// row 1 and 100 is row 5.
    /// </summary>
    static readonly int[] Table = { 500, 400, 300, 200, 100 };

    static PlayerAI Pl() { return GameRun.Find<PlayerAI>(); }
    /// <summary>
    /// The summary is reached only through the player's game-over sprite, so this chain needs a
    /// loaded game scene with a PlayerAI.
    /// </summary>
    static GameSummaryAI Sum() { return Pl()._gameOverSprite.GetComponent<GAMEOVER_AI>()._gameSummary.GetComponent<GameSummaryAI>(); }
    static HighScoreEntryAI Entry() { return Sum()._highScoreEntry.GetComponent<HighScoreEntryAI>(); }
    /// <summary>
    /// Pads a score to at least seven digits, the form both tables show: 500000 gives 0500000,
    /// while 12345678 stays eight digits because the format never truncates.
    /// </summary>
    static string S7(int s) { return s.ToString("0000000"); }
    static string Text(string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>().CommittedText; }
    /// <summary>
    /// Counts live star burst objects by name prefix; comparing two counts a second apart shows
    /// whether bursts are still being spawned.
    /// </summary>
    static int Stars() { return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name.StartsWith("star_particles")); }

    /// <summary>
    /// Polls done before each 0.25 s wait, so a condition that is already true costs no time; the
    /// assertion fails once the summed waits reach max, so max 15 allows at most 60 waits.
    /// </summary>
    static void Until(GameRun run, Func<bool> done, float max)
    {
        for (float t = 0; !done(); t += 0.25f)
        {
            Assert.True(t < max, "not within " + max + " s");
            run.Do("wait 0.25");
        }
    }

    /// <summary>
    /// Waits out the title, taps Play and waits through the load, then asserts the scene change was
    /// logged; the caller owns the run and disposes it.
    /// </summary>
    static GameRun InGame()
    {
        GameRun run = new GameRun(2);
        run.Do("wait 2.5", Play, "wait 2.5");
        Assert.Contains("scene game", run.lines);
        return run;
    }

    /// <summary>
    /// Writes five rows under the keys high score_i, initials score_i and badge_i, with initials R1
    /// to R5 and badges b1 to b5, so any row shift can be traced by name; scores needs at least
    /// five values.
    /// </summary>
    static void SetTable(params int[] scores)
    {
        for (int i = 1; i <= 5; i++)
        {
            PlayerPrefs.SetInt("high score_" + i, scores[i - 1]);
            PlayerPrefs.SetString("initials score_" + i, "R" + i);
            PlayerPrefs.SetString("badge_" + i, "b" + i);
        }
    }

    static void SetMedals(PlayerAI pl, int b, int s, int g, int p)
    {
        pl._totalBronze = b; pl._totalSilver = s; pl._totalGold = g; pl._totalPlatinum = p;
    }

    /// <summary>
    /// Row i is compared with index i - 1 of each array, so every array must hold five entries.
    /// </summary>
    static void AssertSavedRows(string[] initials, int[] scores, string[] badges)
    {
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(initials[i - 1], PlayerPrefs.GetString("initials score_" + i));
            Assert.Equal(scores[i - 1], PlayerPrefs.GetInt("high score_" + i));
            Assert.Equal(badges[i - 1], PlayerPrefs.GetString("badge_" + i));
        }
    }

    [Fact]
    public void Game_over_sinks_the_boat_then_summary_shows_score_rank_and_table_and_back_goes_to_title()
    {
        using (GameRun run = new GameRun(2))
        {
            // No goal is scripted here, and the test waits up to 80 s for the game-over sprite to
            // turn on.
            run.Do("wait 2.5", Play, "wait 8", Begin);
            PlayerAI pl = Pl();
            GAMEOVER_AI over = pl._gameOverSprite.GetComponent<GAMEOVER_AI>();
            GameSummaryAI sum = Sum();
            Until(run, () => over.gameObject.active, 80);
            Assert.Contains("sound gameOverMusic", run.lines);
            DEATH_DROPAI[] dropped = UnityEngine.Object.FindObjectsOfType(typeof(DEATH_DROPAI)).Cast<DEATH_DROPAI>().ToArray();
            Assert.NotEmpty(dropped);
            // The starting positions and scale are taken at the moment the game-over sprite
            // appears; it must start large, above 5, and then shrink.
            float dropY = dropped[0].transform.position.y, boatY = pl.transform.position.y, scale = over._sprite.scale.x;
            Assert.True(scale > 5);
            run.Do("wait 2");
            // Two seconds later the sprite has faded in and shrunk to about its normal size, while
            // the summary is still hidden.
            Assert.True(over._sprite.color.a > 0.9f && over._sprite.scale.x < scale && over._sprite.scale.x < 1.1f);
            float z = pl._mesh.transform.eulerAngles.z;
            // Folding the Euler angle with Math.Min lets a tilt either way pass: 300 degrees
            // counts as 60.
            Assert.InRange(Math.Min(z, 360 - z), 45, 86);
            Assert.True(pl.transform.position.y < boatY - 40);
            // The dropped object may already be destroyed, and a destroyed Unity object compares
            // equal to null.
            Assert.True(dropped[0] == null || dropped[0].transform.position.y < dropY - 100);
            Assert.False(sum.gameObject.active);

            run.Do("wait 5.1");
            Assert.True(sum.gameObject.active && sum._finalLevel.active && sum._finalScore.active);
            Assert.Equal(S7(pl.score), sum._finalScoreText.CommittedText);
            Assert.Equal("finalScoreMusic", pl._audioSource.clip.name);
            Assert.Equal("0", sum._bronzeAmount.CommittedText);
            Until(run, () => sum._showingHighs, 15);
            // Under the seeded table the fifth row is 10000, so by the rank theory below this low
            // score earns the bottom badge and no top-five place.
            Assert.Equal("_badge_bottom", sum._badge.CurrentSpriteName);
            Assert.False(sum.made_top_five || sum._highScoreEntry.active);
            Assert.Equal("0500000", sum._score1.CommittedText);
            Assert.Equal("MNO", sum._intitials5.CommittedText);
            run.Do("wait 0.5");
            // Half a second after the rows appear, both the table and the back button have slid to
            // screen centre x 240.
            Assert.Equal(240f, sum._highFive.transform.position.x, 1);
            Assert.Equal(240f, sum._backToTitleButton.transform.position.x, 1);
            // Only lines logged after this mark are searched, so an earlier title load cannot
            // satisfy the check.
            int from = run.lines.Count;
            run.Do(Back, "wait 0.5");
            Assert.Contains("scene titleScreen", run.Since(from));
        }
    }

    [Fact]
    public void High_score_entry_puts_typed_initials_at_its_place_shifts_rows_saves_and_title_shows_it()
    {
        using (GameRun run = new GameRun(2))
        {
            run.Do("wait 2.5");
            // With rows 5000, 1000, 50, 40 and 30, any score from 51 to 999 beats row 3 but not
            // row 2, so the new row lands at place 3.
            SetTable(5000, 1000, 50, 40, 30);
            PlayerPrefs.SetString("game difficulty", "easy");
            run.Do(Play, "wait 8", Begin);
            GameSummaryAI sum = Sum();
            HighScoreEntryAI entry = Entry();
            Until(run, () => entry._entering, 120);
            int score = Pl().score;
            Assert.InRange(score, 51, 999);
            Assert.True(sum._done.active);
            // Lowercase typing is stored in capitals; saving moves R3 and R4 down one row and
            // drops R5.
            run.Do("type xyz", Done, "wait 0.1");
            AssertSavedRows(new[] { "R1", "R2", "XYZ", "R3", "R4" }, new[] { 5000, 1000, score, 50, 40 },
                            new[] { "b1", "b2", "_badge_easy2", "b3", "b4" });
            Assert.False(sum._highScoreEntry.active);
            Assert.Equal("XYZ", sum._intitials3.CommittedText);
            Assert.Equal(S7(score), sum._score3.CommittedText);
            Assert.Equal("_badge_easy2", sum._badge3.CurrentSpriteName);
            Assert.Equal("R3", sum._intitials4.CommittedText);
            // The new row is the blinking one; its active flag must flip within 0.2 s.
            Assert.Same(sum._high3, sum._blinkHigh);
            bool on = sum._high3.active;
            run.Do("wait 0.2");
            Assert.NotEqual(on, sum._high3.active);
            run.Do("wait 0.3", Back, "wait 0.5");
            Assert.Contains("scene titleScreen", run.lines);
            // The title reads the table from PlayerPrefs after it loads, so the saved row shows
            // there with later rows moved down.
            run.Do("wait 0.1");
            Assert.Equal("XYZ", Text("initials3"));
            Assert.Equal(S7(score), Text("score3"));
            Assert.Equal("0000050", Text("score4"));
            Assert.Equal("0000040", Text("score5"));
        }
    }

    // The game is brought to its last goal group (as after level 7's win), with the medals of
    // the earlier levels; the group is won through the script's match path.
    [Fact]
    public void Game_won_clears_play_bursts_stars_and_summary_shows_time_medals_score_rank_and_top_five()
    {
        using (GameRun run = new GameRun(1))
        {
            run.Do("wait 2.5", Play, "wait 8", Begin, "wait 3");
            PlayerAI pl = Pl();
            GameSummaryAI sum = Sum();
            GameWonAI won = pl.gameWonObject.GetComponent<GameWonAI>();
            PlayerPrefs.SetString("game difficulty", "hard");
            // Jumping to the last goal index and setting one medal of each kind before winning
            // lets the final tally and ranking be checked.
            pl.current_goalIndex = pl.goal_groups.length - 1;
            SetMedals(pl, 1, 1, 1, 1);
            pl.increment_count(2);
            pl.increment_count(3);
            pl.check_goal();
            Until(run, () => won.gameObject.active, 30);
            run.Do("wait 1");
            Assert.True(won._sprite.color.a > 0.5f);
            Assert.True(pl._mesh.active);
            // About three seconds after the win sprite appears the boat mesh hides and the water,
            // sun and middle cloud objects have been destroyed.
            run.Do("wait 2.1");
            Assert.False(pl._mesh.active);
            Assert.True(pl.fWater == null && pl.bWater == null && pl._sun == null && pl.openCloud_middle == null);
            Assert.True(sum._youDidIt.gameObject.active);
            int stars = Stars();
            run.Do("wait 1");
            // At least two new star bursts appear within one second while the win is shown.
            Assert.True(Stars() >= stars + 2);

            Until(run, () => sum._finalScore.active, 20);
            int baseScore = pl.score;
            Assert.Equal(S7(baseScore), sum._finalScoreText.CommittedText);
            float t = pl._totalPlayTime;
            Assert.True(t > 2);
            // Minutes are whole minutes and seconds are the truncated remainder, both padded to
            // two digits.
            Assert.Equal(((int)(t / 60)).ToString("00"), sum._minutes.CommittedText);
            Assert.Equal(((int)(t % 60)).ToString("00"), sum._seconds.CommittedText);
            Assert.True(sum._clockColon.active);
            foreach (tk2dTextMesh m in new[] { sum._bronzeAmount, sum._silverAmount, sum._goldAmount, sum._platinumAmount })
                Assert.Equal("1", m.CommittedText);

            Until(run, () => sum.made_top_five, 20);
            // One medal of each kind adds 1000 + 2000 + 3000 + 5000 = 11000, the per-medal values
            // from the tally theory.
            Assert.Equal(baseScore + 11000, pl.score);
            Assert.Equal(S7(baseScore + 11000), sum._finalScoreText.CommittedText);
            // With one of each medal no medal rule applies, so the badge comes from place 5, which
            // gives number 0.
            Assert.Equal("_badge_hard0", sum._badge.CurrentSpriteName);
            Assert.True(Entry()._entering && sum._done.active);
            Assert.Equal(5, Entry()._place);
            // Star bursts stop once initials entry starts: the count stays the same over the next
            // second.
            Assert.False(won._showStars);
            stars = Stars();
            run.Do("wait 1");
            Assert.Equal(stars, Stars());
        }
    }

    [Theory]
    [InlineData(0, 2, 1000)]
    [InlineData(1, 2, 2000)]
    [InlineData(2, 3, 3000)]
    [InlineData(3, 2, 5000)]
    public void Each_medal_kind_adds_its_value_per_medal_to_the_final_score(int kind, int count, int value)
    {
        using (GameRun run = InGame())
        {
            PlayerAI pl = Pl();
            GameSummaryAI sum = Sum();
            int[] m = new int[4];
            m[kind] = count;
            SetMedals(pl, m[0], m[1], m[2], m[3]);
            pl.score = 700;
            // The panel is turned on by hand before the tally coroutine starts at bronze; only one
            // kind is nonzero.
            sum.gameObject.active = true;
            sum.StartCoroutine(sum.tally_bronze());
            run.Do("wait 2");
            // Kind 2 with 3 medals gives 700 + 3 * 3000 = 9700.
            Assert.Equal(700 + count * value, pl.score);
            Assert.Equal(S7(pl.score), sum._finalScoreText.CommittedText);
            Assert.Equal(count.ToString(), sum._multiplyAmount.CommittedText);
            Assert.Equal(value.ToString(), sum._multiplyValue.CommittedText);
        }
    }

    [Theory]
    [InlineData("hard", 5, 5, 5, 40, 0, "_badge_hard10")]
    [InlineData("easy", 10, 0, 12, 0, 600000, "_badge_easy9")]
    [InlineData("easy", 0, 0, 9, 10, 0, "_badge_easy8")]
    [InlineData("novice", 9, 9, 10, 0, 0, "_badge_novice7")]
    [InlineData("novice", 0, 10, 0, 0, 0, "_badge_novice6")]
    [InlineData("hard", 10, 4, 4, 4, 600000, "_badge_hard5")]
    [InlineData("easy", 9, 0, 0, 0, 600000, "_badge_easy4")]
    [InlineData("easy", 0, 0, 0, 0, 250001, "_badge_easy3")]
    [InlineData("easy", 0, 0, 0, 0, 100001, "_badge_easy2")]
    [InlineData("easy", 0, 0, 0, 0, 40001, "_badge_easy1")]
    [InlineData("easy", 0, 0, 0, 0, 10001, "_badge_easy0")]
    [InlineData("easy", 0, 0, 0, 0, 10000, "_badge_top")]
    [InlineData("easy", 0, 0, 0, 0, 6667, "_badge_top")]
    [InlineData("easy", 0, 0, 0, 0, 6665, "_badge_middle")]
    [InlineData("easy", 0, 0, 0, 0, 3334, "_badge_middle")]
    [InlineData("easy", 4, 4, 4, 4, 3332, "_badge_bottom")]
    public void Rank_badge_goes_by_medals_first_then_top_five_place_then_thirds_of_fifth_score(
        string difficulty, int b, int s, int g, int p, int score, string badge)
    {
        using (GameRun run = InGame())
        {
            Assert.Equal(badge, Rank(difficulty, b, s, g, p, score));
            Assert.Equal(badge, Sum()._badge.CurrentSpriteName);
            Assert.Contains("sound _drumRoll", run.lines);
        }
    }

    /// <summary>
    /// Steps evaluate_ranking only once with MoveNext, so the badge id and drum roll must be set
    /// before its first yield.
    /// </summary>
    static string Rank(string difficulty, int b, int s, int g, int p, int score)
    {
        PlayerAI pl = Pl();
        GameSummaryAI sum = Sum();
        PlayerPrefs.SetString("game difficulty", difficulty);
        SetMedals(pl, b, s, g, p);
        pl.score = score;
        sum.evaluate_ranking().MoveNext();
        return sum._badgeID;
    }

    [Theory]
    [InlineData(501, 1)]
    [InlineData(500, 2)]
    [InlineData(400, 3)]
    [InlineData(300, 4)]
    [InlineData(200, 5)]
    [InlineData(100, 0)]
    public void Top_five_place_needs_a_score_above_the_row_a_tie_goes_below(int score, int place)
    {
        using (GameRun run = InGame())
        {
            GameSummaryAI sum = Sum();
            SetTable(Table);
            Pl().score = score;
            Assert.Equal(place > 0, sum.evaluate_top_five());
            Assert.Equal(place, sum._place);
            GameObject[] rows = { sum._high1, sum._high2, sum._high3, sum._high4, sum._high5 };
            if (place > 0) Assert.Same(rows[place - 1], sum._blinkHigh);
        }
    }

    [Fact]
    public void Initials_take_letters_only_in_capitals_at_most_three_and_backspace_takes_one_back()
    {
        using (GameRun run = InGame())
        {
            HighScoreEntryAI entry = Entry();
            Sum().gameObject.active = true;
            entry.gameObject.SetActiveRecursively(true);
            entry.show_me();
            // Digits and symbols are dropped and letters are capitalised; d would be a fourth
            // letter, so it is ignored.
            run.Do("type a1b-cd");
            Assert.Equal("ABC", entry._initials);
            Assert.Equal("ABC", entry._initialsText.CommittedText);
            // From ABC, two backspaces leave A, and z makes AZ.
            run.Do("type \b\bz");
            Assert.Equal("AZ", entry._initialsText.CommittedText);
            // Three backspaces on two letters leave the initials empty, with no error, before q is
            // added.
            run.Do("type \b\b\bq");
            Assert.Equal("Q", entry._initials);
        }
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(5)]
    [InlineData(0)]
    [InlineData(6)]
    public void Saved_row_goes_in_at_its_place_lower_rows_move_down_and_the_fifth_drops_off(int place)
    {
        using (GameRun run = InGame())
        {
            SetTable(Table);
            HighScoreEntryAI entry = Entry();
            entry._place = place; entry._score = 450; entry._initials = "NEW"; entry._badgeID = "nb";
            entry.save_row();
            // The expected table is built by inserting the new row at place - 1 and keeping the
            // first five, so the old fifth row drops off.
            var rows = Enumerable.Range(1, 5).Select(i => Tuple.Create("R" + i, Table[i - 1], "b" + i)).ToList();
            if (place >= 1 && place <= 5) rows.Insert(place - 1, Tuple.Create("NEW", 450, "nb"));
            rows = rows.Take(5).ToList();
            AssertSavedRows(rows.Select(r => r.Item1).ToArray(), rows.Select(r => r.Item2).ToArray(), rows.Select(r => r.Item3).ToArray());
            // No sixth row key is ever written.
            Assert.False(PlayerPrefs.HasKey("high score_6"));
        }
    }

    [Theory]
    [InlineData(129.8f, "02", "09")]
    [InlineData(59.9f, "00", "59")]
    [InlineData(599.9f, "09", "59")]
    [InlineData(600f, "10", "00")]
    [InlineData(6001f, "100", "01")]
    public void Clear_time_shows_whole_minutes_and_seconds_two_digits_at_least(float time, string mm, string ss)
    {
        using (GameRun run = InGame())
        {
            GameSummaryAI sum = Sum();
            Pl()._totalPlayTime = time;
            sum.show_clearTime().MoveNext();
            Assert.Equal(mm, sum._minutes.CommittedText);
            Assert.Equal(ss, sum._seconds.CommittedText);
        }
    }

    [Fact]
    public void Game_over_summary_shows_the_level_reached_counting_from_one()
    {
        using (GameRun run = InGame())
        {
            GameSummaryAI sum = Sum();
            // The goal index counts from zero, so index 2 is shown as level 3.
            Pl().current_goalIndex = 2;
            sum.gameObject.active = true;
            sum.show_uncleared();
            Assert.Equal("3", sum._levelText.CommittedText);
        }
    }
}
