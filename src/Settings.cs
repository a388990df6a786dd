/*
 * Static store of game options, UI strings and player statistics, nearly all kept in PlayerPrefs
 * under short keys. The rating methods keep a best result overall, per month and per week, where
 * smaller is better. An unset record reads as 32767, so any first result beats it. Month and week
 * records reset when the period number changes. The period comes from a stored value when
 * PRIMARY_CODE exists, and otherwise from the UTC clock shifted back twelve hours. The score is
 * stored encoded as score*4+12 under ULPB.
 */
using UnityEngine;
using System;
using System.Globalization;

public class Settings : MonoBehaviour
{
    #region Setting sound and musick

    public static bool IsTesting = false;
	public static bool IsCardSound;
	public static bool IsMusic;

	public static float CardSoundVolume = 1.0f;
	public static float MusicVolume = 1.0f;

	#endregion Setting sound and musick

	public static bool IsTimeGame = true;

	public static string LANG = "ENG";

	public static string ACCEPT_BUTTON = "OK";
	public static string CANCEL_BUTTON = "Cancel";

	public static string CONNECT_TO_SERVER = "Connecting to server...";
	public static string CONNECT_TO_ROOM = "Connecting to room...";
	public static string ERROR_CONNECT_TO_SERVER = "Can't connect to server\r\nCheck Internet Connection";
	public static string ERROR_CONNECT_TO_ROOM = "Can't connect to room";

	public static string NO_INTERNET = "Check Internet connection!";
	public static string CONNECT_TO_GAME_SERVER = "Connecting to game...";

	public static string FIFTEEN_TITLE = "Fifteen Solitaire";
	public static string FB_LOGIN_SUCCESS = "Facebook Login Success";
	public static string REGISTER_SUCCESS = "Registration Success";
	public static string FB_REGISTER_PRIZE = "You пgot 100 Hints for Facebook registration";
	public static string LOGIN_TITLE = "Login Empty";
	public static string EMPTY_LOGIN_MESSAGE = "Login can't be empty\nPlease, enter login";
	public static string TO_LONG_LOGIN_MESSAGE = "Login is too long\nPlease, select shorter login";

	internal static void SetTotalWins(int count) 
	{
		PlayerPrefs.SetInt ("UTW", count);
	}
	
	internal static int GetTotalWins() 
	{
		return PlayerPrefs.GetInt ("UTW", 0);
	}
	
	internal static void SetTotalLoses(int count) 
	{
		PlayerPrefs.SetInt ("UTL", count);
	}
	
	internal static int GetTotalLoses() 
	{
		return PlayerPrefs.GetInt ("UTL", 0);
	}

	public static void SetMaxRating(int count)
	{
		// Lower is better. With no record, GetMaxRating returns 32767, so for example a count of
		// 120 is saved and both the NEW and POST flags are raised.
		if (count < GetMaxRating ()) {
			print ("RAITING_MAX:" + count);
			PlayerPrefs.SetInt ("RAITING_MAX", count);
			PlayerPrefs.SetInt ("NEW_RAITING_MAX", 1);
			PlayerPrefs.SetInt ("POST_RAITING_MAX", 1);
		}
	}

	public static int GetMaxRating()
	{
		// A stored 0 doubles as the unset value and maps to 32767.
		if (PlayerPrefs.GetInt ("RAITING_MAX") == 0)
			return 32767;
		return PlayerPrefs.GetInt ("RAITING_MAX");
	}

	public static int GetMonthNumber()
	{
        // When PRIMARY_CODE exists, the month is the CURRENT_MONTH_NUMBER written by
        // SetMonthNumber, defaulting to 0.
        if(PlayerPrefs.HasKey("PRIMARY_CODE"))
            return PlayerPrefs.GetInt("CURRENT_MONTH_NUMBER", 0);
            

        DateTimeFormatInfo dfi = DateTimeFormatInfo.CurrentInfo;
		Calendar cal = dfi.Calendar;
		// Shifting UTC back twelve hours moves the rollover, so 05:00 UTC on the 1st still counts
		// as the previous month.
		return cal.GetMonth(DateTime.UtcNow.AddHours(-12));
	}

	public static void SetMonthNumber(int count)
	{
		// A change of month clears the monthly record and its POST flag but leaves
		// NEW_RAITING_MONTH_MAX as it is.
		if (PlayerPrefs.GetInt ("CURRENT_MONTH_NUMBER") != count) 
		{
			PlayerPrefs.SetInt ("CURRENT_MONTH_NUMBER", count);
			PlayerPrefs.SetInt ("RAITING_MONTH_MAX", 0);
			PlayerPrefs.SetInt ("POST_RAITING_MONTH_MAX", 0);
		}
	}

	public static void SetMaxRatingMonth(int count)
	{
		if (count < GetMaxRatingMonth ()) {
			print ("RAITING_MONTH_MAX:" + count);
			PlayerPrefs.SetInt ("RAITING_MONTH_MAX", count);
			PlayerPrefs.SetInt ("NEW_RAITING_MONTH_MAX", 1);
			PlayerPrefs.SetInt ("POST_RAITING_MONTH_MAX", 1);
		}
	}

