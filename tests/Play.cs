// Runs the game as the example host does: the same scenes, simulated time, a seeded deal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    /// <summary>
    /// The public static fields of Settings are read once, when this class loads. Each test writes
    /// them back, since start-up changes some of them, such as LANG.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> texts = typeof(Settings).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => f.GetValue(null));
    /// <summary>
    /// Console output of the current test, read through Said.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        foreach (var text in texts) text.Key.SetValue(null, text.Value);
        // Invariant culture makes start-up choose ENG unless a test sets another culture.
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        ShowReclame.IsShowBanner = false;
        World.Reset();
        Scenes.Register();
        // A fixed seed gives the same deal in every test.
        UnityEngine.Random.InitState(15);
        Console.SetOut(output);
    }

    /// <summary>
    /// Fails any test whose console output mentions "Exception" anywhere.
    /// </summary>
    public void Dispose() => Assert.DoesNotContain("Exception", Said);

    protected string Said => output.ToString();

    /// <summary>
    /// The default 3.2 s passes the 3 s after which preload loads the menu.
    /// </summary>
    protected static void Launch(float seconds = 3.2f)
    {
        SceneManager.LoadScene("preload");
        World.Run(seconds);
    }

    protected static GameManager NewGame(int timed)
    {
        Launch();
        MainMenuGameManager.instance.PlayGame(timed);
        // Four seconds let the deal end with 16 cards on the table and 36 in the pack.
        World.Run(4);
        return GameManager.instance;
    }

    /// <summary>
    /// Throws NullReferenceException when no object has that name.
    /// </summary>
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static List<T> All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList();

    protected static List<string> Dialogs() => All<OkDialogScript>().Select(d => d.Message.text).ToList();

    protected static List<CardInformation> Cards(string parent)
    {
        var t = GameObject.Find(parent).transform;
        // Children are listed in sibling order; tests take the pack's last child as its top card.
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<CardInformation>()).ToList();
    }

    protected static void Tap(params CardInformation[] cards)
    {
        // SendMessage runs the handler at once, so all cards of one Tap are tapped in the same
        // frame, in the order given.
        foreach (var card in cards) card.gameObject.SendMessage("OnMouseDown");
    }

    // Keeps the first table cards with these ranges; the other table cards, and the pack too when
    // asked, are laid on the target.
    protected static List<CardInformation> Arrange(bool emptyPack, params int[] ranges)
    {
        var target = GameObject.Find("target").transform;
        var table = Cards("table");
        // Only range changes, so the cards keep the face sprites they were dealt with.
        for (int i = 0; i < table.Count; i++)
            if (i < ranges.Length) table[i].range = ranges[i];
            else table[i].transform.SetParent(target);
        if (emptyPack) Cards("pack").ForEach(c => c.transform.SetParent(target));
        return table.Take(ranges.Length).ToList();
    }

    /// <summary>
    /// Any tint other than white counts as blinking.
    /// </summary>
    protected static bool Blinking(CardInformation card) => !card.GetComponent<SpriteRenderer>().color.Equals(Color.white);

    // A second player of the game server, through the client API the game uses
    protected static Connection Join(string user)
    {
        Connection connection = null;
        // The connection is set in the join callback. 0.1 s of simulated time lets the callback
        // run, and null is returned if it has not.
        PlayerIO.Connect("game", "Public", user, null, null, null,
            client => client.Multiplayer.CreateJoinRoom("START_" + user, "StartRoom", true, null, null, c => connection = c, null), null);
        World.Run(0.1f);
        return connection;
    }
}
