/*
 * Checks the typed login before registering it, and passes Facebook login requests on to
 * FacebookManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterScript : MonoBehaviour
{
	public GameObject OkDialogPrefab;
	public InputField LoginText;

	/// <summary>
	/// The trimmed length must be 1 to 11, or an OK dialog explains the problem. The untrimmed text
	/// is what gets sent, so "  bob " passes with length 3 but is sent with its spaces. Nothing
	/// happens if no StartConnectionScript instance exists.
	/// </summary>
	public void LoginButtonClick()
	{
		string login = LoginText.text;
		if(login.Trim().Length == 0)
		{
			GameObject obj = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
			obj.GetComponent<OkDialogScript>().SetTitle(Settings.LOGIN_TITLE);
			obj.GetComponent<OkDialogScript>().SetMessage(Settings.EMPTY_LOGIN_MESSAGE);
			obj.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
		}
		else if(login.Trim().Length >= 12)
		{
			GameObject obj = (GameObject)Instantiate(OkDialogPrefab, new Vector3(0, 0, -5.0f), Quaternion.identity);
			obj.GetComponent<OkDialogScript>().SetTitle(Settings.LOGIN_TITLE);
			obj.GetComponent<OkDialogScript>().SetMessage(Settings.TO_LONG_LOGIN_MESSAGE);
			obj.GetComponent<OkDialogScript>().SetButtonTitle(Settings.ACCEPT_BUTTON);
		}
		else
		{
			if(StartConnectionScript.instance)
				StartConnectionScript.instance.LoginRegister(login);
		}
	}

	public void FacebookLogin()
	{
		if(FacebookManager.instance)
			FacebookManager.instance.SetInit();
	}
}
