/*
 * Holds session values that outlive a scene change. TryAuth starts an auth RPC: success stores the
 * token, moves to the main scene and calls ShowGVBanner for 2 and 3 with false, and failure
 * returns to login. SetUserInfoResult fills the avatar, level and progress values later.
 */
using UnityEngine;

public class AuthManagerForInterScene : MonoBehaviour {
	private string userToken = string.Empty;
	private string myAvatarID = string.Empty;
	private int myLevel;

	private int myTutorialPlayed;

	public string UserToken {
		get {
			return userToken;
		}
	}

	public string MyAvataID {
		get {
			return myAvatarID;
		}
	}

	public int MyLevel {
		get {
			return myLevel;
		}
	}

	public int MyTutorialPlayed {
		get {
			return myTutorialPlayed;
		}
		set {
			myTutorialPlayed = value;
		}
	}

	public void TryAuth() {
		RPCAuth rpcAuth = RPCFactory.NewRPC(DOFRPCType.Auth) as RPCAuth;
		rpcAuth.AuthArrived += OnAuthArrive;
		rpcAuth.AuthFailure += OnAuthFailure;
		rpcAuth.RetrieveAuthInfo();
	}
	
	void OnAuthArrive(WebAuthData webauthData) {
		SetAuthResult(webauthData.userToken);
		
		SceneLoader.Instance.MoveToMain(false, false);

		RalratiaUser.Instance.ShowGVBanner(2, false);
		RalratiaUser.Instance.ShowGVBanner(3, false);
	}
	
	void OnAuthFailure() {
		SceneLoader.Instance.MoveToLogin();
	}

	/// <summary>
	/// After every call, InterScene.Instance.headerInformationCache.userToken equals what UserToken
	/// returns.
	/// </summary>
	public void SetAuthResult(string userToken) {
		this.userToken = userToken;
		InterScene.Instance.headerInformationCache.userToken = this.userToken;
	}

	public void SetUserInfoResult(string myAvatarID, int myLevel, int questProgress) {
		this.myAvatarID = myAvatarID;
		this.myLevel = myLevel;
		// Quest progress is what fills MyTutorialPlayed, and that property's setter can overwrite
		// it later.
		myTutorialPlayed = questProgress;
	}
}
