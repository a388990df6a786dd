using UnityEngine;

public class TalrerenAnalyticManager : MonoBehaviour {

	public TalrerenAnalyticManager () {}

	public static string GetDeviceId () {
		string Id = "111111111";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Id = pm.CallStatic<string>("getDeviceId"); 
			} 
		}
		return Id;
	}
	
	public static string GetDeviceModel () {
		
		string Id = "22222222222";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Id = pm.CallStatic<string>("getDeviceModel"); 
			}
			
		}
		
		return Id;
	}
	
	public static string GetIpAddress ( bool useIPv4 = true ) {
		
		string Id = "127.0.0.1";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Id = pm.CallStatic<string>("getIPAddress",useIPv4); 
			}
			
		}
		
		return Id;
	}
	
	public static void getUserLocationInfo () {
				
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				pm.CallStatic("getIpCountryJSON");
			}
		}	
	}
	
	public static string GetLauncher () {
		
		string Id = "NO DATA";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Id = pm.CallStatic<string>("getLauncherData"); 
			}
		}
		
		return Id;
	}
}
