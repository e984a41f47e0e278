/*
 * Fetches the user record when the main scene starts, and again when the app resumes after a
 * recorded network error. RetrieveInfo shows a progress dialog and sends the request. When the
 * reply arrives the dialog is hidden, the avatar is stored and loaded, and the menu is enabled;
 * optional daily logging, a server notice and a rank popup follow. On failure only the dialog is
 * hidden.
 */
using UnityEngine;

/// <summary>
/// user info retrieve.
/// </summary>
public class UserInfoRetrieve : MonoBehaviour {
	
	private WebUserData recentUserInfo;
	public MainSceneLoader loader;
	public MainSceneGUI mainSceneGUI;
	
	
	
	private bool isRecentlyExtra = false;
	
	/// <summary>
	/// Stays false until Start has sent the first request, so resume events before that are
	/// ignored.
	/// </summary>
	private bool pauseCheckEnabled = false;
	
	public RankPopupManager rankPopup;
		
		
	// Use this for initialization
	void Start () {
		RetrieveInfo();
		pauseCheckEnabled = true;
	}
	
	
	// 네트워크 에러 시 reestablish

	void OnApplicationPause(bool pause){

		if(!pause && pauseCheckEnabled && InterScene.Instance.isRecentlyHadNetworkError)
		{
			Debug.Log("Network Error happened. Reestrablish it now.");
			// The flag is cleared before retrying, so one error causes only one retry.
			InterScene.Instance.isRecentlyHadNetworkError = false;
			RetrieveInfo();
		}
		
	}
	
#region DOF server info
	void RetrieveInfo(){
		ShowLoadingGauge();
		
		RPCUserInfo rpc = RPCFactory.NewRPC(DOFRPCType.UserInfo) as RPCUserInfo;
		rpc.UserInfoArrived += OnUserInfoArrive;
		rpc.UserInfoFailed += OnUserInfoFailed;
		
		// Reset for each request, so the starting log is sent only for a reply to a request made
		// with the extra flag.
		isRecentlyExtra = false;
		if(FlurryUser.Instance.ShouldCheckTodaysLog()){
			isRecentlyExtra = true;
			rpc.RetrieveUserInfo(true);
		}
		else
			rpc.RetrieveUserInfo(false);
		
			
	}
	
	void OnUserInfoArrive(WebUserData webUserData){
		recentUserInfo = webUserData;
		HideLoadingGauge();
		
		// A null reply loads the avatar for the empty key and still shows the menu, and
		// authManager is not updated.
		if(recentUserInfo == null)
			loader.LoadAvatar(string.Empty);
		else{

			InterScene.Instance.authManager.SetUserInfoResult(recentUserInfo.avatarId, recentUserInfo.level, recentUserInfo.playedTutorialLevel);
			loader.LoadAvatar(recentUserInfo.avatarId);
			
		}

		// Runs after SetUserInfoResult, so ShowMenu sees the new avatar ID.
		mainSceneGUI.ShowMenu();
		
		if(isRecentlyExtra && recentUserInfo != null){
			FlurryUser.Instance.StartingLog(recentUserInfo.level, recentUserInfo.avatarId, recentUserInfo.numberOfUserCards, recentUserInfo.numberOfUserPlatinumCards, recentUserInfo.runePurchasedEver, InterScene.Instance.settings.LanguageString);
		}
		
		// post notice in the first time
		if(recentUserInfo != null && recentUserInfo.notification != string.Empty){
			
		
			DOFMessageAD.showAlert("DOF", recentUserInfo.notification, InterScene.Instance.LocalizedText.SystemTextWithIndex(20));
		}
	
		
		// RankUp, show ranking popup
		if(rankPopup != null){
			rankPopup.CheckShowingAndShowPopup();
		}
	}
	
	void OnUserInfoFailed(){
		HideLoadingGauge();
	}
#endregion
	
#region LoadingGauge
	void ShowLoadingGauge(){
		DOFMessageAD.showProgressDialog("DOF", "Loading");
	}
	
	void HideLoadingGauge(){
		DOFMessageAD.hideProgressDialog();
	}
#endregion
}
