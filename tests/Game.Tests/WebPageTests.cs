using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class WebPageTests
{
	/// <summary>
	/// Posts the message as the page would, to WebviewManager's OnWebMessage, then steps the given
	/// simulated seconds so the game can react before the caller checks anything.
	/// </summary>
	static void Page(string message, float seconds = 1f)
	{
		PhoneActivity.UnitySendMessage("WebviewManager", "OnWebMessage", message);
		TestGame.Run(seconds);
	}

	static string Caption()
	{
		return GameObject.Find("Caption").GetComponent<SysFontText>().Text;
	}

	[Fact]
	public void TheAvatarPageClosingGoesOnAndFailingGoesBack()
	{
		TestGame.Boot();
		// Boot and login are split here, rather than calling BootToMain, so the user changes after
		// Boot gives Web.State a fresh GameState but before the game logs in.
		TestGame.ThisUser.playedTutorialLevel = 1;
		TestGame.TapNoticeAndLogin();
		TestGame.Click("SingleplayButton");
		Assert.Equal("You won! Now choose the face you will duel with.", Caption());
		TestGame.Click("NextButton");
		Assert.Equal("http://w.dof.server.example/rpc/webview/avatar", TestGame.WebView.Last());
		// A "fail" message returns to the winning caption on the next tap, while the "close"
		// message below moves on to the next caption.
		Page("fail");
		TestGame.Click("NextButton");
		Assert.Equal("You won! Now choose the face you will duel with.", Caption());
		TestGame.Click("NextButton");
		Page("close");
		Assert.Equal("Fire beats Woods, Woods beats Water, Water beats Fire.", Caption());
	}

	[Fact]
	public void AStorePackIsBoughtOpenedAndOneCardDiscarded()
	{
		TestGame.BootToMain();
		TestGame.ThisUser.gold = 100;
		TestGame.Click("ShopButton");
		Page("rpc buyPackage?size=Small");
		TestGame.RunUntil(() => TestGame.WebView.Last().StartsWith("result buyPackage"));
		// The result line reads "result buyPackage " followed by JSON, so the package id is parsed
		// from the text after that prefix.
		string id = JsonDocument.Parse(TestGame.WebView.Last().Substring("result buyPackage ".Length)).RootElement.GetProperty("packageId").GetString();
		Page("cardopen " + id);
		TestGame.RunUntil(() => Application.loadedLevelName == "CardOpenScene");
		TestGame.RunUntil(() => GameObject.Find("CountText").GetComponent<tk2dTextMesh>().text == "1/3");
		Assert.Equal(12 + 3, TestGame.ThisUser.deck.Count);
		TestGame.Click("DiscardButton");
		Assert.Contains("Discard", PhoneActivity.AlertText);
		// An empty answer is not a yes, so no destroyCard request may follow; the half second
		// gives a stray request time to show up.
		PhoneActivity.AnswerAlert("");
		TestGame.Run(0.5f);
		Assert.False(TestGame.Requested("w.dof.server.example/rpc/destroyCard"));
		TestGame.Click("DiscardButton");
		PhoneActivity.AnswerAlert("Yes");
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/destroyCard"));
		TestGame.RunUntil(() => TestGame.ThisUser.deck.Count == 14);
		TestGame.RunUntil(() => GameObject.Find("CountText").GetComponent<tk2dTextMesh>().text == "2/3");
		Assert.Single(TestGame.Requests, r => r == "w.dof.server.example/rpc/destroyCard");
		TestGame.Click("NextButton");
		TestGame.Click("FinishButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "MainScene");
		Assert.Equal("http://w.dof.server.example/rpc/webview/store", TestGame.WebView.Last());
	}

	[Theory]
	[InlineData(3, 1, "The card evolved!")]
	[InlineData(3, 2, "The fortification failed.")]
	[InlineData(3, 0, "The fortification failed and the card grew weaker.")]
	[InlineData(2, 0, "The fortification failed; the card is as weak as it can be.")]
	[InlineData(3, 3, "The fortification failed and the card was destroyed.")]
	public void FortifyingACardShowsItsOutcome(int power, int fortified, string caption)
	{
		TestGame.BootToMain();
		// Each case resets the deck, then sets the first card's power and its stored fortification
		// count, which together pick the caption that is expected.
		TestGame.ThisUser.deck = Servers.Rpc.StartingDeck();
		System.Collections.Generic.Dictionary<string, object> card = TestGame.ThisUser.deck[0];
		card["cardPower"] = power;
		TestGame.ThisUser.fortifications[(string)card["unique_id"]] = fortified;
		TestGame.Click("InventoryButton");
		Page("fortify " + card["unique_id"]);
		TestGame.RunUntil(() => Application.loadedLevelName == "FortificationScene");
		// An object shown on success that has no renderer of its own.
		FortificationAnimation animation = Object.FindObjectOfType<FortificationAnimation>();
		((System.Collections.Generic.List<GameObject>)typeof(FortificationAnimation).GetField("gameObjectForUpgradeSuccessful", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(animation)).Add(new GameObject("Caption"));
		TestGame.RunUntil(() => GameObject.Find("FortCaption") != null && GameObject.Find("FortCaption").GetComponent<SysFontText>().Text == caption, 10f);
		TestGame.RunUntil(() => GameObject.Find("ExitButton").renderer.enabled, 10f);
		TestGame.Click("ExitButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "MainScene");
		Assert.Equal("http://w.dof.server.example/rpc/webview/inventory?recent=1", TestGame.WebView.Last());
	}

	[Fact]
	public void APageRpcThatFailsTellsThePage()
	{
		TestGame.BootToMain();
		TestGame.Click("GiftButton");
		TestGame.Click("InfoButton");
		Page("rpc noSuchThing?a=1");
		// The failure reaches the page through webViewFailure, which the test hook logs as
		// "failure", the rpc name and its second argument.
		TestGame.RunUntil(() => TestGame.WebView.Last().StartsWith("failure noSuchThing 9"));
	}
}
