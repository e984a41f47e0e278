/*
 * Declares the entry points of an iOS native plugin for language, device checks, news banners, a
 * live view, profile upload, notifications, purchases and game name. Each one also has a managed
 * wrapper for game code to call. The wrappers call none of the extern functions:
 * getCurrentLanguage returns null, checkDevice returns 0, getDeviceUUID reads Unity's SystemInfo,
 * and the rest return without doing anything. Wrappers therefore behave the same on every
 * platform, while calling an extern directly works only where its native symbol is linked into the
 * app.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class RalratiaBinding
{
	/// <summary>
	/// "__Internal" means the symbol is looked up in the app binary itself rather than in a
	/// separate library. Any call on a build without that symbol fails when it is made.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern string _getCurrentLanguage();

	[DllImport ("__Internal")]
	public static extern string _getDeviceUUID();

	[DllImport ("__Internal")]
	public static extern int _checkDevice();

	/// <summary>
	/// Both enum arguments cross to native code as their integer values.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern void _createNewsBanner(int newsID, string local, GVDirection direction, GVAppType appType);

	[DllImport ("__Internal")]
	public static extern void _showNewsBanner(bool show);

	[DllImport ("__Internal")]
	public static extern void _destroyNewsBanner();
	
	[DllImport ("__Internal")]
	public static extern void _createLive(int liveID, float x, float y, GVAppType appType);
	
	[DllImport ("__Internal")]
	public static extern void _showLive(bool show);
	
	[DllImport ("__Internal")]
	public static extern void _destroyLive();

	/// <summary>
	/// port is a ushort, so it ranges from 0 to 65535.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern void _sendProfileData(string host, ushort port, int gameID, int appType);
	
	[DllImport ("__Internal")]
	public static extern void _registerNotification();
	
	/// <summary>
	/// seconds is a uint, so a negative delay cannot be passed. The push id here is a string,
	/// unlike the int id used by RalratiaADBinding.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern void _registerLocalPush(string message, uint seconds, string pushId);
	
	[DllImport ("__Internal")]
	public static extern void _deleteLocalPush(string pushId);
	
	[DllImport ("__Internal")]
	public static extern void _deleteAllLocalPush();

	[DllImport ("__Internal")]
	public static extern void _resetNotification();

	[DllImport ("__Internal")]
	public static extern void _initPurchases();

	[DllImport ("__Internal")]
	public static extern void _addPurchasesItem( int itemSeq, string itemID );

	[DllImport ("__Internal")]
	public static extern void _requestProductData( int iItem );

	[DllImport ("__Internal")]
	public static extern void _SetGameName(string gameName, string mailAddr);

	/// <summary>
	/// Up is 0 and Down is 1. Native code receives these numbers, so reordering the members changes
	/// what it gets.
	/// </summary>
	public enum GVDirection
	{
		Up,
		Down
	}
	
	/// <summary>
	/// Portrait is 0 and Landscape is 1, under the same ordering rule.
	/// </summary>
	public enum GVAppType
	{
		Portrait,
		Landscape
	}

	public static string getCurrentLanguage()
	{
		return null;
	}

	public static int checkDevice()
	{
		return 0;
	}

	/// <summary>
	/// Comes from Unity's SystemInfo.deviceUniqueIdentifier, not from the native _getDeviceUUID
	/// declared above.
	/// </summary>
	public static string getDeviceUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static void createNewsBanner(int newsID, GVDirection direction)
	{
	}

	public static void showNewsBanner(bool show) 
	{
	}

	public static void destoryNewsBanner()
	{
	}	

	public static void createLive(int liveID, float x, float y)
	{
	}
	
	public static void showLive(bool show)
	{
	}

	public static void destoryLive()
	{
	}	

	public static void sendProfileData(string host, ushort port, int gameID, int Sale_Code)
	{
	}

	public static void registerNotification()
	{
	}
	
	public static void registerLocalPush(string message, uint seconds, string pushId)
	{
	}

	public static void deleteLocalPush(string pushID)
	{
	}

	public static void deleteAllLocalPush()
	{
	}

	public static void resetNotification()
	{
	}

	public static void initPurchases()
	{
	}

	public static void addPurchasesItem( int iItemSeq, string strItemID )
	{
	}

	public static void requestProductData( int iItem )
	{
	}	

	public static void initCrashReport(string strGameName, string strMailAddr)
	{
	}
}
