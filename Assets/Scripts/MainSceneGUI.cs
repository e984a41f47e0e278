/*
 * Runs the main menu. It enables menu buttons according to whether the player has an avatar, binds
 * the option toggles to the saved settings and slides the option panel in and out. Each menu
 * button opens a web view, changes scene or writes a setting. Init always picks the Android option
 * panel and its toggles and loads their starting values from InterScene's settings. Every button
 * handler returns early while WebResourceManager reports a download in progress, except OnTapjoy,
 * which does nothing.
 */
using UnityEngine;

using System.Collections.Generic;

using Holoville.HOTween;

/// <summary>
/// main scene GUI
/// </summary>
public class MainSceneGUI : MonoBehaviour {
	
	public WebviewManager webviewManager = null;

	/// <summary>
	/// ShowMenu enables only one of these two lists and makes it opaque, choosing by avatar state.
	/// The other list is left as the scene set it.
	/// </summary>
	public List<tk2dButton> buttonsNeedsToBeEnabledWhenAvatarIsAvial;
	public List<tk2dButton> buttonsNeedsToBeEnabledWhenAvatarIsNotAvial;
	
	private bool isSinglePlayCompleted;
	/// <summary>
	/// When true, ShowMenu enables the avatar list even if there is no avatar ID.
	/// </summary>
	public bool alwaysShowMultiPlay = false;
	
	/// <summary>
	/// The active panel and toggles, filled by Init from the Android set. The push and vibration
	/// toggles may be null, which Init checks for.
	/// </summary>
	GameObject option;
	tk2dToggle bgm;
	tk2dToggle effect;
	tk2dToggle vibration;
	tk2dToggle push;
	
	// Option
	public GameObject optionWithVibration;
	
	public tk2dToggle bgmWhenOptionWithVibration;
	public tk2dToggle effectWhenOptionWithVibration;
	public tk2dToggle vibrationWhenOptionWithVibration;
	
	public GameObject optionWithoutVibration;
	public tk2dToggle bgmWhenOptionWithoutVibration;
	public tk2dToggle effectWhenOptionWithoutVibration;

	// Option - Android	
	public GameObject optionForAndroid;
	
	public tk2dToggle bgmWhenOptionForAndroid;
	public tk2dToggle effectWhenOptionForAndroid;
	public tk2dToggle vibrationWhenOptionForAndroid;
	public tk2dToggle pushOptionForAndroid;
	
	public SoundPlay soundPlay;
	
	// Gamecenter 
	public GameObject gameCenter;
	public Transform gameCenterPositionTo;
	
	// Option - Animation
	Transform optionPositionTo;
	public Transform optionPositionToWithVibration;
	public Transform optionPositionToWithoutVibration;
	public Transform optionPositionToForAndroid;
	
	Transform optionPositionFrom;
	public Transform optionPositionFromWithVibration;
	public Transform optionPositionFromWithoutVibration;
	public Transform optionPositionFromAndroid;

	/// <summary>
	/// True while the option panel tween is running.
	/// </summary>
	bool isOptionMoving;

	// Use this for initialization
	void Start () {
		
		webviewManager = WebviewManager.Instance;
		Init();
		
		
	
		// The flag hides the GV live button for one visit only: it is cleared here, so the next
		// Start shows the button again.
		if(InterScene.Instance.dontShowGVForMain == false)
			RalratiaUser.Instance.ShowGVLiveButton();
		else 
			InterScene.Instance.dontShowGVForMain = false;

	}
	
