/*
 * Reads device and network details from the Android plugin class
 * com.talreren.androidplugins.MainActivity through static Java calls. Each getter starts from a
 * fixed default and replaces it with the Java result only when running on Android. On other
 * platforms no Java call is made and the default is returned unchanged.
 */
using UnityEngine;

public class TalrerenAnalyticManager : MonoBehaviour {

	public TalrerenAnalyticManager () {}

	public static string GetDeviceId () {
		string Id = "111111111";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			// The using block disposes the Java class handle after the call, so a new handle is
			// made on every call and nothing is cached between calls.
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Id = pm.CallStatic<string>("getDeviceId"); 
			} 
		}
		return Id;
	}
	
	public static string GetDeviceModel () {
		
		string Model = "22222222222";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Model = pm.CallStatic<string>("getDeviceModel"); 
			}
			
		}
		
		return Model;
	}
	
	public static string GetIpAddress ( bool useIPv4 = true ) {
		
		string IpAddress = "127.0.0.1";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				// useIPv4 is passed straight to the Java method, which picks the address family.
				IpAddress = pm.CallStatic<string>("getIPAddress",useIPv4); 
			}
			
		}
		
		return IpAddress;
	}
	
	public static void getUserLocationInfo () {
				
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				// No value is read back here, so the caller gets nothing from this call directly.
				pm.CallStatic("getIpCountryJSON");
			}
		}	
	}
	
	public static string GetLauncher () {
		
		string Launcher = "NO DATA";
		
		//If platform is Android
		if (Application.platform== RuntimePlatform.Android)
		{
			using (AndroidJavaClass pm = new AndroidJavaClass("com.talreren.androidplugins.MainActivity"))
			{
				Launcher = pm.CallStatic<string>("getLauncherData"); 
			}
		}
		
		return Launcher;
	}
}
