// Stand-in for the device's local notifications plugin (BPLNotification, BPLNManager,
// BPLNEventListener): a sent notification is kept in BPLNManager and printed; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BPLNotification : MonoBehaviour
{
    static int lastId;
    public string title, message, launchData;
    public bool useLaunchData;
    public int ID;
    public DateTime fireDate;

    public void Start() => ID = ++lastId;

    public void setFireDate(DateTime date) => fireDate = date;

    public void send()
    {
        var copy = (BPLNotification)MemberwiseClone();
        BPLNManager.Scheduled.Add(copy);
        Debug.Log("Notification " + ID + " at " + fireDate + ": " + title + ": " + message + " (" + launchData + ")");
    }
}

public static class BPLNManager
{
    public static readonly List<BPLNotification> Scheduled = new List<BPLNotification>();

    public static void CancelLocalNotification(int id) => Scheduled.RemoveAll(n => n.ID == id);

    internal static void Reset() => Scheduled.Clear();
}

public class BPLNEventListener : MonoBehaviour
{
    public static event Action<string> checkLauncherApplication;

    void Awake() => DontDestroyOnLoad(gameObject);

    /// <summary>Called by the device side, by SendMessage, when a notification opened the game.</summary>
    void OnLaunchData(string data) => checkLauncherApplication?.Invoke(data);
}
