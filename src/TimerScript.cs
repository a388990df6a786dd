/*
 * Game clock shown on a TextMesh as mm:ss and refreshed about ten times a second. Elapsed time is
 * Time.time minus the start time minus the accumulated pause time. Disabling the object pauses the
 * clock and enabling it resumes.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour {
	public static TimerScript instance;

	TextMesh tm;
	
	bool IsStart;
	bool IsPause;

	float currentTime = 0;
	float startTime = 0;
	float startPauseTime = 0;
	float pauseTime = 0;

	public int TotalTimeInt;
	public string TotalTimeString;

	void Start () {
		instance = this;
		tm = GetComponent<TextMesh>();
		tm.text = "00:00";
	}

	void OnEnable()
	{
		instance = this;
		ResumeTimer ();
	}

	void OnDisable()
	{
		PauseTimer();
	}
	
	void Update () {
		if(IsPause){
			return;
		}
		if(!IsStart) return;
		// Limits text updates to about one every 0.1 s.
		if(Time.time - currentTime > 0.1){ 
			if(tm == null) tm = GetComponent<TextMesh>();
			tm.text = GetTimeStrig(Time.time - startTime - pauseTime);
			currentTime = Time.time;
		}
	}

	string GetTimeStrig(float time)
	{
		TotalTimeInt = (int)time;
		// For example, 754.8 s gives TotalTimeInt 754 and "12:34". Minutes do not wrap at 60, so
		// 3700 s shows "61:40".
		var sec = (int)(time%60);
		var min = (int)(time/60);
		TotalTimeString = string.Format("{0}:{1}", (min < 10 ? "0" + min : min.ToString()), (sec < 10 ? "0" + sec : sec.ToString()));
		return TotalTimeString;
	}

	public void StartTimer()
	{
		IsStart = true;
		startTime = Time.time;
		pauseTime = 0;
		startPauseTime = Time.time; // a pause still open counts from here
		currentTime = Time.time;
	}
	
	public void StopTimer()
	{
		IsStart = false;
	}

	public void PauseTimer()
	{
		// Before Start has found the TextMesh, pausing is skipped, so an OnDisable that comes
		// before Start does not count as a pause.
		if(tm == null) return;
		tm = GetComponent<TextMesh>();
		IsPause = true;
		startPauseTime = Time.time;
	}

	public void ResumeTimer()
	{
		IsPause = false;
		// startPauseTime stays 0 until a pause or StartTimer sets it, so a resume before either
		// adds nothing.
		if(startPauseTime != 0)
			pauseTime += Time.time - startPauseTime;
	}
}
