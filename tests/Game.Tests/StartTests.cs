/*
 * Covers startup: which logos show for the screen size, the server code, downloading and caching
 * web resources, bundle loading for the Play store, and how the notice text gates the login tap.
 * Environment variables such as UNITY_SCREEN, UNITY_NETWORK and PHONE_STORE set device conditions
 * and are cleared in finally. TestGame.Web fields and Override shape the fake server's replies.
 * Boot returns the data directory, and a later Boot(data) reuses it to check what persists between
 * starts.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Servers;
using UnityEngine;
using Xunit;

public class StartTests
{
	static bool Active(string name)
	{
		// GameObject.Find sees only active objects, so this tests whether the object is active.
		return GameObject.Find(name) != null;
	}

	static bool Shown(string name)
	{
		// Shown also requires the renderer to be enabled, because an object can be active but
		// hidden.
		return Active(name) && GameObject.Find(name).renderer.enabled;
	}

	[Fact]
	public void BootShowsThePhoneLogosThenLoadsTheNoticeScene()
	{
		TestGame.Boot();
		TestGame.Run(0.1f);
		Assert.True(Active("logo1iPhone"));
		Assert.False(Active("logo1iPad"));
		// At about 3.3 s the first phone logo has been replaced by the second.
		TestGame.Run(3.2f);
		Assert.False(Active("logo1iPhone"));
		Assert.True(Active("logo2iPhone"));
		TestGame.RunUntil(() => Application.loadedLevelName == "NoticeScene", 3f);
		Assert.NotNull(GameObject.Find("InterScene"));
	}

	[Fact]
	public void TabletScreenShowsTheTabletLogos()
	{
		System.Environment.SetEnvironmentVariable("UNITY_SCREEN", "1024x768");
		try
		{
			TestGame.Boot();
			TestGame.Run(0.1f);
			Assert.True(Active("logo1iPad"));
			Assert.False(Active("logo1iPhone"));
			// A screen narrower than the original ratio leaves an object that ignores it as it is.
			GameObject sized = new GameObject("Sized");
			// The object is inactive while the component is added and its flag set, so Unity runs
			// the component's Awake and OnEnable only on activation, after the flag is in place.
			sized.active = false;
			sized.AddComponent<AutoSize>().shouldIgnoreRatioSmallerThanOriginal = true;
			sized.active = true;
			Assert.Equal(Vector3.one, sized.transform.localScale);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_SCREEN", null);
		}
	}

	[Fact]
	public void ServerCodeZeroPicksTheDevServerAndTestPurchases()
	{
		TestGame.Boot();
		// Server code "0" selects the test server and its alert.
		TestGame.Web.ServerCode = "0";
		TestGame.RunUntil(() => InterScene.Instance.settings.DidReceiveServerToUse);
		Assert.Equal(ServerType.Test, InterScene.Instance.settings.ServerType);
		Assert.False(InterScene.Instance.settings.IsForRalratiaBuild);
		Assert.Contains("Test server", PhoneActivity.AlertText);
		TestGame.RunUntil(() => TestGame.Requested("dof.server.example/rpc/webresource/config"));
	}

	[Fact]
	public void WebResourcesAreDownloadedUnpackedAndTheirHashKept()
	{
		string data = TestGame.Boot();
		TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
		string dir = Path.Combine(data, "WebResources");
		Assert.True(File.Exists(Path.Combine(dir, "blank.html")));
		// The downloaded tar is deleted once it has been unpacked.
		Assert.False(File.Exists(Path.Combine(dir, "WebResources.tar")));
		byte[] archive = new WebServer { DataDir = TestGame.Web.DataDir }.Handle(new HttpRequest { Path = "/webresource/archive.tar" }).Body;
		// The stored hash is the uppercase hex MD5 of the archive the fake server serves.
		Assert.Equal(System.Convert.ToHexString(MD5.HashData(archive)), PlayerPrefs.GetString("System_HashValueForWebResources"));

		// The same hash on the next start: nothing is downloaded.
		TestGame.Boot(data);
		TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
		Assert.False(TestGame.Requested("w.dof.server.example/webresource/archive.tar"));
	}

	[Fact]
	public void AnArchiveThatIsMissingOrBrokenIsNotTakenAsCurrent()
	{
		TestGame.Boot();
		// 2048 'x' bytes do not unpack, and the stored hash stays empty.
		TestGame.Override = r => r.Path.EndsWith("/archive.tar") ? HttpReply.Bytes(System.Text.Encoding.ASCII.GetBytes(new string('x', 2048))) : null;
		TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
		Assert.Equal("", PlayerPrefs.GetString("System_HashValueForWebResources"));

		TestGame.Override = r => r.Path.EndsWith("/archive.tar") ? HttpReply.NotFound(r.Path) : null;
		string outcome = null;
		// A 404 for the archive calls the second callback.
		WebResourceManager.Instance.WebResourceDownload(() => outcome = "available", () => outcome = "not available");
		TestGame.RunUntil(() => outcome != null);
		Assert.Equal("not available", outcome);
	}

	[Fact]
	public void ConfigOfFewerThanThreeLinesLeavesTheResourcesAsTheyAre()
	{
		string data = TestGame.Boot();
		// A config of two lines gives no archive to fetch, and no WebResources directory is
		// created.
		TestGame.Override = r => r.Path.EndsWith("/webresource/config") ? HttpReply.Text("http://w.dof.server.example/webresource/archive.tar\n100") : null;
		TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
		Assert.False(TestGame.Requested("w.dof.server.example/webresource/archive.tar"));
		Assert.False(Directory.Exists(Path.Combine(data, "WebResources")));
	}

	[Fact]
	public void OnMobileDataTheDownloadWaitsForTheUsersYes()
	{
		System.Environment.SetEnvironmentVariable("UNITY_NETWORK", "carrier");
		try
		{
			TestGame.Boot();
			// On carrier data the download waits for the user's answer to this alert.
			TestGame.RunUntil(() => PhoneActivity.OpenAlert != null && PhoneActivity.AlertText.Contains("mobile data"));
			Assert.False(TestGame.Requested("w.dof.server.example/webresource/archive.tar"));
			Assert.True(PhoneActivity.AnswerAlert("Yes"));
			TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
			Assert.True(TestGame.Requested("w.dof.server.example/webresource/archive.tar"));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_NETWORK", null);
		}
	}

	[Fact]
	public void PlayStoreBundlesAreLookedUpAndLoadedFromTheServer()
	{
		System.Environment.SetEnvironmentVariable("PHONE_STORE", "Play");
		try
		{
			TestGame.Boot();
			TestGame.RunUntil(() => BundleLoader.Instance.IsLoaded);
			Assert.True(TestGame.Requested("w.game-server.example/bundle/Sounds/android/1"));
			Assert.Equal(1.2f, BundleLoader.Instance.LoadResource<AudioClip>("Sounds", "Sound_Attack").length);
			Assert.Equal(512, BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_Bleeding").width);
			// The names are sorted so that the check does not depend on the order LoadAll returns
			// them in.
			Assert.Equal(new[] { "Sound_Attack", "Sound_Hit" }, BundleLoader.Instance.LoadAll("Sounds").Select(o => o.name).OrderBy(n => n));

			// A bundle whose version can't be read is not kept: its assets come from the app's own resources.
			TestGame.Boot();
			// Sounds fails with a 500 while Effects still loads from its bundle.
			TestGame.Override = r => r.Path.StartsWith("/bundle/Sounds/") ? new HttpReply { Status = 500 } : null;
			TestGame.RunUntil(() => BundleLoader.Instance.IsLoaded);
			Assert.Null(BundleLoader.Instance.LoadResource<AudioClip>("Sounds", "Sound_Attack"));
			Assert.Equal(512, BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_Bleeding").width);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("PHONE_STORE", null);
		}
	}

	[Fact]
	public void NoticeStartingWithOneShowsTheTextAndATapStartsLogin()
	{
		TestGame.Boot();
		TestGame.Web.Notice = "1 Servers are open.";
		// The leading "1 " is stripped from the notice before its text is shown.
		TestGame.RunUntil(() => Active("NoticeText") && GameObject.Find("NoticeText").GetComponent<SysFontText>().Text == "Servers are open.");
		Input.Click("");
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/auth"), 2f);
	}

	[Fact]
	public void NoticeStartingWithAnotherCharacterBlocksTheTap()
	{
		TestGame.Boot();
		TestGame.Web.Notice = "0 Maintenance until noon.";
		TestGame.RunUntil(() => Shown("Instruction"));
		Input.Click("");
		TestGame.Run(2f);
		// Real time also passes, so a late auth request would still be caught.
		System.Threading.Thread.Sleep(500);
		Assert.False(TestGame.Requested("w.dof.server.example/rpc/auth"));
	}

	[Fact]
	public void EmptyNoticeShowsTheLogoAndAllowsTheTap()
	{
		TestGame.Boot();
		TestGame.Web.Notice = "";
		TestGame.RunUntil(() => Shown("Logo"));
		// After 0.6 s the Thunder audio is playing under the logo.
		TestGame.Run(0.6f);
		Assert.True(GameObject.Find("Thunder").audio.isPlaying);
		Input.Click("");
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/auth"), 2f);
	}
}
