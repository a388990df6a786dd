/*
 * Reads the Graph API's answer to the profile request into the fields FacebookManager registers
 * with: id, first_name, last_name, email, gender and picture (its URL). A missing field reads "".
 */
using System.Collections.Generic;
using Facebook.MiniJSON;

public static class FacebookUtil {

	public static Dictionary<string, string> DeserializeJSONProfileFull(string json) {
		var profile = Json.Deserialize (json) as Dictionary<string, object>;
		var result = new Dictionary<string, string> ();
		foreach (string key in new[] { "id", "first_name", "last_name", "email", "gender" }) {
			object value;
			result [key] = profile.TryGetValue (key, out value) ? value.ToString () : "";
		}
		object picture;
		result ["picture"] = "";
		if (profile.TryGetValue ("picture", out picture)) {
			var data = ((Dictionary<string, object>)picture) ["data"] as Dictionary<string, object>;
			result ["picture"] = data ["url"].ToString ();
		}
		return result;
	}
}
