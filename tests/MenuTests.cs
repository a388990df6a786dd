// Leaders, best-time labels, localisation, reminders, ads, dialogs, the Android bridge,
// statistics and scene helpers, and the rules of best times, score and language.
using System;
using System.Globalization;
using System.Linq;
using admob;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void Leaders_lists_the_players_best_first_for_the_week_month_and_all_time()
    {
        foreach (var (login, week, max) in new[] { ("ann", 95, 60), ("cid", 0, 0), ("bob", 70, 70) })
        {
            // Each player registers and then posts a weekly and an all-time best; cid posts 0 for
            // both.
            var player = Join("user_" + login);
            player.Send("REGISTRATION", login, "1", "phone", 0, 10);
            player.Send("NEW_MAX_WEEK_RAITING", week);
            player.Send("NEW_MAX_RAITING", max);
        }
        World.Run(0.1f);
        Launch();
        MainMenuGameManager.instance.ShowLeaders();
        World.Run(0.1f);
        string Rows() => string.Join("; ", All<RaitingItemScript>().Select(r => r.Login.text + " " + r.Score.text));
        // Lower times rank first, so bob's 70 leads ann's 95. cid's 0 shows as No result at the
        // end, and the progress bar is gone once the list is in.
        Assert.Equal("1. bob 70; 2. ann 95; 3. cid No result", Rows());
        Assert.Null(GameObject.Find("ProgressBar"));
        // Turning Max on lists the all-time bests, where ann's 60 leads, and turns Week off.
        Find<Toggle>("Max").isOn = true;
        World.Run(0.1f);
        Assert.Equal("1. ann 60; 2. bob 70; 3. cid No result", Rows());
        Assert.False(Find<Toggle>("Week").isOn);
        Find<Toggle>("Week").isOn = true;
        World.Run(0.1f);
        // Turning Week off again leaves the week list shown.
        Find<Toggle>("Week").isOn = false;
        Assert.Equal("1. bob 70; 2. ann 95; 3. cid No result", Rows());
        // BackToMenu loads the menu scene at once, without any simulated time.
        Find<LeadersGameManager>("Leaders").BackToMenu();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Best_time_labels_show_minutes_and_seconds_or_no_result()
    {
        Launch();
        // The bests are written after start-up, so the menu scene is loaded again to read them. 75
        // s shows 01:15 and 605 s shows 10:05, while the unset month shows No result.
        PlayerPrefs.SetInt("RAITING_MAX", 75);
        PlayerPrefs.SetInt("RAITING_WEEK_MAX", 605);
        SceneManager.LoadScene("menu");
        World.Run(0.1f);
        Assert.Equal(new[] { "01:15", "No result", "10:05" }, new[] { "BestTime", "BestMonthTime", "BestWeekTime" }.Select(n => Find<Text>(n).text));
    }

    [Theory]
    [InlineData("uk", "UA", "Вiдмiна", "Солiтер П'ятнадцять", "Немає результату", "Нумо грати у солітер", "Берiть карти|з сумою 15")]
    [InlineData("ru", "RU", "Отмена", "Пасьянс Пятнадцать", "Нет результата", "Давай играть в солитер", "Берите карты|с суммой 15")]
    [InlineData("en", "ENG", "Cancel", "Fifteen Solitaire", "No result", "Let's play solitaire", "Take cards|that sum to 15")]
    public void Localisation_follows_the_system_language(string culture, string lang, string cancel, string title, string noResult, string reminder, string caption)
    {
        // The culture is set before Launch so that start-up picks the language from it; Play's
        // constructor sets it back to invariant for the next test.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Launch();
        Assert.Equal(lang, Settings.LANG);
        Assert.Equal(cancel, Settings.CANCEL_BUTTON);
        Assert.Equal(title, Find<Text>("Title").text);
        Assert.Equal(noResult, Find<Text>("BestTime").text);
        Assert.Equal(reminder, BPLNManager.Scheduled.Last().message);
        // Sprite names on menu buttons end with the language code.
        Assert.Equal("PlayTimed " + lang, Find<Image>("PlayTimed").sprite.name);
        Assert.Equal("LeadersButton " + lang + " pressed", Find<Button>("LeadersButton").spriteState.pressedSprite.name);

        MainMenuGameManager.instance.PlayGame(0);
        World.Run(0.05f);
        // Only the object named for the chosen language exists in the game scene.
        Assert.Equal(new[] { lang }, new[] { "ENG", "UA", "RU" }.Where(n => GameObject.Find(n)));
        // A "|" in the data stands for the line break in the caption.
        Assert.Equal(caption.Replace("|", Environment.NewLine), Find<TextMesh>("Caption").text);
    }

    [Fact]
    public void Reminders_are_scheduled_once_for_each_day_and_the_daily_bonus_once_a_day()
    {
        // Launch(0.5) stops before the menu loads, and preload is loaded a second time, so
        // start-up runs twice.
        Launch(0.5f);
        SceneManager.LoadScene("preload");
        World.Run(0.5f);
        var reminders = BPLNManager.Scheduled.Where(n => n.launchData.StartsWith("push_day_")).ToList();
        // Days are counted between calendar dates, so the time of day does not matter. Each of the
        // ten days appears once despite the second start-up.
        Assert.Equal(new[] { 1, 2, 3, 5, 7, 10, 14, 21, 25, 30 }, reminders.Select(n => (n.fireDate.Date - DateTime.Now.Date).Days));
        // The bonus reminder is scheduled once, and the bonus itself is given once: HCNT stays at
        // 20 and its message appears on one line only.
        Assert.Single(BPLNManager.Scheduled, n => n.launchData == "push_bonus");
        Assert.Equal(20, PlayerPrefs.GetInt("HCNT"));
        Assert.Single(Said.Split('\n'), l => l.Contains("showMessage(YOU GOT 10 HINTS)"));
        Assert.Equal(DateTime.Now.AddDays(1).Date, DateTime.Parse(PlayerPrefs.GetString("BonusEveryDate")).Date);
        // A reminder opening the app reports its launch data to analytics.
        GameObject.Find("BPLNEventListener").SendMessage("OnLaunchData", "push_day_3");
        Assert.Contains("Analytics: PRELOAD push_day_3 START_GAME 1", Said);
    }

    [Fact]
    public void Ads_show_chartboost_first_else_admob_else_ask_both_to_load()
    {
        // One second is too short for the menu to load, so the menu's ad does not add to the
        // output.
        Launch(1);
        // Nothing is loaded yet, so the first Show asks both networks to load and sets no banner
        // flag; afterwards both report ready.
        ShowReclame.instance.Show();
        Assert.True(Chartboost.hasInterstitial(CBLocation.Default) && Admob.Instance().isInterstitialReady());
        Assert.False(ShowReclame.IsShowBanner);
        // The second Show plays Chartboost and sets IsShowBanner, which drops again within 0.4 s.
        ShowReclame.instance.Show();
        Assert.True(ShowReclame.IsShowBanner);
        World.Run(0.4f);
        Assert.False(ShowReclame.IsShowBanner);
        // Using Chartboost's interstitial directly leaves only AdMob for the next Show, so the
        // output reads Chartboost, Chartboost, AdMob.
        Chartboost.showInterstitial(CBLocation.Default);
        World.Run(0.4f);
        ShowReclame.instance.Show();
        Assert.True(ShowReclame.IsShowBanner);
        Assert.True(Admob.Instance().isInterstitialReady());
        World.Run(0.4f);
        Assert.False(ShowReclame.IsShowBanner);
        Assert.Matches("Ad: Chartboost interstitial\\s+Ad: Chartboost interstitial\\s+Ad: AdMob interstitial", Said);
    }

    [Fact]
    public void Ok_dialog_shows_its_texts_runs_its_listeners_and_closes()
    {
        Launch();
        // Login with an empty field opens the Ok dialog with the empty-login message.
        Find<RegisterScript>("RegisterSplash").LoginButtonClick();
        var dialog = Find<OkDialogScript>("OkDialog(Clone)");
        Assert.Equal(new[] { Settings.LOGIN_TITLE, Settings.EMPTY_LOGIN_MESSAGE, "OK" }, new[] { dialog.Title, dialog.Message, dialog.ButtonTitle }.Select(t => t.text));
        int clicks = 0;
        // Listeners added to ClickEvent run once per ButtonClick.
        dialog.ClickEvent.AddListener(() => clicks++);
        dialog.ButtonClick();
        Assert.Equal(1, clicks);
        // HideAnimation sets the animator to OkStopAnimation. The dialog still exists 0.3 s later
        // and is destroyed by 0.4 s; Unity's bool test of a destroyed object then gives false.
        Find<DialogBehaviour>("Window").HideAnimation();
        Assert.Equal("OkStopAnimation", Find<Animator>("Window").state);
        World.Run(0.3f);
        Assert.True(dialog);
        World.Run(0.1f);
        Assert.False(dialog);
    }

    [Fact]
    public void Android_bridge_passes_calls_to_the_android_side_and_its_callbacks_on_as_events()
    {
        Launch(0.1f);
        TalrerenPluginManager.ShowProgressBar("Loading...");
        TalrerenPluginManager.HideProgressBar();
        TalrerenPluginManager.ShowToast("Long one", true);
        TalrerenPluginManager.ShowMessageBox("Text", "Title", "OK", "box");
        TalrerenPluginManager.ShowMessageBoxDialog("Text", "Title", "Yes", "No", "ask");
        TalrerenPluginManager.ShowListMessageBox("Pick", new[] { "one", "two" });
        // Each call prints as an Android method name with its arguments. A long toast maps to
        // showMessageLong, and showMessageBoxDialog passes the title before the text.
        foreach (var call in new[] { "showProgressBar(Loading...)", "hideProgressBar()", "showMessageLong(Long one)", "showMessageBox(Text, Title, OK, box)",
            "showMessageBoxDialog(Title, Text, Yes, No, ask)", "showListMessageBox(Pick, one, two)" })
            Assert.Contains(call, Said);
        string heard = "";
        Action<string> listen = id => heard += id + ";";
        // The events are static, so the handler is removed before asserting to keep it out of
        // later tests.
        TalrerenPluginEventListener.acceptButtonClickEvent += listen;
        TalrerenPluginEventListener.cancelButtonClickEvent += listen;
        TalrerenPluginEventListener.listButtonClickEvent += listen;
        var listener = GameObject.Find("TalrerenEventListener");
        // SendMessage to the listener object raises the matching event with the given id, in call
        // order.
        listener.SendMessage("OnAcceptButtonClick", "ask");
        listener.SendMessage("OnCancelButtonClick", "box");
        listener.SendMessage("OnListButtonClickEvent", "two");
        TalrerenPluginEventListener.acceptButtonClickEvent -= listen;
        TalrerenPluginEventListener.cancelButtonClickEvent -= listen;
        TalrerenPluginEventListener.listButtonClickEvent -= listen;
        Assert.Equal("ask;box;two;", heard);
        // The device queries return fixed values here.
        Assert.Equal(new[] { "111111111", "22222222222", "127.0.0.1", "NO DATA" },
            new[] { TalrerenAnalyticManager.GetDeviceId(), TalrerenAnalyticManager.GetDeviceModel(), TalrerenAnalyticManager.GetIpAddress(), TalrerenAnalyticManager.GetLauncher() });
    }

    [Fact]
    public void Player_statistics_count_wins_losses_score_and_level()
    {
        // WinGame and LoseGame count one game each, separately from the totals set directly.
        Settings.WinGame();
        Settings.WinGame();
        Settings.LoseGame();
        Settings.SetTotalWins(7);
        Settings.SetTotalLoses(3);
        Assert.Equal(new[] { 2, 1, 7, 3 }, new[] { Settings.WinGameCount(), Settings.LoseGameCount(), Settings.GetTotalWins(), Settings.GetTotalLoses() });
        // A score of 4000 is level 3, one level per doubling from 1000.
        Settings.SetScoreLevel(4000);
        Settings.SetScore(505);
        Assert.Equal(4050, Settings.GetScore());
        Assert.Equal(3, PlayerPrefs.GetInt("UCL"));
    }

    /// <summary>
    /// 999 is level 0, 1000 to 1999 are level 1, and 2000 is level 2; SetScoreLevel also stores the
    /// score itself.
    /// </summary>
    [Theory]
    [InlineData(999, 0)]
    [InlineData(1000, 1)]
    [InlineData(1999, 1)]
    [InlineData(2000, 2)]
    public void Level_is_zero_below_1000_and_grows_by_one_with_each_doubling(int score, int level)
    {
        Settings.SetScoreLevel(score);
        Assert.Equal(level, PlayerPrefs.GetInt("UCL"));
        Assert.Equal(score, Settings.GetScore());
    }

    [Fact]
    public void Best_times_keep_the_lowest_flag_new_ones_and_reset_when_the_month_or_week_changes()
    {
        // 32767 stands for no best yet.
        Assert.Equal(32767, Settings.GetMaxRating());
        Settings.SetMaxRating(90);
        // A slower time does not replace the best: 90 is kept over 95.
        Settings.SetMaxRating(95);
        Assert.Equal(90, Settings.GetMaxRating());
        // The bitwise and is 1 only when both the new flag and the post flag are set.
        Assert.Equal(1, PlayerPrefs.GetInt("NEW_RAITING_MAX") & PlayerPrefs.GetInt("POST_RAITING_MAX"));
        Settings.SetMaxRatingMonth(80);
        Assert.Equal(80, Settings.GetMaxRatingMonth());
        // Once the stored month number differs, the month best reads as 32767 again and its flags
        // are zero.
        PlayerPrefs.SetInt("MONTH_NUMBER", PlayerPrefs.GetInt("MONTH_NUMBER") + 1);
        Assert.Equal(32767, Settings.GetMaxRatingMonth());
        Assert.Equal(0, PlayerPrefs.GetInt("NEW_RAITING_MONTH_MAX") + PlayerPrefs.GetInt("POST_RAITING_MONTH_MAX"));

        PlayerPrefs.SetString("PRIMARY_CODE", "login_ann");
        Settings.SetWeekNumber(PlayerPrefs.GetInt("WEEK_NUMBER"));
        Settings.SetMaxRatingWeek(70);
        Assert.Equal(70, Settings.GetMaxRatingWeek());
        // Moving to the next week clears the weekly best, and the new number is also stored as the
        // current week.
        Settings.SetWeekNumber(PlayerPrefs.GetInt("WEEK_NUMBER") + 1);
        Assert.Equal(32767, Settings.GetMaxRatingWeek());
        Assert.Equal(PlayerPrefs.GetInt("CURRENT_WEEK_NUMBER"), PlayerPrefs.GetInt("WEEK_NUMBER"));
    }

    [Fact]
    public void Sounds_play_once_on_the_kept_audio_object()
    {
        Launch(0.1f);
        // PlaySound prints the clip's name.
        AudioScript.instance.PlaySound(new AudioClip { name = "card" });
        Assert.Contains("Sound: card", Said);
        // The sound player is the object named AudioObject.
        Assert.Equal(AudioScript.instance.gameObject, GameObject.Find("AudioObject"));
    }

    [Fact]
    public void Scene_helpers_set_the_sorting_layer_and_copy_vectors()
    {
        NewGame(0);
        var renderer = Find<Renderer>("Hint");
        // The Hint object's renderer sits on the UI layer at order 10.
        Assert.Equal(("UI", 10), (renderer.sortingLayerName, renderer.sortingOrder));
        var v = new Vector3(1, 2, 3);
        // Changing the copy leaves the original untouched.
        var copy = v.Copy();
        copy.x = 9;
        Assert.Equal(new Vector3(1, 2, 3), v);
    }
}
