/*
 * Stand-in for the phone: AndroidJavaClass/AndroidJavaObject reach the activity stand-in
 * (UnityPlayer.currentActivity), whose Java methods are looked up by name in PhoneActivity.Methods.
 * Device answers come from settings (PHONE_NUMBER, PHONE_DEVICE_ID, PHONE_ANDROID_ID, PHONE_STORE,
 * PHONE_PREMIUM, PHONE_LANGUAGE); alerts, progress dialogs and the web view are printed; a store's
 * payment dialog always answers unpaid (cancelled); any other method is printed as
 * "[phone] name(args)" and answers the default value. UnitySendMessage hands an answer back to a game object by name, as the Java
 * side of the phone does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PhoneActivity
	{
		static string Setting(string name, string fallback)
		{
			return Environment.GetEnvironmentVariable(name) ?? fallback;
		}

		/// <summary>The activity's Java methods by name; a later entry replaces an earlier one.</summary>
		public static readonly Dictionary<string, Func<object[], object>> Methods = new Dictionary<string, Func<object[], object>>
		{
			{ "getPhoneNumber", a => Setting("PHONE_NUMBER", "01000000000") },
			{ "getDeviceID", a => Setting("PHONE_DEVICE_ID", SystemInfo.deviceUniqueIdentifier) },
			{ "getAndroidID", a => Setting("PHONE_ANDROID_ID", SystemInfo.deviceUniqueIdentifier) },
			{ "getMacAddress", a => Setting("PHONE_MAC", "00:00:00:00:00:00") },
			{ "targetPlatform", a => Setting("PHONE_STORE", "SK") },
			{ "isPremium", a => Setting("PHONE_PREMIUM", "false") == "true" },
			{ "getLanguage", a => Setting("PHONE_LANGUAGE", "en") },
			{ "getDisplayLanguage", a => Setting("PHONE_LANGUAGE", "en") },
			{ "showAlert", ShowAlert },
			{ "showProgressDialog", a => Print("[progress] " + a[0] + ": " + a[1]) },
			{ "hideProgressDialog", a => Print("[progress] hidden") },
			{ "openWebView", a => Print("[web] " + a[0]) },
			{ "closeWebView", a => Print("[web] closed") },
			{ "webViewBack", a => Print("[web] back") },
			{ "requestRalratiaGift", RequestGift },
			{ "PopPurchaseTStore", a => Unpaid(a, "onDlgPurchaseCancel", "cancelled") },
			{ "popPurchaseDlg", a => Unpaid(a, "onRequestPurchaseCallback", "-1,cancelled") },
			{ "popPurchaseLGU", a => Unpaid(a, "onLGUPurchaseCancel", "") },
			{ "popPurchaseKT", a => Unpaid(a, "OnKTError", "I001,cancelled") },
			{ "webViewResult", a => Print("[web] result " + a[0] + ": " + a[1]) },
			{ "webViewFailure", a => Print("[web] failure " + a[0] + ": " + a[1] + " " + a[2]) },
			{ "isUserAcceptC2dm", a => pushAccepted },
			{ "setUserAcceptC2dm", a => { pushAccepted = (bool)a[0]; return Print("[phone] push notifications " + (pushAccepted ? "on" : "off")); } },
		};

		/// <summary>The buttons of the alert shown and not yet answered; null when none is open.</summary>
		public static string[] OpenAlert { get; private set; }

		static bool pushAccepted;

		/// <summary>The text of the last alert shown.</summary>
		public static string AlertText { get; private set; }

		internal static void Reset()
		{
			OpenAlert = null;
			AlertText = null;
			pushAccepted = false;
			giftGiven = false;
		}

		/// <summary>
		/// The offer wall's gift check: the gift waiting in the setting PHONE_GIFT ("VC1=runes|VC2=gold")
		/// is given once; with none the check fails.
		/// </summary>
		static object RequestGift(object[] args)
		{
			string gift = Setting("PHONE_GIFT", "");
			if (gift == "" || giftGiven)
				UnitySendMessage(args[0].ToString(), "onGetGiftFailed", "no gift");
			else
				UnitySendMessage(args[0].ToString(), "onGetGift", gift);
			giftGiven = gift != "";
			return Print("[phone] gift check: " + (gift == "" ? "none" : gift));
		}

		static bool giftGiven;

		/// <summary>A store's payment dialog: the person never pays here, so it answers cancelled.</summary>
		static object Unpaid(object[] args, string callback, string answer)
		{
			Print("[store] payment asked for " + string.Join(" ", args.Skip(1)) + ": not paid");
			UnitySendMessage(args[0].ToString(), callback, answer);
			return null;
		}

		static object Print(string line)
		{
			Console.WriteLine(line);
			return null;
		}

		static object ShowAlert(object[] args)
		{
			OpenAlert = args.Skip(2).Select(a => a.ToString()).ToArray();
			AlertText = args[1].ToString();
			return Print("[alert] " + args[0] + ": " + args[1] + " " + string.Join(" ", OpenAlert.Select(b => "[" + b + "]")));
		}

		/// <summary>
		/// Answers the open alert as the user would: a button's text presses it, an empty text
		/// cancels the alert (the back key). The answer goes to DOFMessageADManager by name.
		/// </summary>
		public static bool AnswerAlert(string button)
		{
			if (OpenAlert == null || (button != "" && !OpenAlert.Contains(button)))
			{
				Console.WriteLine("[alert] no open alert has the button '" + button + "'");
				return false;
			}
			OpenAlert = null;
			if (button == "")
				UnitySendMessage("DOFMessageADManager", "alertCancelled", "");
			else
				UnitySendMessage("DOFMessageADManager", "alertButtonClicked", button);
			return true;
		}

		internal static object Call(string method, object[] args)
		{
			Func<object[], object> f;
			if (Methods.TryGetValue(method, out f))
				return f(args);
			Console.WriteLine("[phone] " + method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
			return null;
		}

		/// <summary>Delivers a message to the named object on the main thread, as UnityPlayer.UnitySendMessage does.</summary>
		public static void UnitySendMessage(string objectName, string method, string message)
		{
			PlayerLoop.RunOnMainThread(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go == null)
					Debug.LogError("UnitySendMessage: no object " + objectName);
				else
					go.SendMessage(method, message);
			});
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			PhoneActivity.Call(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(PhoneActivity.Call(methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(fieldName);
			return Convert<T>(PhoneActivity.Call(fieldName, new object[0]));
		}

		public T Get<T>(string fieldName)
		{
			return GetStatic<T>(fieldName);
		}

		static T Convert<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Only here so that the namespace the game imports exists.</summary>
	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}
}
