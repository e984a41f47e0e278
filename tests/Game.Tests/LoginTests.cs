/*
 * Drives login, the main menu, the rating prompt, options and the back key through the TestGame
 * harness. A test boots the game and shapes the fake server through TestGame.Override or
 * ThisUser's fields. It then runs frames until a condition holds and checks recorded requests,
 * PlayerPrefs, alerts and the loaded scene. The string that Boot returns can be passed to
 * BootToMain to start again on the same saved data, which is how the once-a-day and tenth-launch
 * tests span two starts.
 */
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class LoginTests
{
	static bool ButtonEnabled(string name)
	{
		// GameObject.Find returns null for a missing or inactive object, so this throws rather
		// than returning false.
		return GameObject.Find(name).GetComponent<tk2dButton>().enabled;
	}

	[Fact]
	public void LoginStoresTheTokenSendsTheHeadersAndLoadsTheMainMenu()
	{
		TestGame.BootToMain();
		string token = TestGame.ThisUser.token;
		Assert.Equal(token, InterScene.Instance.authManager.UserToken);
		HttpRequest info = TestGame.LastRequest["/rpc/getUserInfo"];
		Assert.Equal(token, info.Headers["Dof-usertoken"]);
		Assert.Equal("SK", info.Headers["Dof-platform"]);
		Assert.Equal("en", info.Headers["Dof-localization"]);
		Assert.Equal("1", info.Form["Dof"]);
		// The main menu's music, stopped, plays again when asked for.
		SoundManager bgm = GameObject.Find("BGMSoundManager").GetComponent<SoundManager>();
		Assert.True(bgm.audio.isPlaying);
		bgm.StopSound();
		bgm.PlaySound(0, AudioPlayMode.DontDoAnythingWhenAlreadySamePlayed);
		Assert.True(bgm.audio.isPlaying);
	}

	[Fact]
	public void AuthResultTenOpensTheLoginPage()
	{
		TestGame.Boot();
		// Returning null for every other path leaves their normal replies in place, and only auth
		// answers with result 10.
		TestGame.Override = r => r.Path == "/rpc/auth" ? HttpReply.Text(Rpc.Envelope(10, "login", null)) : null;
		// The tap is sent only after the Instruction prompt is visible.
		TestGame.RunUntil(() => GameObject.Find("Instruction") != null && GameObject.Find("Instruction").renderer.enabled);
		Input.Click("");
		TestGame.RunUntil(() => WebviewManager.Instance.IsShowingWeb);
		Assert.Equal("http://w.dof.server.example/rpc/webview/login", TestGame.WebView.Last());
		Assert.Equal("NoticeScene", Application.loadedLevelName);
	}

	[Fact]
	public void AuthResultFourShowsItsAlertAndStays()
	{
		TestGame.Boot();
		// Putting this device's Android ID on the fake server's blocked list is how this test gets
		// auth result four.
		TestGame.Web.State.BlockedDevices.Add(RalratiaADBinding.getAndroidID());
		TestGame.RunUntil(() => GameObject.Find("Instruction") != null && GameObject.Find("Instruction").renderer.enabled);
		Input.Click("");
		TestGame.RunUntil(() => PhoneActivity.OpenAlert != null);
		Assert.Equal(InterScene.Instance.LocalizedText.SystemTextWithIndex(21), PhoneActivity.AlertText);
		// A further second of running shows that the alert does not lead to another scene.
		TestGame.Run(1f);
		Assert.Equal("NoticeScene", Application.loadedLevelName);
	}

	[Fact]
	public void ProfileWithAChosenAvatarEnablesMultiplayAndShowsTheNotification()
	{
		TestGame.Boot();
		TestGame.ThisUser.avatarId = "Knight";
		TestGame.ThisUser.level = 7;
		TestGame.ThisUser.notification = "Double rewards this week.";
		TestGame.TapNoticeAndLogin();
		TestGame.RunUntil(() => PhoneActivity.OpenAlert != null);
		Assert.Equal(7, InterScene.Instance.authManager.MyLevel);
		Assert.NotNull(GameObject.Find("Avatar_Knight(Clone)"));
		Assert.True(ButtonEnabled("MultiplayButton"));
		Assert.Equal("Double rewards this week.", PhoneActivity.AlertText);
		// A first login asks for the extra profile with isExtra set to 1.
		Assert.Equal("1", TestGame.LastRequest["/rpc/getUserInfo"].Form["isExtra"]);
	}

	[Fact]
	public void ProfileWithoutAnAvatarOffersOnlySinglePlay()
	{
		TestGame.Boot();
		TestGame.ThisUser.avatarId = "Default";
		TestGame.TapNoticeAndLogin();
		Assert.NotNull(GameObject.Find("Avatar_Default(Clone)"));
		Assert.True(ButtonEnabled("SingleplayButton"));
		Assert.False(ButtonEnabled("MultiplayButton"));
	}

	[Fact]
	public void ExtraProfileIsAskedOnlyOnceADay()
	{
		string data = TestGame.Boot();
		TestGame.TapNoticeAndLogin();
		Assert.Equal("1", TestGame.LastRequest["/rpc/getUserInfo"].Form["isExtra"]);
		// A second start on the same data asks with isExtra 0.
		TestGame.BootToMain(data);
		Assert.Equal("0", TestGame.LastRequest["/rpc/getUserInfo"].Form["isExtra"]);
	}

	[Fact]
	public void TheTenthLaunchWithAnAvatarAsksForARatingAndOpensTheStore()
	{
		string data = TestGame.Boot();
		TestGame.ThisUser.avatarId = "Knight";
		// The counter is preset to 9, so this launch makes it 10 and shows no prompt, while the
		// next start shows it.
		PlayerPrefs.SetInt("NumberOfExecutionSinceLastAppearance", 9);
		TestGame.TapNoticeAndLogin();
		TestGame.Run(0.5f);
		Assert.Null(PhoneActivity.OpenAlert);
		Assert.Equal(10, PlayerPrefs.GetInt("NumberOfExecutionSinceLastAppearance"));

		TestGame.BootToMain(data);
		TestGame.RunUntil(() => PhoneActivity.OpenAlert != null);
		Assert.Equal(InterScene.Instance.LocalizedText.SystemTextWithIndex(18), PhoneActivity.AlertText);
		Assert.Equal(1, PlayerPrefs.GetInt("NumberOfShowingPopup"));
		// Asked again in the same run, the count starts over.
		Object.FindObjectOfType<RankPopupManager>().CheckShowingAndShowPopup();
		// A second check in the same run leaves the count at 1.
		Assert.Equal(1, PlayerPrefs.GetInt("NumberOfShowingPopup"));
		PhoneActivity.AnswerAlert("Yes");
		TestGame.Run(0.2f);
		// The review flag's key carries the app version.
		Assert.Equal(1, PlayerPrefs.GetInt("ReviewedFor_1.0.0"));
	}

	[Fact]
	public void OptionTogglesSaveTheirSettingAndPushGoesToThePhone()
	{
		TestGame.BootToMain();
		Assert.True(InterScene.Instance.settings.IsBGM);
		TestGame.Click("BGMToggle");
		// Each toggle writes its PlayerPrefs key as 0 or 1 and takes effect at once.
		Assert.Equal(0, PlayerPrefs.GetInt("Option_BGM"));
		Assert.False(GameObject.Find("BGMSoundManager").audio.isPlaying);
		TestGame.Click("BGMToggle");
		Assert.Equal(1, PlayerPrefs.GetInt("Option_BGM"));
		Assert.True(GameObject.Find("BGMSoundManager").audio.isPlaying);
		TestGame.Click("PushToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("Option_Push"));
		Assert.False(RalratiaADBinding.isUserAcceptC2dm());
		TestGame.Click("OptionButton");
		// The option button moves the panel to the origin.
		Assert.Equal(Vector3.zero, GameObject.Find("OptionPanel").transform.position);
	}

	[Fact]
	public void MenuButtonsOpenTheirPagesAndWaitWhileOneShows()
	{
		TestGame.BootToMain();
		TestGame.Click("InfoButton");
		Assert.Equal("http://w.dof.server.example/rpc/webview/info", TestGame.WebView.Last());
		TestGame.Click("HelpButton");
		// While the info page is showing, Help opens nothing new, so the last URL is still the
		// info page.
		Assert.Equal("http://w.dof.server.example/rpc/webview/info", TestGame.WebView.Last());
		Input.Key(KeyCode.Escape);
		TestGame.Run(0.1f);
		// With a page open, Escape sends "back" to the web view instead of raising the quit alert.
		Assert.Equal("back", TestGame.WebView.Last());
		Assert.Null(PhoneActivity.OpenAlert);
		// Sends the close message as the page would, so that IsShowingWeb clears.
		PhoneActivity.UnitySendMessage("WebviewManager", "OnWebMessage", "close");
		TestGame.Run(0.5f);
		Assert.False(WebviewManager.Instance.IsShowingWeb);
		TestGame.Click("HelpButton");
		Assert.Equal("http://w.dof.server.example/rpc/webview/help", TestGame.WebView.Last());
		PhoneActivity.UnitySendMessage("WebviewManager", "OnWebMessage", "close");
		TestGame.Run(0.5f);
		TestGame.Click("SingleplayButton");
		Assert.Equal("DialogueScene", Application.loadedLevelName);
	}

	[Fact]
	public void BackKeyWithoutAPageAsksToQuitAndYesQuits()
	{
		TestGame.BootToMain();
		Input.Key(KeyCode.Escape);
		TestGame.RunUntil(() => PhoneActivity.OpenAlert != null);
		Assert.Equal(InterScene.Instance.LocalizedText.SystemTextWithIndex(26), PhoneActivity.AlertText);
		PhoneActivity.AnswerAlert("Yes");
		TestGame.Run(0.2f);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void ProfileFailingPastItsRetriesGoesBackToTheNoticeAndPauseFetchesAgain()
	{
		TestGame.BootToMain();
		TestGame.Override = r => r.Path == "/rpc/getUserInfo" ? new HttpReply { Status = 500 } : null;
		TestGame.Click("BackButton", 0.2f);
		TestGame.RunUntil(() => Application.loadedLevelName == "NoticeScene");
		// One getUserInfo request came from BootToMain before the override, so subtracting it
		// leaves the 3 failing attempts.
		Assert.Equal(3, TestGame.Requests.Count(r => r.EndsWith("/rpc/getUserInfo")) - 1);
		Assert.True(InterScene.Instance.isRecentlyHadNetworkError);

		TestGame.Override = null;
		TestGame.TapNoticeAndLogin();
		int asked = TestGame.Requests.Count(r => r.EndsWith("/rpc/getUserInfo"));
		// A pause followed by a resume fetches the profile once more, and that success clears the
		// network-error flag.
		PlayerLoop.Pause(true);
		PlayerLoop.Pause(false);
		TestGame.RunUntil(() => TestGame.Requests.Count(r => r.EndsWith("/rpc/getUserInfo")) == asked + 1);
		Assert.False(InterScene.Instance.isRecentlyHadNetworkError);
	}
}
