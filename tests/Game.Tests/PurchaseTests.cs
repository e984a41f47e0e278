/*
 * Runs purchases started from the in-game store page. Page posts a message as the web view would,
 * and entries in PhoneActivity.Methods are swapped to fake the phone store's dialogs.
 * TestGame.Billing.Received records each message the game sends to billing. Swapped methods and
 * environment variables are shared by the whole process, so each test puts them back in finally.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	static void Page(string message)
	{
		PhoneActivity.UnitySendMessage("WebviewManager", "OnWebMessage", message);
	}

	static void ToStore()
	{
		TestGame.BootToMain();
		// Billing messages from the boot are cleared, so the indexes and counts below see only the
		// store's messages.
		TestGame.Billing.Received.Clear();
		TestGame.Click("ShopButton");
	}

	[Fact]
	public void AnUnpaidCarrierPurchaseFailsAndIsReportedToBilling()
	{
		ToStore();
		Page("buy page-token 1");
		TestGame.RunUntil(() => TestGame.Billing.Received.Contains("534 result 0 error -1"));
		// The first message billing receives for this purchase is "532".
		Assert.Equal("532", TestGame.Billing.Received[0]);
		TestGame.Run(0.5f);
		// A failed carrier purchase never reaches the game server, so the user's rune count stays
		// at 0.
		Assert.False(TestGame.Requested("w.dof.server.example/rpc/purchaseRune"));
		Assert.Equal(0, TestGame.ThisUser.rune);
	}

	[Fact]
	public void APaidCarrierPurchaseAddsTheRunesAndReopensTheStore()
	{
		ToStore();
		// The default handler is kept so that finally can restore it.
		System.Func<object[], object> unpaid = PhoneActivity.Methods["PopPurchaseTStore"];
		PhoneActivity.Methods["PopPurchaseTStore"] = a =>
		{
			// The fake calls back on the object named by its first argument, reporting the query
			// and then the purchase as complete.
			PhoneActivity.UnitySendMessage(a[0].ToString(), "onItemQueryComplete", "0,ok");
			PhoneActivity.UnitySendMessage(a[0].ToString(), "onItemPurchaseComplete", "0,ok");
			return null;
		};
		try
		{
			Page("buy page-token 2 1234");
			// After a paid purchase the store page is loaded again with amount=-1.
			TestGame.RunUntil(() => TestGame.WebView.Last() == "http://w.dof.server.example/rpc/webview/store?tab=rune&amount=-1");
			Assert.NotEmpty(TestGame.LastRequest["/rpc/purchaseRune"].Form["purchaseToken"]);
			// The fake server adds 50 runes for this purchase.
			Assert.Equal(50, TestGame.ThisUser.rune);
			TestGame.RunUntil(() => TestGame.Billing.Received.Contains("534 result 1 error 0"));
		}
		finally
		{
			PhoneActivity.Methods["PopPurchaseTStore"] = unpaid;
		}
	}

	[Fact]
	public void AStoreErrorTwoThousandThreeRefundsTheRunes()
	{
		ToStore();
		TestGame.ThisUser.rune = 10;
		// With a last addition of 10 on a balance of 10, a refund brings the balance to 0.
		TestGame.ThisUser.lastRuneAddition = 10;
		// The error is sent straight to the purchase object, as the store's callback would be.
		GameObject.Find("DOFPurchaseSKFree").SendMessage("onError", "2003,0");
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/cancelLastPurchase"));
		TestGame.RunUntil(() => TestGame.ThisUser.rune == 0);
	}

	[Fact]
	public void TheSixthPurchaseOfTheDayIsRefusedWithTheCarriersMessage()
	{
		// This fixed number is what the daily count is kept against in this test.
		System.Environment.SetEnvironmentVariable("PHONE_NUMBER", "01099990000");
		try
		{
			ToStore();
			for (int i = 0; i < 5; i++)
			{
				Page("buy page-token 1");
				// The lambda reads i while RunUntil runs within the same iteration, so it waits
				// for exactly i + 1 "534" messages.
				TestGame.RunUntil(() => TestGame.Billing.Received.Count(r => r.StartsWith("534")) == i + 1);
				TestGame.RunUntil(() => NetworkGO.instance.currentProcess == NetworkGO.Process.Close);
				// The closed socket's last error comes about 0.7 s after the reply; a purchase started
				// before it would be ended by it (both sockets have id 1), as a person never buys that fast.
				System.Threading.Thread.Sleep(1500);
				TestGame.Run(0.2f);
			}
			Page("buy page-token 1");
			TestGame.RunUntil(() => PhoneActivity.AlertText != null && PhoneActivity.AlertText.Contains("일 구매한도"));
			// The sixth purchase is refused before billing, so only five "534" messages were
			// received.
			Assert.Equal(5, TestGame.Billing.Received.Count(r => r.StartsWith("534")));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("PHONE_NUMBER", null);
		}
	}

	[Fact]
	public void APaidPlayStorePurchaseIsRegisteredAndAddsTheRunes()
	{
		System.Environment.SetEnvironmentVariable("PHONE_STORE", "Play");
		System.Func<object[], object> unpaid = PhoneActivity.Methods["popPurchaseDlg"];
		// The fake answers the purchase dialog at once with a receipt, which the game then
		// forwards in purchaseRune.
		PhoneActivity.Methods["popPurchaseDlg"] = a => { PhoneActivity.UnitySendMessage(a[0].ToString(), "onRequestPurchaseCallback", "1,receipt-1"); return null; };
		try
		{
			ToStore();
			Page("buy page-token 1 1234");
			TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/purchaseRune"));
			// The alert naming the 10 runes comes after the server has added them.
			TestGame.RunUntil(() => PhoneActivity.AlertText != null && PhoneActivity.AlertText.Contains("10"));
			Assert.Contains("530", TestGame.Billing.Received);
			Assert.Equal("1,receipt-1", TestGame.LastRequest["/rpc/purchaseRune"].Form["receipt"]);
			Assert.Equal(10, TestGame.ThisUser.rune);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("PHONE_STORE", null);
			PhoneActivity.Methods["popPurchaseDlg"] = unpaid;
		}
	}
}

public class GiftTests
{
	[Fact]
	public void AnOfferwallGiftIsPutToTheWalletOnce()
	{
		// The gift string gives 5 runes and 100 gold, and both are put to the wallet in one
		// request.
		System.Environment.SetEnvironmentVariable("PHONE_GIFT", "VC1=5|VC2=100");
		try
		{
			TestGame.BootToMain();
			TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/putuserwallet"));
			TestGame.RunUntil(() => PhoneActivity.AlertText == "Free 100Golds!");
			Assert.Equal("5", TestGame.LastRequest["/rpc/putuserwallet"].Form["rune"]);
			Assert.Equal(5, TestGame.ThisUser.rune);
			Assert.Equal(100, TestGame.ThisUser.gold);
			// A pause and resume, followed by frames and real time for any background request,
			// must not put the gift a second time.
			PlayerLoop.Pause(true);
			PlayerLoop.Pause(false);
			TestGame.Run(1f);
			System.Threading.Thread.Sleep(300);
			Assert.Equal(1, TestGame.Requests.Count(r => r.EndsWith("/rpc/putuserwallet")));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("PHONE_GIFT", null);
		}
	}
}
