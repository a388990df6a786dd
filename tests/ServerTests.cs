// Start-up, reconnect, server sync, main menu and both registrations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Facebook.Unity;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServerTests : Play
{
    [Fact]
    public void StartUp_sets_the_first_run_defaults_connects_and_loads_the_menu_after_three_seconds()
    {
        // At 2.9 s the preload scene is still shown, but the connection is already up.
        Launch(2.9f);
        Assert.Equal("preload", SceneManager.GetActiveScene().name);
        Assert.True(StartConnectionScript.instance.IsConnected());
        // GetFloat falls back to 0, so a 1 can only come from the stored first-run defaults.
        Assert.All(new[] { "MusicVolume", "Music", "SoundVolume", "Sound" }, key => Assert.Equal(1, PlayerPrefs.GetFloat(key, 0)));
        // By 3.1 s the menu has loaded.
        World.Run(0.2f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(10 + 10, PlayerPrefs.GetInt("HCNT"));
        Assert.Equal("ENG", Settings.LANG);
    }

    [Fact]
    public void A_registered_player_connects_under_its_code_and_takes_its_records_and_hints_from_the_server()
    {
        // An earlier session under the same code posts a best of 75 and 42 hints, which start-up
        // then takes over.
        var earlier = Join("login_ann");
        earlier.Send("NEW_MAX_RAITING", 75);
        earlier.Send("HINTS", 42);
        World.Run(0.1f);
        PlayerPrefs.SetString("PRIMARY_CODE", "login_ann");
        Launch();
        Assert.Equal(75, Settings.GetMaxRating());
        Assert.Equal(42, PlayerPrefs.GetInt("HCNT"));
    }

    [Fact]
    public void Reconnect_tries_again_until_the_server_answers()
    {
        // Refuse makes every connect fail until it is turned off.
        PlayerIO.Refuse = true;
        Launch();
        StartConnectionScript.instance.TryToConnect();
        World.Run(1);
        Assert.False(StartConnectionScript.instance.IsConnected());
        PlayerIO.Refuse = false;
        // Retries keep going: within 0.1 s of the server answering, the script is connected.
        World.Run(0.1f);
        Assert.True(StartConnectionScript.instance.IsConnected());
    }

    [Fact]
    public void Server_sync_takes_week_and_month_posts_flagged_records_and_reports_unknown_types()
    {
        Launch();
        // Week and month come from UTC, with the week as an ISO 8601 week number.
        Assert.Equal(ISOWeek.GetWeekOfYear(DateTime.UtcNow), PlayerPrefs.GetInt("CURRENT_WEEK_NUMBER"));
        Assert.Equal(DateTime.UtcNow.Month, PlayerPrefs.GetInt("CURRENT_MONTH_NUMBER"));
        // Each Set raises the post flag of its best, and the sync clears the flags.
        Settings.SetMaxRating(80);
        Settings.SetMaxRatingMonth(80);
        Settings.SetMaxRatingWeek(80);
        PlayerPrefs.SetInt("DAILY_CHIPS", 5);
        var connection = StartConnectionScript.instance;
        connection.UpdateRaitings();
        connection.PostUserScore();
        connection.SyncBonus();
        connection.RequestMoney();
        connection.PressExtraDouble();
        connection.PressPlusSix();
        connection.PressUnFarkle();
        connection.SendHint(3);
        World.Run(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("POST_RAITING_MAX") + PlayerPrefs.GetInt("POST_RAITING_MONTH_MAX") + PlayerPrefs.GetInt("POST_RAITING_WEEK_MAX"));
        // These four calls are reported as unknown message types, while the score, bonus and hint
        // calls draw no such line.
        foreach (var type in new[] { "GET_MONEY", "DOUBLE_POINTS", "PLUS_SIX", "UNFARKLE" })
            Assert.Contains("Unknown message type: " + type, Said);
        Assert.DoesNotContain("type: USER_SCORE", Said);
        Assert.DoesNotContain("type: BONUS_RECEIVED", Said);
        Assert.DoesNotContain("type: HINTS", Said);

        // Reads the private queue of received messages, so messages can be handed to the script
        // without the server.
        var received = (List<Message>)typeof(StartConnectionScript).GetField("ms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection);
        received.Add(new Message("LOAD_DATA_ERROR", "no data for you"));
        received.Add(new Message("SURPRISE"));
        // Queued messages are handled within 0.05 s: an error prints its text, and an unknown type
        // is reported by name.
        World.Run(0.05f);
        Assert.Contains("no data for you", Said);
        Assert.Contains("THERE IS NO SUCH MESSAGE TYPE: SURPRISE", Said);
    }

    [Fact]
    public void Main_menu_shows_the_register_splash_to_a_new_connected_player()
    {
        Launch();
        Assert.Contains("Analytics: MENU OPEN START_GAME 1", Said);
        // A connected new player gets the register splash and no ad.
        Assert.NotNull(GameObject.Find("RegisterSplash"));
    }

    [Fact]
    public void Main_menu_shows_an_ad_to_a_registered_player()
    {
        PlayerPrefs.SetString("PRIMARY_CODE", "login_ann");
        Launch();
        // A registered player sees an ad and no splash.
        Assert.Contains("Ad: Chartboost interstitial", Said);
        Assert.Null(GameObject.Find("RegisterSplash"));
    }

    [Fact]
    public void Login_registration_stores_the_player_and_the_success_dialog_reloads_the_menu()
    {
        Launch();
        Find<InputField>("Login").text = "bob";
        Find<RegisterScript>("RegisterSplash").LoginButtonClick();
        World.Run(0.1f);
        // Login "bob" becomes code login_bob, and the start-up hints stay at 20.
        Assert.Equal("login_bob", PlayerPrefs.GetString("PRIMARY_CODE"));
        Assert.Equal("bob", PlayerPrefs.GetString("Login"));
        Assert.Equal(20, PlayerPrefs.GetInt("HCNT"));
        Assert.Null(GameObject.Find("RegisterSplash"));
        var dialog = Find<OkDialogScript>("OkDialog(Clone)");
        Assert.Equal(Settings.REGISTER_SUCCESS, dialog.Message.text);
        var menu = MainMenuGameManager.instance;
        // Closing the success dialog reloads the menu, so a new MainMenuGameManager replaces the
        // old one.
        dialog.ButtonClick();
        World.Run(0.5f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.True(MainMenuGameManager.instance && MainMenuGameManager.instance != menu);
    }

    [Fact]
    public void Login_registration_refuses_an_empty_or_long_login_and_says_when_it_cannot_connect()
    {
        // With the server refusing, a valid login can only end in the connection error.
        PlayerIO.Refuse = true;
        Launch();
        MainMenuGameManager.instance.ShowRegister();
        var register = Find<RegisterScript>("RegisterSplash");
        // Blank spaces count as empty, and twelve characters count as too long. "bob" passes both
        // checks but cannot connect. Each gives one dialog, in that order, and no code is stored.
        foreach (var login in new[] { "  ", "twelve_chars", "bob" })
        {
            Find<InputField>("Login").text = login;
            register.LoginButtonClick();
        }
        Assert.Equal(new[] { Settings.EMPTY_LOGIN_MESSAGE, Settings.TO_LONG_LOGIN_MESSAGE, Settings.ERROR_CONNECT_TO_SERVER }, Dialogs());
        Assert.False(PlayerPrefs.HasKey("PRIMARY_CODE"));
    }

    [Fact]
    public void Facebook_registration_stores_the_account_gives_100_hints_and_hides_the_connect_button()
    {
        Launch();
        Find<RegisterScript>("FacebookButton").FacebookLogin();
        World.Run(0.1f);
        // Facebook login stores the account number and an fb_ code, and adds 100 hints to the
        // start-up 20.
        Assert.Equal("1000001", PlayerPrefs.GetString("PLAYER_FB_NUMBER"));
        Assert.Equal("fb_1000001", PlayerPrefs.GetString("PRIMARY_CODE"));
        Assert.Equal(20 + 100, PlayerPrefs.GetInt("HCNT"));
        Assert.Contains("showMessage(" + Settings.FB_REGISTER_PRIZE + ")", Said);
        Assert.Equal(new[] { Settings.FB_LOGIN_SUCCESS }, Dialogs());
        Find<OkDialogScript>("OkDialog(Clone)").ButtonClick();
        // Closing the dialog reloads the menu, where the connect button is gone.
        World.Run(0.5f);
        Assert.NotNull(GameObject.Find("BestTime"));
        Assert.Null(GameObject.Find("FacebookButton"));
    }

    [Fact]
    public void Facebook_registration_without_an_account_id_shows_the_servers_reason()
    {
        // With the profile's id cleared, the refusal text is shown in the dialog and nothing is
        // stored.
        FB.Profile["id"] = "";
        Launch();
        Find<RegisterScript>("FacebookButton").FacebookLogin();
        World.Run(0.1f);
        Assert.Equal(new[] { "Facebook gave no account id" }, Dialogs());
        Assert.False(PlayerPrefs.HasKey("PRIMARY_CODE"));
    }
}
