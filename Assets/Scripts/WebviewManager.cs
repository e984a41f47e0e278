/*
 * Shows the game's web pages (info, store, inventory, help, gift, avatar, login) in the phone's
 * web view. A page lives at "<rpc base URL>webview/<page>" on the server that Settings chose. The
 * web view is the phone's: the activity is asked by Java method name to open or close it, and
 * hands on what the page sends by name (OnWebMessage). Only one page shows at a time. Init brings the web
 * resources up to date first (WebResourceManager), then readies the web view with a blank page.
 */
using UnityEngine;
using System;

public class WebviewManager : MonoBehaviour {
	public static event Action WebViewClosedWithE;
	public static event Action<bool> CloseWebViewEvent;

	public static WebviewManager Instance {
		get {
			if (instance == null) {
				GameObject go = GameObject.Find("WebviewManager");
				if (go == null) {
					go = new GameObject("WebviewManager");
					DontDestroyOnLoad(go);
				}
				instance = go.GetComponent<WebviewManager>();
				if (instance == null) {
					instance = go.AddComponent<WebviewManager>();
				}
			}
			return instance;
		}
	}
	private static WebviewManager instance;

	public bool IsShowingWeb { get; private set; }
	public bool HasShownAndHideBlankForInitiation { get; private set; }

	private bool isInitStarted;

	/// <summary>
	/// Updates the web resources, then loads a blank page once and hides it, so the web view is
	/// ready before the first real page; the same whether or not the update succeeded.
	/// </summary>
	public void Init() {
		if (isInitStarted) return;
		isInitStarted = true;
		WebResourceManager.Instance.WebResourceDownload(ShowAndHideBlank, ShowAndHideBlank);
	}

	void ShowAndHideBlank() {
		CallWebView("openWebView", PageUrl("blank"));
		CallWebView("closeWebView");
		HasShownAndHideBlankForInitiation = true;
	}

	public void OpenAvatar() { Open("avatar"); }
	public void OpenLogin() { Open("login"); }
	public void OpenInfo() { Open("info"); }
	public void OpenStore() { Open("store"); }
	public void OpenInventory() { Open("inventory"); }
	public void OpenHelp() { Open("help"); }
	public void OpenGift() { Open("gift"); }
	public void OpenInventoryWithRecentData() { Open("inventory?recent=1"); }
	public void OpenStoreRune(int amount) { Open("store?tab=rune&amount=" + amount); }

	/// <summary>
	/// Hides the page. withE tells the page was left by its exit link (WebViewClosedWithE);
	/// CloseWebViewEvent always follows with didFail.
	/// </summary>
	public void CloseWebview(bool didFail, bool withE) {
		if (!IsShowingWeb) return;
		IsShowingWeb = false;
		CallWebView("closeWebView");
		if (withE && WebViewClosedWithE != null) WebViewClosedWithE();
		if (CloseWebViewEvent != null) CloseWebViewEvent(didFail);
	}

	/// <summary>
	/// The phone's back key goes to the page shown, which decides what it means.
	/// </summary>
	public void SendBackButton() {
		if (IsShowingWeb) CallWebView("webViewBack");
	}

	/// <summary>
	/// A message from the page shown: "close" (closed), "closeE" (left by its exit link), "fail"
	/// (the page could not load), "cardopen PACKAGEID" (open a bought card pack), "fortify SID"
	/// (fortify a card), "buy TOKEN TIER [BIMILBUNHO]" (buy runes) or "rpc PATH?K=V&..." (an RPC the
	/// page asks for; its contents or its failure go back to the page).
	/// </summary>
	void OnWebMessage(string message) {
		string command = message.Split(' ')[0];
		string argument = message.Length > command.Length ? message.Substring(command.Length + 1) : string.Empty;
		switch (command) {
		case "close": CloseWebview(false, false); break;
		case "closeE": CloseWebview(false, true); break;
		case "fail": CloseWebview(true, false); break;
		case "cardopen":
			CloseWebview(false, false);
			SceneLoader.Instance.MoveToCardOpen(argument, true);
			break;
		case "fortify":
			CloseWebview(false, false);
			InterScene.Instance.fortificationID = argument;
			SceneLoader.Instance.MoveToFortification();
			break;
		case "buy":
			// "buy TOKEN TIER [BIMILBUNHO]": the store page's purchase of runes.
			string[] parts = argument.Split(' ');
			if (parts.Length > 2) DOFPurchaseManager.Instance.recentBimilBunho = parts[2];
			DOFPurchaseManager.Instance.TryPurchase(parts[0], int.Parse(parts[1]));
			break;
		case "rpc":
			RPCWebviewProxy rpc = RPCFactory.NewRPC(DOFRPCType.WebviewProxy) as RPCWebviewProxy;
			rpc.RPCWebviewProxyComplete += (path, contents) => CallWebView("webViewResult", path, contents);
			rpc.RPCWebviewProxyFailed += (path, result, error) => CallWebView("webViewFailure", path, result, error);
			rpc.CallWebviewProxyRPC(argument);
			break;
		default: Debug.Log("Unknown web page message: " + message); break;
		}
	}

	void Open(string page) {
		IsShowingWeb = true;
		CallWebView("openWebView", PageUrl(page));
	}

	string PageUrl(string page) {
		Settings settings = InterScene.Instance.settings;
		string baseUrl = settings.RealBaseUrl;
		if (settings.ServerType == ServerType.Test) baseUrl = settings.TestBaseUrl;
		else if (settings.ServerType == ServerType.Stage) baseUrl = settings.StageBaseUrl;
		return baseUrl + "webview/" + page;
	}

	void CallWebView(string method, params object[] args) {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				jo.Call(method, args);
			}
		}
	}
}
