/*
 * Writes one of the three stored best results into a UI Text as minutes and seconds. The result is
 * all-time, month or week, picked by the first true flag in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxRaitingsScript : MonoBehaviour {

	public bool IsMaxRaiting;
	public bool IsMaxRaitingMonth;
	public bool IsMaxRaitingWeek;

	// Use this for initialization
	void Start () {
		if (IsMaxRaiting) {
			GetComponent<Text>().text = GetTimeFromSeconds(Settings.GetMaxRating());
		} else if (IsMaxRaitingMonth) {
			GetComponent<Text>().text = GetTimeFromSeconds(Settings.GetMaxRatingMonth());
		} else if (IsMaxRaitingWeek) {
			GetComponent<Text>().text = GetTimeFromSeconds(Settings.GetMaxRatingWeek());
		}
	}

	/// <summary>
	/// Formats seconds as zero-padded mm:ss. For example, 125 gives 2 minutes and 5 seconds, shown
	/// as 02:05. Minutes are not capped, so 6000 shows as 100:00. The value 32767 shows a localized
	/// no-result message instead.
	/// </summary>
	private string GetTimeFromSeconds(int time) {
		if (time == 32767) {
			if (Settings.LANG == "ENG") {
				return "No result";
			} else if (Settings.LANG == "UA") {
				return "Немає результату";
			} else if (Settings.LANG == "RU") {
				return "Нет результата";
			}
		}
		int seconds = time % 60;
		int minutes = time / 60;

		return string.Format("{0}:{1}", minutes < 10 ? "0" + minutes : "" + minutes, seconds < 10 ? "0" + seconds : "" + seconds);
	}

}
