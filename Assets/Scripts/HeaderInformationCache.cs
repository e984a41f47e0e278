using UnityEngine;

/// <summary>
/// Just a container for header data.
/// </summary>
public class HeaderInformationCache : MonoBehaviour {
    public string deviceID;
    public string userToken;
    public string version;
    public string versionName;
    public string protocol;
    public string platform;
    public string localization;
    
    public string DeviceIDURLEncoded {
        get { return WWW.EscapeURL(deviceID); }
    }
    
    public string UserTokenURLEncoded {
        get { return WWW.EscapeURL(userToken); }
    }
    
    public string VersionURLEncoded {
        get { return WWW.EscapeURL(version); }
    }
    
    public string VersionNameURLEncoded {
        get { return WWW.EscapeURL(versionName); }
    }
    
    public string ProtocolEncoded {
        get { return WWW.EscapeURL(protocol); }
    }
    
    public string PlatformURLEncoded {
        get { return WWW.EscapeURL(platform); }
    }
    
    public string LocalizationURLEncoded {
        get { return WWW.EscapeURL(localization); }
    }
    
    /// <summary>
    /// Computed on each read from the ad binding's offerwall flag, not stored in a field.
    /// </summary>
    public bool IsCPI {
        get { return RalratiaADBinding.getOfferwallEnabled(); }
    }
    
    void Awake () {
        InitDeviceID();
        InitUserToken();
        InitVersion();
        InitPlatform();
        InitLocalization();
    }
    
    private void InitDeviceID() {
        deviceID = RalratiaUser.Instance.GetUserID();
    }
    
    private void InitUserToken() {
        
    }
    
    private void InitVersion() {
        version = InterScene.Instance.settings.Version;
        versionName = InterScene.Instance.settings.VersionName;
        protocol = InterScene.Instance.settings.ProtocolVersion;
    }
    
    private void InitPlatform() {
        // Stores the enum's name from ToString, not its numeric value.
        platform = InterScene.Instance.settings.Platform.ToString();
    }
    
    private void InitLocalization() {
        localization = InterScene.Instance.settings.LanguageString;
    }
}
