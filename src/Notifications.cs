/*
 * Schedules local reminder notifications and a daily hint bonus, keeping their IDs and timing in
 * PlayerPrefs. Awake publishes the singleton. Start attaches one BPLNotification component, gives
 * it localized text and runs PushNotifications. That coroutine first settles the bonus, then
 * reuses the same component for ten reminders set one to thirty days ahead. For each reminder, the
 * ID saved under its key on a previous run is cancelled before the new ID is stored. GetBonus adds
 * ten hints to HCNT only while BonusEveryDateState is 1, and schedules the next bonus notice a day
 * out.
 */
using UnityEngine;
using System.Collections;
using System;

public class Notifications : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so a later instance overwrites it.
	/// </summary>
	public static Notifications instance;

	/// <summary>
	/// One component is reused for every notification sent here, and each send reconfigures its
	/// title, message, fire date and launch data in place.
	/// </summary>
	BPLNotification notification;


	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		notification = gameObject.AddComponent<BPLNotification>();
		// A language other than ENG, UA or RU leaves the title and message unset.
		if (Settings.LANG == "ENG")
		{
			notification.title = "Fifteen Solitaire";
			notification.message = "Let's play solitaire";
			notification.useLaunchData = true;
		} else if (Settings.LANG == "UA")
		{
			notification.title = "Солітер П*ятнадцять";
			notification.message = "Нумо грати у солітер";
			notification.useLaunchData = true;
		} 
		else if (Settings.LANG == "RU")
		{
			notification.title = "Пасьянс Пятнадцать";
			notification.message = "Давай играть в солитер";
			notification.useLaunchData = true;
		}
		StartCoroutine(PushNotifications());
	}

	IEnumerator PushNotifications()
	{
		// State 0 means waiting for the stored BonusEveryDate, and any other value means a bonus
		// is due. If the stored string is missing or unparsable, TryParse overwrites BonusDate
		// with DateTime.MinValue, so the comparison is true and the bonus is granted at once.
		if (PlayerPrefs.GetInt("BonusEveryDateState") == 0)
		{
			DateTime BonusDate = new DateTime(2100, 1, 1);
			DateTime.TryParse(PlayerPrefs.GetString("BonusEveryDate"), out BonusDate);

			if (BonusDate < DateTime.Now)
			{
				PlayerPrefs.SetInt("BonusEveryDateState", 1);
				GetBonus();
			}
		}
		else
		{
			GetBonus();
		}

		// Each wait yields at least one frame before the next send.
		yield return new WaitForSeconds(0.05f);
		
		// The text is set again because GetBonus may have put the bonus wording on the same
		// component.
		if (Settings.LANG == "ENG")
		{
			notification.title = "Fifteen Solitaire";
			notification.message = "Let's play solitaire";
		} else if (Settings.LANG == "UA")
		{
			notification.title = "Солітер П*ятнадцять";
			notification.message = "Нумо грати у солітер";
		} 
		else if (Settings.LANG == "RU")
		{
			notification.title = "Пасьянс Пятнадцать";
			notification.message = "Давай играть в солитер";
		}
		notification.Start();
		// The ID is read after Start() and before send(). Cancelling the ID stored for this slot
		// by a previous run first leaves each slot key holding one pending ID.
		if (PlayerPrefs.HasKey("Play1Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play1Day"));
		PlayerPrefs.SetInt("Play1Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(1));
		notification.launchData = "push_day_1";
		notification.send();

		// The remaining slots repeat these steps at 2, 3, 5, 7, 10, 14, 21, 25 and 30 days, each
		// with its own key and launch data.
		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play2Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play2Day"));
		PlayerPrefs.SetInt("Play2Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(2));
		notification.launchData = "push_day_2";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play3Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play3Day"));
		PlayerPrefs.SetInt("Play3Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(3));
		notification.launchData = "push_day_3";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play5Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play5Day"));
		PlayerPrefs.SetInt("Play5Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(5));
		notification.launchData = "push_day_5";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play7Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play7Day"));
		PlayerPrefs.SetInt("Play7Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(7));
		notification.launchData = "push_day_7";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play10Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play10Day"));
		PlayerPrefs.SetInt("Play10Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(10));
		notification.launchData = "push_day_10";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play14Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play14Day"));
		PlayerPrefs.SetInt("Play14Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(14));
		notification.launchData = "push_day_14";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play21Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play21Day"));
		PlayerPrefs.SetInt("Play21Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(21));
		notification.launchData = "push_day_21";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play25Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play25Day"));
		PlayerPrefs.SetInt("Play25Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(25));
		notification.launchData = "push_day_25";
		notification.send();

		yield return new WaitForSeconds(0.005f);
		notification.Start();
		if (PlayerPrefs.HasKey("Play30Day"))
			BPLNManager.CancelLocalNotification(PlayerPrefs.GetInt("Play30Day"));
		PlayerPrefs.SetInt("Play30Day", notification.ID);
		notification.setFireDate(DateTime.Now.AddDays(30));
		notification.launchData = "push_day_30";
		notification.send();


	}

	/// <summary>
	/// It acts only when the state is 1. Because it sets the state to 0 and stores the next due
	/// time, a second call in a row does nothing.
	/// </summary>
	public void GetBonus()
	{
		if(PlayerPrefs.GetInt("BonusEveryDateState") == 1)
		{
			notification.Start();
			if(Settings.LANG == "ENG")
			{
				notification.title = "Fifteen";
				notification.message = "Your 10 Hints Bonus Is Ready!!";
			}
			else if(Settings.LANG == "UA")
			{
				notification.title = "П*ятнадцять";
				notification.message = "Ваш боунс 10 натяків готовий!!";
			}
			else if(Settings.LANG == "RU")
			{
				notification.title = "Пятнадцать";
				notification.message = "Ваш бонус 10 советов готов!!";
			}
			DateTime nTime = DateTime.Now.AddDays(1);
			notification.setFireDate(nTime);
			notification.useLaunchData = true;
			notification.launchData = "push_bonus";
			notification.send();
			// ToString here and TryParse in PushNotifications both use the current culture, and
			// reading this value back depends on that.
			PlayerPrefs.SetString("BonusEveryDate", nTime.ToString());
			PlayerPrefs.SetInt("BonusEveryDateState", 0);
			// A missing HCNT reads as 0, so the first bonus leaves it at 10.
			PlayerPrefs.SetInt("HCNT", PlayerPrefs.GetInt("HCNT") + 10);
			
			TalrerenPluginManager.ShowToast("YOU GOT 10 HINTS",false);
		}
	}
}
