/*
 * Holds player options, platform, edition, language, versions and server choice for the rest of
 * the game. Every accessor first calls Init. Init runs once and loads the four options from
 * PlayerPrefs and the platform and edition from the native binding, so values are ready even if
 * read before Awake. Option setters save 1 or 0 back to PlayerPrefs, and language is read lazily
 * from the display language. SetServerToUse picks the server and build mode from a text code, then
 * marks the server as received.
 */
using UnityEngine;

/// <summary>
/// 게임 옵션, 플랫폼, 언어, 버전 및 서버 설정
/// </summary>
public class Settings : MonoBehaviour
{
	#region variable
	bool isInited;
	
	/// <summary>
	/// Cleared only by server code "0" in SetServerToUse.
	/// </summary>
	bool isForRalratiaBuild;
	ServerType serverType;
	/// <summary>
	/// Set by SetServerToUse and never cleared.
	/// </summary>
	bool didReceiveServerToUse;
	
	public bool showLog;
	
	
	// 인게임 opt 참조함
	bool isBGM;
	bool isEffect;
	bool isVibration;
	bool isPush;
	
	// for ralratia platform check
	Platform platform;
	
	// for ralratia premium check
	bool isPremium;
	
	// for language option
	Language language;
	bool isLanguageSet;
	
	/// <summary>
	/// Serialized so they can be set in the inspector; the setters below replace them at runtime.
	/// </summary>
	[SerializeField] string version;
	[SerializeField] string protocolVersion;
	public int assetVersionCode;
	[SerializeField] string versionName;
	
	/// <summary>
	/// Each base URL is one of these headers joined to baseURlWithoutHeader; the getters below do
	/// the joining.
	/// </summary>
	public string testBaseHeader = "http://";
	public string stageBaseHeader = "http://stage.";
	public string realBaseHeader = "http://w.";
	[SerializeField] string baseURlWithoutHeader = "dof.server.example/rpc/";
	#endregion
	
	#region property
	public bool IsForRalratiaBuild{
		get{
			Init();
			return this.isForRalratiaBuild;
		}
	}
	public ServerType ServerType{
		get{
			Init();
			return this.serverType;
		}
	}
	public bool DidReceiveServerToUse{
		get{
			Init();
			return this.didReceiveServerToUse;
		}
	}
	
	/// <summary>
	/// bgm 옵션 제어
	/// </summary> 
	public bool IsBGM{ 
		get {
			Init();
			return isBGM; 
		}
		set {
			Init();
			
			if(value){
				PlayerPrefs.SetInt("Option_BGM", 1);
			}else{
				PlayerPrefs.SetInt("Option_BGM", 0);
			}
			
			isBGM = value; 
		}
	}
	/// <summary>
	/// 효과음 옵션 제어
	/// </summary>
	public bool IsEffect{
		get{
			Init();
			return this.isEffect;
		}
		set{
			Init();
			
			if(value){
				PlayerPrefs.SetInt("Option_Effect", 1);
			}else{
				PlayerPrefs.SetInt("Option_Effect", 0);
			}
			
			this.isEffect = value;
		}
	}
	/// <summary>
	/// 진동 옵션 제어
	/// </summary>
	public bool IsVibration{
		get{
			Init();
			return this.isVibration;
		}
		set{
			Init();
			
			if(value){
				PlayerPrefs.SetInt("Option_Vibration", 1);
			}else{
				PlayerPrefs.SetInt("Option_Vibration", 0);
			}
			
			this.isVibration = value;
		}
	}
	
	/// <summary>
	/// push 옵션 제어
	/// </summary>
	public bool IsPush{
		get{
			Init();
			return this.isPush;
		}
		set{
			Init();
			
			if(value){
				PlayerPrefs.SetInt("Option_Push", 1);
			}else{
				PlayerPrefs.SetInt("Option_Push", 0);
			}
			
			// The native push flag is changed when either it or the cached value disagrees with
			// the request. For example, turning push on while the native side already accepts but
			// the cached value is false still calls the setter with true.
			if(value==true){
				if(RalratiaADBinding.isUserAcceptC2dm()==false || this.isPush==false){
					RalratiaADBinding.setUserAcceptC2dm(true);
				}
				Debug.Log("Push notification is now enabled.");
			}else{
				if(RalratiaADBinding.isUserAcceptC2dm()==true || this.isPush==true){
					RalratiaADBinding.setUserAcceptC2dm(false);
				}
				Debug.Log("Push notification is now diabled.");
			}
			
			this.isPush = value;
		}
	}
	
	/// <summary>
	/// ralratia이 DOF 사용자가 사용하는 플랫폼명 정보 제공
	/// </summary>
	public Platform Platform{
		get{
			Init();
			return this.platform;
		}
		set{
			Init();
			this.platform = value;
		}
	}
	
	/// <summary>
	/// ralratia이 DOF 사용자가 프리미엄 청약 유무 정보 제공
	/// true면 프리미엄 청약을 한 것
	/// </summary>
	public bool IsPremium{
		get{
			Init();
			return this.isPremium;
		}
	}
	
	/// <summary>
	/// Set versions from gui
	/// </summary>
	public string Version{
		get{
			Init();
			return this.version;
		}
		set{
			this.version = value;
		}
	}
	public string ProtocolVersion{
		get{
			Init();
			return this.protocolVersion;
		}
		set{
			this.protocolVersion = value;
		}
	}
	public string VersionName{
		get{
			Init();
			return this.versionName;
		}
		set{
			this.versionName = value;
		}
	}
	public string TestBaseUrl{
		get{
			Init();
			return this.testBaseHeader + this.baseURlWithoutHeader;
		}
	}
	public string StageBaseUrl{
		get{
			Init();
			return this.stageBaseHeader + this.baseURlWithoutHeader;
		}
	}
	public string RealBaseUrl{
		get{
			Init();
			return this.realBaseHeader + this.baseURlWithoutHeader;
		}
	}
	public bool IsDomestic{
		get{
			Init();
			// Dev and GP return false; every other platform value returns true.
			if(this.Platform == global::Platform.Dev 
				|| this.Platform == global::Platform.GP){
				return false;
			}else{
				return true;
			}
		}
	}
	
