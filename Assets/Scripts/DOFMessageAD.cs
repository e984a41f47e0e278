/*
 * Forwards the game's native alerts and progress dialogs to the current Android activity by Java
 * method name, and asks it for the display language. The button the user presses comes back to
 * DOFMessageADManager by name. Off Android nothing is shown and getDisplayLanaguage gives null.
 */
using UnityEngine;

public class DOFMessageAD
{
	/// <summary>
	/// An alert with one button; the pressed button's text comes back as alertButtonClicked.
	/// </summary>
	public static void showAlert(string title, string message, string button) {
		Call("showAlert", title, message, button);
	}

	/// <summary>
	/// An alert with a positive and a negative button.
	/// </summary>
	public static void showAlert(string title, string message, string positiveButton, string negativeButton) {
		Call("showAlert", title, message, positiveButton, negativeButton);
	}

	public static void showProgressDialog(string title, string message) {
		Call("showProgressDialog", title, message);
	}

	public static void hideProgressDialog() {
		Call("hideProgressDialog");
	}

	public static string getDisplayLanaguage() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getDisplayLanguage");
				}
			}
		}
		return null;
	}

	static void Call(string method, params object[] args) {
		if (_platform == RuntimePlatform.Android) {
			DOFMessageADManager.Ensure();
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call(method, args);
				}
			}
		}
	}

	static RuntimePlatform _platform;

	static DOFMessageAD ()
	{
		_platform = Application.platform;
	}
}