	public static int GetMaxRatingMonth()
	{
		// MONTH_NUMBER records which month the stored monthly record belongs to, separately from
		// CURRENT_MONTH_NUMBER.
		if(!PlayerPrefs.HasKey("MONTH_NUMBER"))
			PlayerPrefs.SetInt("MONTH_NUMBER", GetMonthNumber());
		if (PlayerPrefs.GetInt ("MONTH_NUMBER") == GetMonthNumber()) {
			if (PlayerPrefs.GetInt ("RAITING_MONTH_MAX") == 0)
				return 32767;
			return PlayerPrefs.GetInt ("RAITING_MONTH_MAX");
		} else {
			// A new month found here wipes the record and both flags and reports that there is no
			// record.
			PlayerPrefs.SetInt("MONTH_NUMBER", GetMonthNumber());
			PlayerPrefs.SetInt ("RAITING_MONTH_MAX", 0);
			PlayerPrefs.SetInt ("NEW_RAITING_MONTH_MAX", 0);
			PlayerPrefs.SetInt ("POST_RAITING_MONTH_MAX", 0);
			return 32767;
		}
	}

	static int GetWeekNumber ()
	{
    if(PlayerPrefs.HasKey("PRIMARY_CODE"))
         return PlayerPrefs.GetInt("CURRENT_WEEK_NUMBER", 0);
     
		DateTimeFormatInfo dfi = DateTimeFormatInfo.CurrentInfo;
		Calendar cal = dfi.Calendar;
		// Weeks start on Monday, and week 1 is the week containing January 1.
		return cal.GetWeekOfYear(DateTime.UtcNow.AddHours(-12), CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

	public static void SetWeekNumber(int count)
	{
		if (PlayerPrefs.GetInt ("CURRENT_WEEK_NUMBER") != count)
		{
			PlayerPrefs.SetInt ("CURRENT_WEEK_NUMBER", count);
			PlayerPrefs.SetInt ("RAITING_WEEK_MAX", 0);
			PlayerPrefs.SetInt ("POST_RAITING_WEEK_MAX", 0);
		}
	}

	public static void SetMaxRatingWeek(int count)
	{
		if (count < GetMaxRatingWeek ()) {
			print ("RAITING_WEEK_MAX:" + count);
			PlayerPrefs.SetInt("RAITING_WEEK_MAX", count);
			PlayerPrefs.SetInt ("NEW_RAITING_WEEK_MAX", 1);
			PlayerPrefs.SetInt ("POST_RAITING_WEEK_MAX", 1);
		}
	}

	public static int GetMaxRatingWeek()
	{
		// Same reset logic as the monthly record, keyed on WEEK_NUMBER.
		if(!PlayerPrefs.HasKey("WEEK_NUMBER"))
			PlayerPrefs.SetInt("WEEK_NUMBER", GetWeekNumber());
		if (PlayerPrefs.GetInt ("WEEK_NUMBER") == GetWeekNumber()) {
			if (PlayerPrefs.GetInt ("RAITING_WEEK_MAX") == 0)
				return 32767;
			return PlayerPrefs.GetInt ("RAITING_WEEK_MAX");
		} else {
			PlayerPrefs.SetInt("WEEK_NUMBER", GetWeekNumber());
			PlayerPrefs.SetInt ("RAITING_WEEK_MAX", 0);
			PlayerPrefs.SetInt ("NEW_RAITING_WEEK_MAX", 0);
			PlayerPrefs.SetInt ("POST_RAITING_WEEK_MAX", 0);
			return 32767;
		}
	}
	
	public static void SetScoreLevel(int score)
	{	
		// For example, a score of 3000 is stored as 12012.
		PlayerPrefs.SetInt("ULPB", score*4 + 12);
		// score/1000 is integer division before Log. 3000 gives Log(3,2)≈1.58, truncated to 1,
		// plus 1 = level 2, and 8000 gives 3+1 = 4. Scores under 1000 are forced to level 0.
		int level = (int)Mathf.Log(score/1000,2) + 1;
		if(score < 1000)
			level = 0;
		PlayerPrefs.SetInt("UCL", level);
		print("Current Level: " + level);
	}

	public static void SetScore(int score)
	{		
		int curScore = 0;
		// Decodes the stored value, adds a tenth of the new points and re-encodes. Integer
		// division means a score under 10 adds nothing. For example, stored 12012 (3000) plus 250
		// gives 3025, stored as 12112.
		if(PlayerPrefs.HasKey("ULPB"))
			curScore = (PlayerPrefs.GetInt("ULPB") - 12)/4;	
		curScore += score/10;
		PlayerPrefs.SetInt("ULPB", curScore*4+12);
	}

	public static int GetScore()
	{
		// With no ULPB key this returns (0-12)/4 = -3.
		return (PlayerPrefs.GetInt("ULPB") - 12)/4;
	}

	public void SetCountLoses() 
	{
	}

    internal static void LoseGame()
    {
        // A missing key reads as 0, so the first loss stores 1.
        PlayerPrefs.SetInt("CLGMS", PlayerPrefs.GetInt("CLGMS") + 1);
    }

    internal static int LoseGameCount()
    {
        return PlayerPrefs.GetInt("CLGMS");
    }
    
    internal static void WinGame()
    {
        PlayerPrefs.SetInt("CWGMS", PlayerPrefs.GetInt("CWGMS") + 1);
    }

    internal static int WinGameCount()
    {
        return PlayerPrefs.GetInt("CWGMS");
    }
}
