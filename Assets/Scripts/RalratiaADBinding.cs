/*
 * Forwards game requests for banners, an offer wall, gifts, store purchases, device details, push
 * consent, local notifications and login to the current Android activity, and returns whatever
 * that Java method returns. Every method checks the platform cached by the static constructor,
 * looks up UnityPlayer.currentActivity afresh, makes one call by Java method name, and disposes
 * both Java references when the using blocks end. Apart from that cached platform, no state is
 * kept between calls. Off Android nothing is called: value-returning methods give null, false, 0
 * or a fixed string, and void methods do nothing. Methods taking a GameObject send only its name
 * across.
 */
using UnityEngine;

/// <summary>
/// Has no instance members. The activity is looked up on every call rather than stored, so each
/// call reaches whichever activity is current at that moment.
/// </summary>
public class RalratiaADBinding
{
	/// <summary>
	/// The same adressid goes to both Java methods; show only decides whether showNewsBanner or
	/// hideNewsBanner is called.
	/// </summary>
	public static void showNewsBanner(bool show, int adressid) {
		if (_platform == RuntimePlatform.Android) {
			// The class wrapper is needed only to reach the static currentActivity field. Both
			// using blocks release their Java references as soon as the call returns, and every
			// method below repeats this pattern.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					if (show == true)
						jo.Call("showNewsBanner", adressid);
					else
						jo.Call("hideNewsBanner", adressid);
				}
			}
		}
	}

	/// <summary>
	/// Takes no id, unlike showNewsBanner, so the Java method receives no arguments.
	/// </summary>
	public static void hideAllNewsBanner() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("hideAllNewsBanner");
				}
			}
		}
	}
	
	/// <summary>
	/// bShow true calls showRalratiaLive and false calls hideRalratiaLive; there is no separate hide
	/// method in this class.
	/// </summary>
	public static void showRalratiaLive(bool bShow) {
		if (_platform != RuntimePlatform.Android)
			return;
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject ins = jo.GetStatic<AndroidJavaObject>("currentActivity"))	{
				if( bShow )	ins.Call("showRalratiaLive");
				else		ins.Call("hideRalratiaLive");
			}
		}
	}

	/// <summary>
	/// Only listener.name is passed to Java. On Android a null listener throws
	/// NullReferenceException before the Java call; off Android listener is never read.
	/// </summary>
	public static void requestRalratiaGift(GameObject listener) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("requestRalratiaGift", listener.name);
				}
			}
		}
	}

	/// <summary>
	/// Returns false off Android, so a caller cannot tell a disabled offer wall from a platform
	/// where the call is not made.
	/// </summary>
	public static bool getOfferwallEnabled() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<bool>("GetOfferwallEnabled");
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The string goes to the Java method unchanged and its result comes back as is. Off Android
	/// the result is null rather than the input, so callers must check for null before using it.
	/// </summary>
	public static string CPIValueToEncodeBase64(string strValue){
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ins = jo.GetStatic<AndroidJavaObject>("currentActivity")){
					return ins.Call<string>("CPIValueToEncodeBase64", strValue);
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Off Android this returns null, the same as CPIValueToEncodeBase64.
	/// </summary>
	public static string CPIValueToDecodeBase64(string strValue){
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ins = jo.GetStatic<AndroidJavaObject>("currentActivity")){
					return ins.Call<string>("CPIValueToDecodeBase64", strValue);
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Unlike the other purchase methods, this one passes a third argument, name, after payCode.
	/// </summary>
	public static void PopPurchaseTStore(GameObject listener, string payCode, string name) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("PopPurchaseTStore", listener.name, payCode, name);
				}
			}
		}
	}

	/// <summary>
	/// The Java method called is popPurchaseDlg, whose name differs from this method's name.
	/// </summary>
	public static void PopPurchaseGoogleStore(GameObject listener, string payCode) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("popPurchaseDlg", listener.name, payCode);
				}
			}
		}
	}

	/// <summary>
	/// Same shape as PopPurchaseGoogleStore, calling popPurchaseKT. Nothing is returned, so any
	/// outcome has to reach the game by another route.
	/// </summary>
	public static void PopPurchaseKTStore(GameObject listener, string payCode) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("popPurchaseKT", listener.name, payCode);
				}
			}
		}
	}

	/// <summary>
	/// Calls popPurchaseLGU with the listener's name and payCode.
	/// </summary>
	public static void PopPurchaseLGUStore(GameObject listener, string payCode) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("popPurchaseLGU", listener.name, payCode);
				}
			}
		}
	}

	/// <summary>
	/// Off Android this returns a fixed non-null string, so a null check alone will not show that
	/// no number was read.
	/// </summary>
	public static string getPhoneNumber() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getPhoneNumber");
				}
			}
		}
		
		return "01012345678";
	}
	
	/// <summary>
	/// Returns null off Android; getDeviceID, getMacAddress and getLanguage below follow the same
	/// rule.
	/// </summary>
	public static string getAndroidID() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getAndroidID");
				}
			}
		}
		
		return null;
	}
	
	public static string getDeviceID() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getDeviceID");
				}
			}
		}
		
		return null;
	}
	
	
	public static string getMacAddress() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getMacAddress");
				}
			}
		}
		
		return null;
	}
	
	public static string getLanguage() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("getLanguage");
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The flag is read from Java and written by setUserAcceptC2dm; this class keeps no copy of it.
	/// </summary>
	public static bool isUserAcceptC2dm() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<bool>("isUserAcceptC2dm");
				}
			}
		}
		
		return false;
	}
	
	public static void setUserAcceptC2dm(bool isAccept) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("setUserAcceptC2dm", isAccept);
				}
			}
		}
	}
	
	/// <summary>
	/// Call&lt;byte[]&gt; turns the returned Java byte array into a managed array. Off Android the
	/// result is null, so check it before reading Length.
	/// </summary>
	public static byte[] getRalratiaLiveID() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<byte[]>("getRalratiaLiveID");
				}
			}
		}

		return null;
	}
	
	public static byte[] getRalratiaLivePW() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<byte[]>("getRalratiaLivePW");
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns an int rather than a bool; off Android it is 0.
	/// </summary>
	public static int isRalratiaLiveLogined() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<int>("isRalratiaLiveLogined");
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Only listener.name crosses to Java, so the null rule of requestRalratiaGift applies here too.
	/// </summary>
	public static void requestRalratiaLiveLogin(GameObject listener) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("requestRalratiaLiveLogin", listener.name);
				}
			}
		}
	}
	
	public static void requestRalratiaLiveOpen(GameObject listener) {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("requestRalratiaLiveOpen");
				}
			}
		}
	}
	
	/// <summary>
	/// Calls the activity's GameExit; nothing on the managed side is shut down here.
	/// </summary>
	public static void GameExit() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("GameExit");
				}
			}
		}
	}
	
	/// <summary>
	/// bShow true calls showOfferButton and false calls hideOfferButton.
	/// </summary>
	public static void showOfferButton(bool bShow) {
		if (_platform != RuntimePlatform.Android)
			return;
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject ins = jo.GetStatic<AndroidJavaObject>("currentActivity"))	{
				if( bShow )	ins.Call("showOfferButton");
				else		ins.Call("hideOfferButton");
			}
		}
	}
	
	public static void ShowOfferScreen() {
		if (_platform != RuntimePlatform.Android)
			return;
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject ins = jo.GetStatic<AndroidJavaObject>("currentActivity"))	{
				ins.Call("ShowOfferScreen");
			}
		}
	}
	

	/// <summary>
	/// Unity finds the Java method by its name and by the Java types it derives from these
	/// arguments. Reordering a parameter or changing its type therefore changes which Java method
	/// is matched.
	/// </summary>
	public static void setLocalPushNotification( 
		int iPushID, string strTitle, string strSender, string strMessage, string strCallBackURL, int iSeconds)
	{
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("setLocalPushNotification", iPushID, strTitle, strSender, strMessage, strCallBackURL, iSeconds);
				}
			}
		}
	}
	
	/// <summary>
	/// Only iPushID is passed, so it is the sole value Java receives to decide which notification
	/// to cancel.
	/// </summary>
	public static void cancelLocalPushNotification(int iPushID)
	{
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("cancelLocalPushNotification", iPushID);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false off Android.
	/// </summary>
	public static bool isPremium()
	{
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<bool>("isPremium");
				}
			}
		}
				
		return false;
	}
	
	/// <summary>
	/// Reads targetPlatform from Java. Off Android it returns the fixed code "SK", so callers
	/// always get a non-null string.
	/// </summary>
	public static string platform() {
		if (_platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					return jo.Call<string>("targetPlatform");
				}
			}
		}
		return "SK";
	}

	/// <summary>
	/// Plain int constants rather than an enum, so they can be compared directly with integers
	/// parsed from callback strings.
	/// </summary>
	public const int HND_ERR_INIT			= 1999;
	public const int HND_ERR_AUTH			= 2000;
	public const int HND_ERR_ITEMINFO		= 2001;
	public const int HND_ERR_ITEMQUERY		= 2002;
	public const int HND_ERR_ITEMPURCHASE	= 2003;
	public const int HND_ERR_DATA			= 2005;
	public const int HND_ERR_NORMALTIMEOUT	= 2008;
	public const int HND_ERR_ETC			= 2010;

	public const int IAP_ACK_OK				= 1;
	public const int IAP_SAVE				= 2;

	/// <summary>
	/// RalratiaADListener.RalratiaLiveOnEvent uses these as case labels, so every value here must
	/// stay distinct or that switch will not compile.
	/// </summary>
	public const int LIVE_EVENT_LOGIN_START				= 0;
	public const int LIVE_EVENT_LOGIN_SUCCESS			= 1;
	public const int LIVE_PHONEBOOK_PROCESS_START		= 16;
	public const int LIVE_PHONEBOOK_PROCESS_SUCCESS		= 17;
	public const int LIVE_PHONEBOOK_PROCESS_END			= 32;
	public const int LIVE_ACTIVITY_START				= 256;
	public const int LIVE_ACTIVITY_END					= 257;

	/// <summary>
	/// Failure events are negative and success or progress events are zero or positive.
	/// </summary>
	public const int LIVE_EVENT_LOGIN_FAIL				= -1;
	public const int LIVE_EVENT_LOGIN_CANCEL			= -2;
	public const int LIVE_PHONEBOOK_PROCESS_FAIL		= -16;
	public const int LIVE_SERVER_UNAVAILABLE			= -0x1111;
	
	/// <summary>
	/// Set once by the static constructor, which runs before the first method of this class
	/// executes. Reading a const does not trigger it. Application.platform cannot change while the
	/// game runs, so one read is enough.
	/// </summary>
	static RuntimePlatform _platform;
	
	static RalratiaADBinding ()
	{
		_platform = Application.platform;
	}
}
