// The deal, taking cards, hints, undo, the timer, winning and losing,
// the settings dialog, leaving and resuming a game, and the sounds.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Rank turns a range into the word a face sprite's name starts with: 1 gives "ace", and 110,
    /// 120 and 130 give "jack", "queen" and "king". Any other value of 100 or more is divided by
    /// ten, so 100 gives "10". Smaller values print as they are, so 7 gives "7".
    /// </summary>
    static string Rank(int range) => range == 1 ? "ace" : range == 110 ? "jack" : range == 120 ? "queen" : range == 130 ? "king" : (range >= 100 ? range / 10 : range).ToString();

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void New_game_deals_16_cards_face_up_in_a_grid_and_36_face_down_into_the_pack(bool animated)
    {
        Launch();
        MainMenuGameManager.instance.PlayGame(1);
        // IsAnimated is set right after PlayGame and before any simulated time passes, so the deal
        // that follows already uses the chosen mode.
        Find<CardGenerator>("GameManager").IsAnimated = animated;
        // Part-way through the deal (1 s in when animated, 0.2 s when not) the timer must still
        // read 00:00.
        World.Run(animated ? 1 : 0.2f);
        Assert.Equal("00:00", Find<TextMesh>("Timer").text);
        World.Run(3);
        var table = Cards("table");
        var pack = Cards("pack");
        Assert.Equal(16, table.Count);
        Assert.Equal(36, pack.Count);
        // Four distinct x values and four distinct y values among 16 cards place them on a 4 by 4
        // grid.
        Assert.Equal(4, table.Select(c => c.transform.position.x).Distinct().Count());
        Assert.Equal(4, table.Select(c => c.transform.position.y).Distinct().Count());
        // A card of range 120, for example, must show a sprite whose name starts with "queen of ".
        Assert.All(table, c => Assert.StartsWith(Rank(c.range) + " of ", c.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(pack, c => Assert.Equal("card back", c.GetComponent<SpriteRenderer>().sprite.name));
        // 52 distinct face sprites over table and pack mean each card of the deck is dealt exactly
        // once.
        Assert.Equal(52, table.Concat(pack).Select(c => c.GetComponent<CardClosed>().UnclosedSprite).Distinct().Count());
        // The timer has moved once the deal is over, so it starts counting only then.
        Assert.NotEqual("00:00", Find<TextMesh>("Timer").text);
    }

    [Fact]
    public void New_untimed_game_hides_the_timer_and_every_third_game_shows_an_ad()
    {
        Launch();
        for (int i = 0; i < 3; i++)
        {
            MainMenuGameManager.instance.PlayGame(0);
            World.Run(0.1f);
            // Untimed mode has no Timer object at all.
            Assert.Null(GameObject.Find("Timer"));
            GameManager.instance.ToMenu();
        }
        // Matches counts every ad line printed since the launch, so exactly one interstitial is
        // shown over the three games.
        Assert.Single(Regex.Matches(Said, "Ad: Chartboost interstitial"));
    }

    [Fact]
    public void Taking_cards_that_sum_to_15_moves_them_to_the_target_and_fills_their_places_from_the_pack()
    {
        var game = NewGame(0);
        // Only 3 + 5 + 7 = 15 are tapped; the card of range 100 is arranged but stays on the table
        // untouched.
        var taken = Arrange(false, 3, 5, 7, 100).Take(3).ToArray();
        var places = taken.Select(c => c.transform.position).ToList();
        // The pack holds 36 cards. Skipping 33 and reversing gives its last three children, last
        // one first: the cards expected to refill the three places.
        var packTop = Cards("pack").Skip(33).Reverse().ToList();
        Tap(taken);
        World.Run(2);
        var target = GameObject.Find("target").transform;
        Assert.All(taken, c => Assert.Equal(target, c.transform.parent));
        Assert.All(taken, c => Assert.Equal(target.position.x, c.transform.position.x));
        // The pack's last child fills the first tapped card's place, the child before it the
        // second, and so on.
        Assert.Equal(places, packTop.Select(c => c.transform.position));
        Assert.All(packTop, c => Assert.False(c.IsPack));
        // Refilled cards are turned face up, so the sprite they show is their UnclosedSprite.
        Assert.All(packTop, c => Assert.Equal(c.GetComponent<CardClosed>().UnclosedSprite, c.GetComponent<SpriteRenderer>().sprite));
        Assert.Equal(33, Cards("pack").Count);
        // One take leaves one entry in story, the entry that Restore takes back.
        Assert.Single(game.GetComponent<History>().story);
    }

    [Fact]
    public void Taps_select_and_deselect_wait_while_cards_glide_and_pack_and_target_cards_ignore_them()
    {
        NewGame(0);
        var cards = Arrange(false, 7, 8, 4, 6);
        Tap(cards[2]);
        Assert.True(cards[2].GetComponent<CardSelect>().IsSelected);
        // The second tap on cards[2] deselects it. Then 7 + 8 in cards[0] and cards[1] are taken,
        // and cards[3] is tapped in the same frame while they glide, so it must stay unselected.
        Tap(cards[2], cards[0], cards[1], cards[3]);
        Assert.False(cards[2].GetComponent<CardSelect>().IsSelected);
        Assert.False(cards[3].GetComponent<CardSelect>().IsSelected);
        World.Run(2);
        // After the glide cards[0] lies on the target; neither it nor the pack's top card selects
        // on a tap.
        Tap(Cards("pack").Last(), cards[0]);
        Assert.False(Cards("pack").Last().GetComponent<CardSelect>().IsSelected);
        Assert.False(cards[0].GetComponent<CardSelect>().IsSelected);
    }

    [Fact]
    public void Four_cards_of_a_kind_are_taken_and_four_unequal_ones_are_not()
    {
        NewGame(0);
        var cards = Arrange(false, 120, 120, 120, 110, 120);
        Tap(cards[0], cards[1], cards[2], cards[3]);
        // Three queens and a jack are neither four of a kind nor a sum of 15, so all four stay
        // selected and nothing is taken.
        Assert.Equal(4, Cards("table").Count(c => c.GetComponent<CardSelect>().IsSelected));
        // Tapping the jack again deselects it, and the fifth queen makes four equal cards, which
        // are taken.
        Tap(cards[3], cards[4]);
        World.Run(2);
        Assert.Equal(4, Cards("target").Count(c => c.range == 120 && cards.Contains(c)));
        Assert.Contains(cards[3], Cards("table"));
    }

    [Fact]
    public void An_empty_table_wins_with_the_win_dialog_the_win_count_and_a_stopped_timer()
    {
        NewGame(1);
        // With the pack moved onto the target nothing can refill the two places, so taking 7 + 8
        // empties the table.
        var cards = Arrange(true, 7, 8);
        Tap(cards.ToArray());
        World.Run(1);
        Assert.NotNull(GameObject.Find("WinDialog(Clone)"));
        Assert.Equal(1, Settings.WinGameCount());
        // The timer text is read at the win and again 2 s later; equal texts mean it stopped.
        var time = Find<TextMesh>("Timer").text;
        World.Run(2);
        Assert.Equal(time, Find<TextMesh>("Timer").text);
        Assert.Contains("Sound: win", Said);
        Assert.Contains("Analytics: GAME game_time WIN_GAME 1", Said);
    }

    [Fact]
    public void Hint_blinks_four_of_a_kind_and_spends_a_hint_on_the_counter_of_a_kept_game()
    {
        // The game is left and resumed so that the hint runs in a kept game.
        NewGame(0).ToMenu();
        World.Run(0.5f);
        MainMenuGameManager.instance.PlayGame(0);
        World.Run(0.5f);
        var game = GameManager.instance;
        var cards = Arrange(false, 5, 130, 4, 130, 130, 130, 6);
        game.Hint();
        World.Run(0.15f);
        // Only the four kings blink, although 5 + 4 + 6 also make 15, so here four of a kind is
        // hinted first.
        Assert.Equal(new[] { false, true, false, true, true, true, false }, cards.Select(Blinking));
        // The blinking king is scaled to 1.1, compared to three decimals.
        Assert.Equal(1.1f, cards[1].transform.localScale.x, 3);
        // The 20 hints of a first run, less the one spent, give 19; this is stored under HCNT and
        // shown on the Hint text.
        Assert.Equal(19, PlayerPrefs.GetInt("HCNT"));
        Assert.Equal("19", Find<TextMesh>("Hint").text);
        World.Run(0.5f);
        Assert.DoesNotContain(true, cards.Select(Blinking));
    }

    /// <summary>
    /// Each case gives the table's ranges and the indexes that must blink. For example, 9, 2, 130,
    /// 4 gives 0, 1, 3 since 9 + 2 + 4 = 15, and 1 to 5 uses all five cards. In the third case 1 +
    /// 2 + 3 + 9 is expected although 9 + 6 also make 15, and the last case expects no set at all.
    /// </summary>
    [Theory]
    [InlineData(new[] { 100, 7, 130, 8 }, new[] { 1, 3 })]
    [InlineData(new[] { 9, 2, 130, 4 }, new[] { 0, 1, 3 })]
    [InlineData(new[] { 1, 2, 3, 110, 9, 6 }, new[] { 0, 1, 2, 4 })]
    [InlineData(new[] { 1, 2, 3, 4, 5 }, new[] { 0, 1, 2, 3, 4 })]
    [InlineData(new[] { 9, 7, 130 }, new int[0])]
    public void Hint_finds_2_to_5_cards_that_sum_to_15(int[] ranges, int[] hinted)
    {
        var game = NewGame(0);
        var cards = Arrange(false, ranges);
        game.Hint();
        World.Run(0.15f);
        // Collects the indexes of cards tinted other than white, so an extra blinking card fails
        // the case as well as a missing one.
        Assert.Equal(hinted, Enumerable.Range(0, cards.Count).Where(i => Blinking(cards[i])));
    }

    [Fact]
    public void Hint_with_no_hints_left_offers_to_buy_them_and_with_one_card_left_does_nothing()
    {
        var game = NewGame(0);
        // Tapping the Hint object opens the buy dialog, which is deleted before the next step.
        Find<HintSctipt>("Hint").gameObject.SendMessage("OnMouseDown");
        Assert.NotNull(GameObject.Find("BuyHintsDialog(Clone)"));
        Find<DialogDestroy>("BuyHintsDialog(Clone)").Delete();
        Arrange(false, 5);
        // With one card left nothing is hinted and no hint is spent, so HCNT stays 20.
        game.Hint();
        Assert.Equal(20, PlayerPrefs.GetInt("HCNT"));
        PlayerPrefs.SetInt("HCNT", 0);
        // With zero hints the buy dialog opens even with a single card, so the hint count is
        // checked before the cards.
        game.Hint();
        Assert.NotNull(GameObject.Find("BuyHintsDialog(Clone)"));
    }

    [Fact]
    public void Undo_puts_the_last_move_back()
    {
        var game = NewGame(0);
        var cards = Arrange(false, 7, 8, 4, 120, 120, 120, 120);
        var places = cards.Select(c => c.transform.position).ToList();
        var pack = Cards("pack");
        var packPlaces = pack.Select(c => c.transform.position).ToList();
        // 36 less 30 leaves the last six pack cards, which refill the 2 + 4 places of the two
        // takes.
        var packTop = pack.Skip(30).ToList();
        Tap(cards[0], cards[1]);
        World.Run(2);
        Tap(cards.Skip(3).ToArray());
        World.Run(2);
        // Each Restore takes back only the latest take: the queens return while 7 and 8 stay on
        // the target.
        game.GetComponent<History>().Restore();
        World.Run(2);
        // Intersect keeps only the arranged cards among the target's children, so the cards
        // Arrange laid there do not count.
        Assert.Equal(new[] { cards[0], cards[1] }, Cards("target").Intersect(cards));
        game.GetComponent<History>().Restore();
        World.Run(2);
        Assert.All(cards, c => Assert.Contains(c, Cards("table")));
        Assert.Equal(places, cards.Select(c => c.transform.position));
        // After both undos the refill cards are pack cards again, face down, and the pack keeps
        // its old order and places.
        Assert.All(packTop, c => Assert.True(c.IsPack && c.GetComponent<SpriteRenderer>().sprite.name == "card back"));
        Assert.Equal(pack, Cards("pack"));
        Assert.Equal(packPlaces, pack.Select(c => c.transform.position));
        Assert.Empty(game.GetComponent<History>().story);
    }

    [Fact]
    public void Timer_shows_minutes_and_seconds_from_the_end_of_the_deal()
    {
        Launch();
        MainMenuGameManager.instance.PlayGame(1);
        World.Run(0.1f);
        for (int i = 0; i < 2; i++) // open and closed during the deal, then open while it ends: neither counts
        {
            GameManager.instance.OpenSettings();
            World.Run(1);
            Find<CloseSettingsButton>("SettingsDialog(Clone)").CloseButtonClick();
        }
        // 63.4 s after the second close the timer shows 01:03, so the seconds with the dialog open
        // count for nothing.
        World.Run(63.4f);
        Assert.Equal("01:03", Find<TextMesh>("Timer").text);
    }

    [Theory]
    [InlineData(1, "Congratulation\r\nYou have a new recod\r\n00:0")]
    [InlineData(0, "Congratulation\r\nYou done successfully!")]
    public void Win_dialog_names_a_new_record_of_a_timed_game_and_posts_it(int timed, string message)
    {
        NewGame(timed);
        Tap(Arrange(true, 7, 8).ToArray());
        World.Run(1);
        Assert.StartsWith(Regex.Unescape(message), Find<WinDialogScript>("WinDialog(Clone)").ResultText.text);
        // A timed win stores TotalTimeInt as the best. An untimed one leaves 32767, which
        // GetMaxRating returns when there is no record.
        Assert.Equal(timed == 1 ? TimerScript.instance.TotalTimeInt : 32767, Settings.GetMaxRating());
        // SetMaxRating raises both flags, so a zero sum shows the win also cleared them once the
        // record was posted.
        Assert.Equal(0, PlayerPrefs.GetInt("POST_RAITING_MAX") + PlayerPrefs.GetInt("NEW_RAITING_MAX"));
    }

    /// <summary>
    /// Bests of 60 are beaten by the few seconds the win takes, and bests of 2 are not. Month is
    /// named before week, and "Your time" appears when nothing is beaten.
    /// </summary>
    [Theory]
    [InlineData(2, 60, 60, "new Month recod")]
    [InlineData(2, 2, 60, "new Week recod")]
    [InlineData(2, 2, 2, "Your time")]
    public void Win_dialog_names_the_newest_kind_of_record(int max, int month, int week, string message)
    {
        NewGame(1);
        PlayerPrefs.SetInt("RAITING_MAX", max);
        PlayerPrefs.SetInt("RAITING_MONTH_MAX", month);
        PlayerPrefs.SetInt("RAITING_WEEK_MAX", week);
        Tap(Arrange(true, 7, 8).ToArray());
        World.Run(1);
        Assert.Contains(message, Find<WinDialogScript>("WinDialog(Clone)").ResultText.text);
        // The smallest stored best stays 2 in every case, since no win here is faster than that.
        Assert.Equal(new[] { max, month, week }.Min(), new[] { Settings.GetMaxRating(), Settings.GetMaxRatingMonth(), Settings.GetMaxRatingWeek() }.Min());
    }

    [Fact]
    public void Time_over_shows_the_lose_dialog_with_its_sound()
    {
        var game = NewGame(1);
        var table = Cards("table");
        game.TimeOver();
        Assert.NotNull(GameObject.Find("LoseDialog(Clone)"));
        Assert.Equal(1, Settings.LoseGameCount());
        // [^$]* matches any text without a dollar sign, so a shuffle sound must come before the
        // lose sound.
        Assert.Matches("Sound: shuffle[^$]*Sound: lose", Said);
        Assert.Contains("Analytics: GAME lose_time LOSE_GAME 1", Said);
        game.ToMenu();
        World.Run(0.5f);
        MainMenuGameManager.instance.PlayGame(1);
        World.Run(4);
        // A lost game is not kept: none of its table cards come back, and a full deal of 16 and 36
        // is laid.
        Assert.Empty(Cards("table").Intersect(table));
        Assert.Equal((16, 36), (Cards("table").Count, Cards("pack").Count));
    }

    [Fact]
    public void Settings_dialog_pauses_the_timer_connects_facebook_and_closes()
    {
        var game = NewGame(1);
        game.OpenSettings();
        var time = Find<TextMesh>("Timer").text;
        World.Run(3);
        Assert.Equal(time, Find<TextMesh>("Timer").text);
        Find<SettingsDialog>("SettingsDialog(Clone)").FBConnect();
        // FBConnect closes the dialog itself, after which the timer runs again.
        Assert.Null(GameObject.Find("SettingsDialog(Clone)"));
        Assert.Equal("1000001", PlayerPrefs.GetString("PLAYER_FB_NUMBER"));
        World.Run(2);
        Assert.NotEqual(time, Find<TextMesh>("Timer").text);
    }

    [Fact]
    public void Leaving_a_game_keeps_it_for_the_next_game_of_the_same_mode_only_until_it_is_won()
    {
        NewGame(0);
        var table = Cards("table");
        GameManager.instance.ToMenu();
        World.Run(0.5f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        // The table object is gone while the menu is shown.
        Assert.Null(GameObject.Find("table"));
        MainMenuGameManager.instance.PlayGame(0);
        World.Run(0.5f);
        // The same card objects, in the same order, come back on resuming the untimed game.
        Assert.Equal(table, Cards("table"));
        Tap(Arrange(true, 7, 8).ToArray());
        World.Run(1);
        GameManager.instance.ToMenu();
        World.Run(0.5f);
        MainMenuGameManager.instance.PlayGame(0);
        World.Run(4);
        // A won game is not resumed: no win dialog returns and a full new deal is laid.
        Assert.Null(GameObject.Find("WinDialog(Clone)"));
        Assert.Equal((16, 36), (Cards("table").Count, Cards("pack").Count));
        table = Cards("table");
        GameManager.instance.ToMenu();
        World.Run(0.5f);
        MainMenuGameManager.instance.PlayGame(1);
        World.Run(4);
        // Timed mode does not take over the kept untimed game; it deals new cards.
        Assert.Empty(Cards("table").Intersect(table));
        Assert.Equal(16, Cards("table").Count);
    }
}
