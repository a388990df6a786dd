/*
 * Builds the text of the win dialog once, when it appears. In timed games it passes the total time
 * to the all-time, month and week record setters. It posts each record to the server when that
 * record's post flag is 1, and picks a message by which new-record flag is set. Untimed games get
 * a plain success message. The text is in English, Ukrainian or Russian according to
 * Settings.LANG.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinDialogScript : MonoBehaviour {
	public Text ResultText;
	// Use this for initialization
	void Start () {
		// Stays empty if LANG is none of ENG, UA or RU.
		string res = "";
		if (Settings.IsTimeGame && TimerScript.instance) {
			Settings.SetMaxRating (TimerScript.instance.TotalTimeInt);
			Settings.SetMaxRatingMonth (TimerScript.instance.TotalTimeInt);
			Settings.SetMaxRatingWeek (TimerScript.instance.TotalTimeInt);

			if (StartConnectionScript.instance) {
				// Each record is posted only when its PlayerPrefs flag equals 1; a missing key
				// reads as 0, so nothing is posted.
				if (PlayerPrefs.GetInt ("POST_RAITING_MAX") == 1) {
					StartConnectionScript.instance.PostMaxRaiting (Settings.GetMaxRating ());
				}

				if (PlayerPrefs.GetInt ("POST_RAITING_MONTH_MAX") == 1) {
					StartConnectionScript.instance.PostMaxMonthRaiting (Settings.GetMaxRatingMonth ());
				}

				if (PlayerPrefs.GetInt ("POST_RAITING_WEEK_MAX") == 1) {
					StartConnectionScript.instance.PostMaxWeekRaiting (Settings.GetMaxRatingWeek ());
				}
			}

			string time = TimerScript.instance.TotalTimeString;

			print ("Time: " + time);

			// Flags are checked in priority order: an all-time record comes before a month record,
			// which comes before a week record, and only one message is shown.
			if (PlayerPrefs.GetInt ("NEW_RAITING_MAX") == 1) {
				if (Settings.LANG == "ENG") {
					res = string.Format ("Congratulation\r\nYou have a new recod\r\n{0}", time);
				} else if (Settings.LANG == "UA") {
					res = string.Format ("Вiтання\r\nУ Вас новий рекорд\r\n{0}", time);
				} else if (Settings.LANG == "RU") {
					res = string.Format ("Поздравляем\r\nУ Вас новый рекорд\r\n{0}", time);
				}
			} else if (PlayerPrefs.GetInt ("NEW_RAITING_MONTH_MAX") == 1) {
				if (Settings.LANG == "ENG") {
					res = string.Format ("Congratulation\r\nYou have a new Month recod\r\n{0}", time);
				} else if (Settings.LANG == "UA") {
					res = string.Format ("Вiтання\r\nУ Вас новий рекорд Мiсяця\r\n{0}", time);
				} else if (Settings.LANG == "RU") {
					res = string.Format ("Поздравляем\r\nУ Вас новый рекорд Месяца\r\n{0}", time);
				}
			}else if (PlayerPrefs.GetInt ("NEW_RAITING_WEEK_MAX") == 1) {
				if (Settings.LANG == "ENG") {
					res = string.Format ("Congratulation\r\nYou have a new Week recod\r\n{0}", time);
				} else if (Settings.LANG == "UA") {
					res = string.Format ("Вiтання\r\nУ Вас новий рекорд Тижня\r\n{0}", time);
				} else if (Settings.LANG == "RU") {
					res = string.Format ("Поздравляем\r\nУ Вас новый рекорд Недели\r\n{0}", time);
				}
			} 
		
			else {
				if (Settings.LANG == "ENG") {
					res=string.Format("Congratulation\r\nYour time\r\n{0}",time);
				}else if (Settings.LANG == "UA") {
					res=string.Format("Вiтання\r\nВаш час\r\n{0}",time);
				}else if (Settings.LANG == "RU") {
					res=string.Format("Поздравляем\r\nВаше время\r\n{0}",time);
				}
			}

			// All three new-record flags are cleared after the message is chosen, so a later win
			// shows a new-record text only if they are set to 1 again.
			PlayerPrefs.SetInt ("NEW_RAITING_MAX", 0);
			PlayerPrefs.SetInt ("NEW_RAITING_WEEK_MAX", 0);
			PlayerPrefs.SetInt ("NEW_RAITING_MONTH_MAX", 0);

		} else {
			if (Settings.LANG == "ENG") {
				res = string.Format ("Congratulation\r\nYou done successfully!");
			} else if (Settings.LANG == "UA") {
				res = string.Format ("Вiтаємо\r\nВи успiшно зiбрали солiтер!");
			} else if (Settings.LANG == "RU") {
				res = string.Format ("Поздравляем\r\nВы успешно собрали пасьянс!");
			}
		}


		ResultText.text = res;

	}

	void Update() {

	}

}
