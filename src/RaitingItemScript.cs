/*
 * Fills one leaderboard row with the login, the score and an avatar downloaded in a coroutine. A
 * score of "infinity" is replaced by a localized no-result message.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class RaitingItemScript : MonoBehaviour {

	public Text Login;
	public Text Score;
	public Image Avatar;

	public void SetItem(string Login, string Score, string FBCode) {
		this.Login.text = Login;
		if (Score == "infinity") {
			if (Settings.LANG == "ENG") {
				Score = "No result";
			} else if (Settings.LANG == "UA") {
				Score = "Немає результату";
			} else if (Settings.LANG == "RU") {
				Score = "Нет результата";
			}
		}
		this.Score.text = Score;
		SetAvatar(FBCode);
	}

	public void SetAvatar(string FBCode)
	{
		// An empty code leaves the current avatar. A code starting with fb_ loads from a second
		// avatar host instead of the Facebook picture URL.
		if (FBCode != string.Empty)
		{
			string avatarLink = string.Format("http://graph.facebook.com/{0}/picture?type=large&width=200&height=200", FBCode);
			if (FBCode.StartsWith("fb_"))
			{
				avatarLink = string.Format("http://avatars.example/farkle/avatars/{0}.png", FBCode);
			}
			StartCoroutine(LoadAvatar(avatarLink));
		}
	}
	
	IEnumerator LoadAvatar(string avatarLink)
	{
		WWW www = new WWW(avatarLink);
		yield return www;	
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null; // each read of www.texture makes a new texture
		// A failed download gives null. Images 150 pixels wide or narrower are skipped, so a
		// 200-pixel picture is shown but a 100-pixel one is not.
		if (texture != null && texture.width > 150) 
		{ 
			Avatar.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}
}
