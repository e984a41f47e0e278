using UnityEngine;

public class InterScene : MonoBehaviour {
    public bool isDebug;
    
    /// <summary>
    /// Moving information.
    /// 
    /// From web -> to MainScene. A) package ID, B) false
    /// From web -> to CardOpen. A) package ID, B) true
    /// From web -> to Fortification. 
    /// </summary>
    [System.NonSerialized] public string packageID; ///< package ID for card opening.
    [System.NonSerialized] public string fortificationID; ///< Fortification ID for card fortificating.
    [System.NonSerialized] public bool isFromWebForCardOpen; ///< Is it from web or not. if yes -> back to web, if no -> back to Main. 
    [System.NonSerialized] public bool isRecentlyHadNetworkError; ///< For showing connection message.
    [System.NonSerialized] public bool dontSaveLogForMain; ///< Server logging after shwon having connection option.
    [System.NonSerialized] public bool dontShowGVForMain; ///< GV Banner shown or not after shwon having connection option.
    [System.NonSerialized] public WebviewType mainSceneWebview; ///< Which webview should be shown in main scene
    
    ///< User and Web related managers
    public HeaderInformationCache headerInformationCache;
    
    private NotificationDataCacheList localizedText;
    private NotificationDataCacheList englishText; ///< Alert message used in application cannot be localized. But we are not that determined on this.
    
    public DOFPurchaseManager purchaseManager;
    public Settings settings;
    public AuthManagerForInterScene authManager;
    public DuelManagerForInterScene duelManager;
    public UIManagerForInterScene uiManager;
    public ReportAndRewardManagerForInterScene reportAndRewardManager;
    
    public DialogueProgress questProgress;
    
    private static InterScene instance;
    
    public static InterScene Instance {
        get {
            if (instance == null) 
            {
                GameObject go = GameObject.Find("InterScene");
                if (go != null)
                {
                    InterScene tmpInstance = go.GetComponent<InterScene>();
                    if (tmpInstance != null)
                    {
                        instance = tmpInstance;
                    }
                    else
                    {
                        instance = go.AddComponent<InterScene>();
                    }
                }
                else
                {
                    instance = new GameObject ("InterScene").AddComponent<InterScene> ();
                }
            }
            return instance;
        }
    }
    
    public NotificationDataCacheList LocalizedText {
        get {
            if (localizedText == null) { 
                GameObject obj = Resources.Load("Localization/Language_" + settings.LanguageString) as GameObject;
                if (obj == null) {
                    obj = Resources.Load("Localization/Language_en") as GameObject; 
                }
                localizedText = obj.GetComponent<NotificationDataCacheList>();
            }
            return localizedText;
        }
    }
    
    public NotificationDataCacheList EnglishText {
        get {
            if (englishText == null) { 
                GameObject obj = Resources.Load("Localization/Language_en") as GameObject; 
                englishText = obj.GetComponent<NotificationDataCacheList>();
            }
            return englishText;
        }
    }
    
    void Start() {
        DontDestroyOnLoad(gameObject);
    }
    
    void OnDestroy() {
        instance = null;
    }
}
