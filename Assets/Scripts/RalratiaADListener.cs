/*
 * Receives callbacks from the native side, each as a single string argument, and writes them to
 * the Unity log. Most handlers split the string on commas and log its first two fields.
 * onRequestPurchaseCallback also parses both fields as integers, and RalratiaLiveOnEvent parses one
 * integer and matches it against RalratiaADBinding's live-event constants. The object survives
 * scene loads, and no state is kept between callbacks.
 */
using UnityEngine;
using Ralratia;
using System;

public class RalratiaADListener : MonoBehaviour, IRalratiaADListener
{
	/// <summary>
	/// Keeping this GameObject across scene changes means a name handed to RalratiaADBinding earlier
	/// still refers to a live object.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public void onItemQueryComplete(string arg)
    {
    	// Split keeps empty fields, so "5," gives ["5", ""]. An argument with no comma gives a
    	// one-element array, and reading stringList[1] then throws IndexOutOfRangeException. Every
    	// two-field handler below has the same rule.
    	string[] stringList = arg.Split( new char[]{','} );
    	
        Debug.Log( string.Format( "[UNITY] onItemQueryComplete - event : {0}. checkCode : {1}", 
                                  stringList[0], stringList[1] ) );
    }
    
    public void onItemPurchaseComplete(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
    
        Debug.Log( string.Format("[UNITY] onItemPurchaseComplete - event : {0}. checkCode : {1}", 
                                 stringList[0], stringList[1] ) );

	}
    
    public void onError(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
    
        Debug.Log( string.Format( "[UNITY] onError - errorCode : {0}. subErrorCode : {1}", 
                                  stringList[0], stringList[1] ) );
    }
    
    public void onDlgError(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
		
        Debug.Log( string.Format( "[UNITY] onDlgError - errorCode : {0}. subErrorCode : {1}", 
								  stringList[0], stringList[1] ) );
    }
    
    public void onDlgPurchaseCancel(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
		
        Debug.Log( string.Format( "[UNITY] onDlgPurchaseCancel - errorCode : {0}. subErrorCode : {1}", 
								  stringList[0], stringList[1] ) );
    }

	/// <summary>
	/// Logs under the onItemQueryComplete label, so its lines look the same as that handler's.
	/// </summary>
	public void onLGUQueryComplete(string arg)
    {
    	string[] stringList = arg.Split( new char[]{','} );
    	
        Debug.Log( string.Format( "[UNITY] onItemQueryComplete - event : {0}. checkCode : {1}", 
                                  stringList[0], stringList[1] ) );
    }
    
    public void onLGUPurchaseComplete(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
    
        Debug.Log( string.Format("[UNITY] lguIABonItemPurchaseComplete - event : {0}. checkCode : {1}", 
                                 stringList[0], stringList[1] ) );

	}
    
    public void onLGUPurchaseError(string arg)
    {
		string[] stringList = arg.Split( new char[]{','} );
    
        Debug.Log( string.Format( "[UNITY] lguIABonError - resultCode : {0}. status : {1}", 
                                  stringList[0], stringList[1] ) );
    }
    
    /// <summary>
    /// Reads nothing from arg and logs a fixed message.
    /// </summary>
    public void onLGUPurchaseCancel(string arg)
    {
        Debug.Log( "[UNITY] lguIABonDlgPurchaseCancel" );
    }

    public void onPurchaseChange( string arg )
	{
		string[] stringList = arg.Split( new char[]{','} );
		Debug.Log( string.Format( "[UNITY] onPurchaseChange - event : {0}. payCode : {1}", stringList[0], stringList[1] ) );
	}

	public void onRequestPurchaseCallback( string arg )
	{
		string[] stringList = arg.Split( new char[]{','} );
		
		// Convert.ToInt32 throws FormatException on non-numeric text and OverflowException outside
		// the int range; either way nothing is logged.
		int iEventCode = Convert.ToInt32( stringList[0] );
		int iCheckCode = Convert.ToInt32( stringList[1] );

        Debug.Log( string.Format( "[UNITY] onRequestPurchaseCallback - event : {0}. checkCode : {1}", iEventCode, iCheckCode ) );
	}

	public void OnKTResultPurchase(string arg) {
		// The whole argument is one transaction id; it is not split.
        Debug.Log( string.Format( "[UNITY] OnKTResultPurchase - trID : {0}", arg ) );
	}

	public void OnKTError(string arg) {
		string[] stringList = arg.Split( new char[]{','} );

        // Both fields are logged under the label errorCode.
        Debug.Log( string.Format( "[UNITY] OnKTError - errorCode : {0}, errorCode : {1}", stringList[0], stringList[1] ) );
	}
	

	public void onGetGiftFailed(string arg)
	{
        Debug.Log( String.Format( "[UNITY] OnGetGiftFailed - arg : {0}", arg ) );
	}

	public void onGetGift(string arg)
	{
        Debug.Log( String.Format( "[UNITY] onGetGift - arg : {0}", arg ) );
	}

	/// <summary>
	/// The loading-dialog handlers only log; this class shows no dialog.
	/// </summary>
	public void RalratiaLiveShowLoadingDialog(string arg) {
        Debug.Log( String.Format( "[UNITY] RalratiaLiveShowLoadingDialog - arg : {0}", arg ) );
	}
	
	public void RalratiaLiveHideLoadingDialog(string arg) {
        Debug.Log( String.Format( "[UNITY] RalratiaLiveHideLoadingDialog - arg : {0}", arg ) );
	}
	
	public void RalratiaLiveOnEvent(string arg) {
		// Non-numeric text throws FormatException here.
		int action = System.Convert.ToInt32(arg);
		// Every listed case only breaks, and values matching no case are ignored without error.
		switch(action) {
		case RalratiaADBinding.LIVE_EVENT_LOGIN_START:
			break;
		case RalratiaADBinding.LIVE_EVENT_LOGIN_SUCCESS:
			break;
		case RalratiaADBinding.LIVE_PHONEBOOK_PROCESS_START:
			break;
		case RalratiaADBinding.LIVE_PHONEBOOK_PROCESS_SUCCESS:
			break;
		case RalratiaADBinding.LIVE_PHONEBOOK_PROCESS_END:
			break;
		case RalratiaADBinding.LIVE_ACTIVITY_START:
			break;
		case RalratiaADBinding.LIVE_ACTIVITY_END:
			break;
		case RalratiaADBinding.LIVE_EVENT_LOGIN_FAIL:
			break;
		case RalratiaADBinding.LIVE_EVENT_LOGIN_CANCEL:
			break;
		case RalratiaADBinding.LIVE_PHONEBOOK_PROCESS_FAIL:
			break;
		case RalratiaADBinding.LIVE_SERVER_UNAVAILABLE:
			break;
		}
		
	}
	
	public void BGMContinue(string arg) {
        Debug.Log( "RalratiaADListener.cs - BGMContinue()" );
	}
}