	public void ShowMenu(){

		// An avatar counts as present when the ID is not null, not empty and not "Default". For
		// example, "Default" enables the no-avatar list instead.
		if(InterScene.Instance.authManager.MyAvataID != null && InterScene.Instance.authManager.MyAvataID != "Default" && InterScene.Instance.authManager.MyAvataID != string.Empty)
			isSinglePlayCompleted = true;
		else
			isSinglePlayCompleted = false;
		
		if( isSinglePlayCompleted || alwaysShowMultiPlay) {
			foreach(tk2dButton listedButton in buttonsNeedsToBeEnabledWhenAvatarIsAvial){
				listedButton.enabled = true;
				listedButton.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
			}
		}
		else{
			foreach(tk2dButton listedButton in buttonsNeedsToBeEnabledWhenAvatarIsNotAvial){
				listedButton.enabled = true;
				listedButton.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);	
			}
		}
		

		
	}
	
	/// <summary>
	/// Has to run before any option handler, since OnOption reads optionPositionTo and
	/// optionPositionFrom, which are set here.
	/// </summary>
	void Init(){
		// Option - Button

			option = optionForAndroid;
			
			bgm = bgmWhenOptionForAndroid;
			
			effect = effectWhenOptionForAndroid;
			
			vibration = vibrationWhenOptionForAndroid;
			
			push = pushOptionForAndroid;
	        
		option.gameObject.SetActiveRecursively(true);

		
		
		// Option - Toggle
		bgm.ToggleValue = InterScene.Instance.settings.IsBGM;
		effect.ToggleValue = InterScene.Instance.settings.IsEffect;
		
		if(push != null)
		{
			push.ToggleValue = InterScene.Instance.settings.IsPush;
		}
			
	
		
		if(vibration != null)
		{
			vibration.ToggleValue = InterScene.Instance.settings.IsVibration;
		}

		// Option - Animation	
			optionPositionTo = optionPositionToForAndroid;
		
		// Clearing the parent makes the target a root object, so its position no longer follows a
		// parent.
		optionPositionTo.parent = null;

		
		optionPositionFrom = optionPositionFromAndroid;

	}
	
	// Option - Toggle
	public void BGM_On(){
		
		if(WebResourceManager.Instance.IsDownloading)
			return;
				
		// BGM_On turns music off: it clears IsBGM and stops playback, and BGM_Off sets IsBGM and
		// plays again.
		InterScene.Instance.settings.IsBGM = false;		
		
		soundPlay.StopSound();
	}
	
	public void BGM_Off(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		InterScene.Instance.settings.IsBGM = true;
		
		soundPlay.PlaySoundWithoutConsideringPrevious();
	}
	
	public void Effect_On(){
		
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		InterScene.Instance.settings.IsEffect = false;		
	}
	
	public void Effect_Off(){
		
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		// Effect_Off and Vibration_Off act only when the setting was off, so the sound or
		// vibration plays only on the first call, not on repeated ones.
		if(!InterScene.Instance.settings.IsEffect){
			InterScene.Instance.settings.IsEffect = true;
		
			GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Tip");
		}
	}
	
	public void Vibration_On(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		InterScene.Instance.settings.IsVibration = false;	
	}
	
	public void Vibration_Off(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		if(!InterScene.Instance.settings.IsVibration){
			InterScene.Instance.settings.IsVibration = true;
		
			Handheld.Vibrate();
		}
	}
	
	public void Push_On(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		InterScene.Instance.settings.IsPush = false;	
	}
	
	public void Push_Off(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		InterScene.Instance.settings.IsPush = true;
		

	}
	

		
	// Option - Animation	
	public void OnOption(){

		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		// Blocks a new slide until the current 0.3 s tween finishes and OptionFinishedMoving
		// clears the flag.
		if(isOptionMoving)
			return;
		
		isOptionMoving = true;


		// If the panel is not at optionPositionTo it slides there; if it is, it slides back to
		// optionPositionFrom, so each call toggles the panel.
		if(option.transform.position != optionPositionTo.position )
			HOTween.To(option.transform, 0.3f, new TweenParms().Prop("position", optionPositionTo.position).OnComplete(OptionFinishedMoving) );
		else
			HOTween.To(option.transform, 0.3f, new TweenParms().Prop("position", optionPositionFrom.position).OnComplete(OptionFinishedMoving) );
	}
	
	void OptionFinishedMoving(){
		isOptionMoving = false;
	}
	

	
	// Gamecenter
	public void OnGameCenter(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		GamecenterUser.Instance.ShowLeaderboard();
	}
	
	// button click action
	public void OnInfo(){
		if(WebResourceManager.Instance.IsDownloading)
			return;

		// webviewManager is taken from WebviewManager.Instance in Start. If it is null, no web
		// view opens, but the click sound still plays.
		if(webviewManager != null)
			webviewManager.OpenInfo();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnShop(){
		if(WebResourceManager.Instance.IsDownloading)
			return;

		if(webviewManager != null)
			webviewManager.OpenStore();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnUpgrade(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnInventory(){
		if(WebResourceManager.Instance.IsDownloading)
			return;

		if(webviewManager != null)
			webviewManager.OpenInventory();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnHelp(){
		if(WebResourceManager.Instance.IsDownloading)
			return;

		
		if(webviewManager != null)
			webviewManager.OpenHelp();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}

	public void OnGift(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		if(webviewManager != null)
			webviewManager.OpenGift();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnMutiplayStart(){
		if(WebResourceManager.Instance.IsDownloading)
			return;

		// Changes scene before playing the click sound.
		SceneLoader.Instance.MoveToMultiplayMatchmaking();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	public void OnSingleplayStart(){
		if(WebResourceManager.Instance.IsDownloading)
			return;
		
		SceneLoader.Instance.MoveToSingleplayDialogue();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}

	
	public void OnTapjoy(){

	}
	
	public void OnBack(){
	
		if(WebResourceManager.Instance.IsDownloading)
			return;
	
		// Disconnects from Photon only while connected or connecting, then returns to the main
		// scene.
		if(PhotonNetwork.connectionState == ConnectionState.Connected || PhotonNetwork.connectionState == ConnectionState.Connecting)
			PhotonNetwork.Disconnect();
		
		SceneLoader.Instance.MoveToMain(false, true);
		
		return;
	}
}