	/// <summary>
	/// get current displayed language by ralratia
	/// </summary>
	public Language Language{
		get{
			Init();
			// Language is resolved on first read if Start has not done it yet.
			if(this.isLanguageSet == false){
				SetLanguage();
			}
			return this.language;
		}
	}
	public string LanguageString{
		get{
			Init();
			return this.Language.ToString();
		}
	}
	
	public void SetLanguage(){
		Init();
		
		// Set before the lookup, so an unmatched result is not retried. An empty or unrecognised
		// code leaves language at its default value.
		this.isLanguageSet = true;
		
		string displayLanguange = null;
		displayLanguange = DOFMessageAD.getDisplayLanaguage();
		if(displayLanguange == null || displayLanguange == string.Empty){
			// just use default
		}else{
			switch (displayLanguange){
				case "en" :	this.language = global::Language.en;	break;
				case "ko" :	this.language = global::Language.ko;	break;
				case "ja" : this.language = global::Language.ja;	break;
			}
		}
	}
	#endregion
	
	#region unity
	void Awake ()
	{
		Init();
	}
	
	void Init(){
		if(this.isInited == true){
			return;
		}
		this.isInited = true;
		
		
		
		// 인게임 옵션 init
		if(PlayerPrefs.HasKey("Option_BGM")==true && PlayerPrefs.GetInt("Option_BGM")==0){
			this.isBGM = false;
		}else{
			this.isBGM = true;
		}
		if(PlayerPrefs.HasKey("Option_Effect")==true && PlayerPrefs.GetInt("Option_Effect")==0){
			this.isEffect = false;
		}else{
			this.isEffect = true;
		}
		if(PlayerPrefs.HasKey("Option_Vibration")==true && PlayerPrefs.GetInt("Option_Vibration")==0){
			this.isVibration = false;
		}else{
			this.isVibration = true;
		}
		if(PlayerPrefs.HasKey("Option_Push")==true && PlayerPrefs.GetInt("Option_Push")==0){
			this.isPush = false;
		}else{
			this.isPush = true;
		}
		
		// init ralratia platform
		this.isPremium = RalratiaADBinding.isPremium();
		
		// A platform string other than the four handled below leaves platform at the enum's
		// default value.
		Debug.Log("Target Device: " + RalratiaADBinding.platform());
		switch (RalratiaADBinding.platform()){
		case "SK" :	this.platform = global::Platform.SK;	break;
		case "LG" :	this.platform = global::Platform.LG;;	break;
		case "KT" :	this.platform = global::Platform.KT;;	break;
		case "Play" :	this.platform = global::Platform.GP;;	break;
		}
	}
	
	void Start ()
	{
		Init();
		
		// 언어 설정이 되어 있지 않은 경우
		if(this.isLanguageSet == false){
			SetLanguage();
		}
	}
	#endregion
	
	
	#region control method
	public void SetServerToUse(string text)
    {
		Init();
		
		// These defaults apply to any text other than "0" to "3": the real server with the build
		// flag set, and showLog unchanged. didReceiveServerToUse becomes true in every case.
		this.isForRalratiaBuild = true;
		this.serverType = global::ServerType.Real;
		
        switch (text)
        {
            // Use DEV server	
        case "0":
            // Code "0" is the only one that clears the build flag. Codes "0" and "1" both select
            // the dev server and show a diagnostic alert.
            Debug.Log("Use BELREDOR internal test server, don't use ralratia purchase server.");
            
			this.isForRalratiaBuild = false;
			this.serverType = global::ServerType.Dev;
            DOFMessageAD.showAlert("DOF", "Server Mode: Test server & Test purchase. Target Platform:" + InterScene.Instance.settings.Platform.ToString() + " is Premium: " + InterScene.Instance.settings.IsPremium.ToString() + " is Push on: " + RalratiaUser.Instance.IsAndroidPushAvail(), "OK");
            break;

            // Use DEV server	ralratia purchase
        case "1":
			Debug.Log("Use BELREDOR internal test server, use ralratia purchase server.");
			
			this.isForRalratiaBuild = true;
			this.serverType = global::ServerType.Dev;
			this.showLog = false;
			DOFMessageAD.showAlert("DOF", "Server Mode: Test server & Real Purchase. Target Platform:" + InterScene.Instance.settings.Platform.ToString() + " is Premium: " + InterScene.Instance.settings.IsPremium.ToString() + " is Push on: " + RalratiaUser.Instance.IsAndroidPushAvail(), "OK");
			break;
					
            // Use STAGE server	ralratia purchase
        case "2":
            // Code "2" selects stage and is the only code that turns showLog on.
            Debug.Log("Use stage server, use ralratia purchase server.");
			
			this.isForRalratiaBuild = true;			
            this.serverType = global::ServerType.Stage;
			this.showLog = true;
            break;
			
			// Use Real server	ralratia purchase
        case "3":
			Debug.Log("Use DOF Real Server");
				
			this.isForRalratiaBuild = true;			
			this.serverType = global::ServerType.Real;
			this.showLog = false;
			break;
        }
		
		this.didReceiveServerToUse = true;
    }
	#endregion
}
