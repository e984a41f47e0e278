using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>A second Player in its own process, fed typed commands; its output lines are kept.</summary>
	static Process OtherPlayer(string device, string commands, List<string> output)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.Environment["http_proxy"] = "http://127.0.0.1:" + TestGame.WebPort;
		start.Environment["PHOTON_RELAY"] = "127.0.0.1:" + TestGame.Relay.Port;
		start.Environment["UNITY_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		start.Environment["PHONE_ANDROID_ID"] = device;
		Process p = Process.Start(start);
		p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
		p.BeginOutputReadLine();
		p.StandardInput.Write(commands);
		p.StandardInput.Flush();
		return p;
	}

	static bool Saw(List<string> output, string line)
	{
		lock (output)
			return output.Any(l => l.Contains(line));
	}

	/// <summary>The other Player's screen: what its "screen" command prints (asked twice: the second echo ends the first).</summary>
	static List<string> ScreenOf(Process other, List<string> output)
	{
		int from;
		lock (output)
			from = output.Count;
		other.StandardInput.Write("screen\nscreen\n");
		other.StandardInput.Flush();
		for (int i = 0; i < 100; i++)
		{
			Thread.Sleep(20);
			lock (output)
			{
				List<string> lines = output.Skip(from).ToList();
				int first = lines.IndexOf("> screen"), second = lines.IndexOf("> screen", first + 1);
				if (first >= 0 && second > first)
					return lines.GetRange(first + 1, second - first - 1);
			}
		}
		return new List<string>();
	}

	/// <summary>
	/// Taps this Player's choice once the duel asks for it: its first two monsters, no tactics, and
	/// the first of its fighting monsters to keep fighting.
	/// </summary>
	static void TapWhenAsked(ref string asked)
	{
		DuelSequenceManager duel = DuelSequenceManager.Instance;
		string now = duel.currentTurn + " " + duel.uiManager.cardSelectionMode;
		if (duel.uiManager.cardSelectionMode == CardSelectionAcceptMode.None || now == asked)
			return;
		asked = now;
		TestGame.Run(1f);
		if (duel.uiManager.cardSelectionMode == CardSelectionAcceptMode.MonsterSelect)
			foreach (DuelCard card in duel.myHand.CardList.Where(c => c is DuelCardMonster).Take(2).ToList())
			{
				TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject), 0.4f);
				TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject), 0.4f);
			}
		if (duel.uiManager.cardSelectionMode == CardSelectionAcceptMode.RetreatSelect)
			TestGame.Click(Collider.ClickName(duel.myBattleZone.CardList.First(c => c is DuelCardMonster).cardVisualization.gameObject), 0.4f);
		TestGame.Click("PhaseButton");
	}

	/// <summary>
	/// Taps the other Player's choice, as a person reading its screen would, while its selection
	/// timer runs: at a turn's first choice the first two monsters it shows face up, later the first
	/// of them (keeps it fighting) and the phase button (no tactics).
	/// </summary>
	static void OtherTapsWhenAsked(Process other, List<string> output, ref int turn, ref List<string> picks)
	{
		if (turn != DuelSequenceManager.Instance.currentTurn)
		{
			turn = DuelSequenceManager.Instance.currentTurn;
			picks = null;
		}
		List<string> screen = ScreenOf(other, output);
		string timer = screen.FirstOrDefault(l => l.StartsWith("TimerNumber "));
		int left;
		if (timer == null || !int.TryParse(timer.Substring(12).Trim('"'), out left) || left > 29)
			return;
		string taps;
		if (picks == null)
		{
			picks = screen.Where(l => l.StartsWith("[tap] CardVisualMonster") && l.Contains('"')).Select(l => l.Split(' ')[1]).Take(2).ToList();
			taps = string.Concat(picks.Select(c => "click " + c + "\nwait 0.4\nclick " + c + "\nwait 0.4\n"));
		}
		else
			taps = "click " + picks[0] + "\nwait 0.4\n";
		other.StandardInput.Write(taps + "click PhaseButton\nwait 3\n");
		other.StandardInput.Flush();
	}

	/// <summary>
	/// This user and a second Player (fed its commands after its own way to Multiplay) meet through
	/// the relay; once this one's duel scene is loaded the duel goes on as given. The Player is
	/// stopped at the end.
	/// </summary>
	static void InANetworkedDuel(string otherCommands, Action<Process, List<string>> duel)
	{
		TestGame.Boot();
		TestGame.ThisUser.avatarId = "Knight";
		TestGame.Web.State.UserForDevice("other-phone").avatarId = "Witch";
		List<string> output = new List<string>();
		Process other = OtherPlayer("other-phone", "wait 10\nclick anywhere\nwait 4\nclick MultiplayButton\n" + otherCommands, output);
		TestGame.RealTime = true;
		try
		{
			TestGame.TapNoticeAndLogin();
			TestGame.RunUntil(() => Saw(output, "Now waiting in matchmaking room"), 90f, 90);
			TestGame.Click("MultiplayButton");
			TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene", 90f, 90);
			duel(other, output);
		}
		finally
		{
			TestGame.RealTime = false;
			if (!other.HasExited)
				other.Kill();
			PhotonNetwork.Disconnect();
		}
	}

	[Fact]
	public void TwoPlayersTapThroughANetworkedDuelToOppositeResultsThenPlayAgainOrGoBack()
	{
		InANetworkedDuel("", (other, output) =>
		{
			Dictionary<string, string> results = new Dictionary<string, string>();
			TestGame.Override = r =>
			{
				if (r.Path == "/rpc/reportWinLose")
					lock (results)
						results[TestGame.Web.State.Battles[r.Form["battleToken"]].user.deviceId] = r.Form["result"];
				return null;
			};
			string asked = null;
			int turn = -1;
			List<string> picks = null;
			System.Diagnostics.Stopwatch sinceLook = System.Diagnostics.Stopwatch.StartNew();
			TestGame.RunUntil(() =>
			{
				if (Application.loadedLevelName == "DuelScene" && DuelSequenceManager.Instance != null)
				{
					TapWhenAsked(ref asked);
					if (sinceLook.Elapsed.TotalSeconds > 1)
					{
						OtherTapsWhenAsked(other, output, ref turn, ref picks);
						sinceLook.Restart();
					}
				}
				lock (results)
					return results.Count == 2;
			}, 900f, 900);
			string mine = results[TestGame.ThisUser.deviceId];
			Assert.Contains(mine, new[] { "0", "1", "2" });
			Assert.Equal(mine == "0" ? "1" : mine == "1" ? "0" : "2", results["other-phone"]);

			// Play again: back to matchmaking; from there Back leads to the main menu.
			TestGame.RunUntil(() => Application.loadedLevelName == "RewardScene", 30f, 30);
			TestGame.Click("NextButton");
			TestGame.Click("ExitButton");
			PhoneActivity.AnswerAlert(InterScene.Instance.LocalizedText.SystemTextWithIndex(16));
			TestGame.RunUntil(() => Application.loadedLevelName == "ConnectionScene", 10f, 10);
			TestGame.RunUntil(() => PhotonNetwork.room != null, 30f, 30);
			TestGame.Click("BackButton");
			TestGame.RunUntil(() => Application.loadedLevelName == "MainScene", 10f, 10);
			Assert.False(PhotonNetwork.connected);
		});
	}

	[Fact]
	public void TheMatchmakingGaugeShowsItsPhaseAgainAfterAnError()
	{
		TestGame.BootToMain();
		LoadingGauge gauge = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("LoadingGauge"))).GetComponent<LoadingGauge>();
		gauge.ShowPhase(1, 0, true);
		Assert.Equal("Connecting", gauge.captionToShow.Text);
		gauge.ShowError(0);
		gauge.ShowPhase(1, 0, true);
		Assert.Equal("Connecting", gauge.captionToShow.Text);
	}

	[Fact]
	public void TwoPlayersMeetThroughTheRelayAndTheOneWhoStaysWins()
	{
		InANetworkedDuel("wait 90\nquit\n", (other, output) =>
		{
			Assert.Equal("0", TestGame.LastRequest["/rpc/checkPlayable"].Form["isSingle"]);
			TestGame.RunUntil(() => Saw(output, "[scene] DuelScene"), 60f, 60);
			TestGame.RunUntil(() => DuelSequenceManager.Instance.yourPlayer.nickName == TestGame.Web.State.UserForDevice("other-phone").nickName, 20f, 20);
			Assert.False(DuelSequenceManager.Instance.networkManager.isOffline);

			// The opponent leaves while a choice is asked: the one who stays wins and gets the reward.
			TestGame.RunUntil(() => DuelSequenceManager.Instance.shouldCheckOtherUserDisconnection && DuelSequenceManager.Instance.uiManager.cardSelectionMode != CardSelectionAcceptMode.None, 60f, 60);
			other.Kill();
			TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/reportWinLose"), 30f, 30);
			Assert.Equal("0", TestGame.LastRequest["/rpc/reportWinLose"].Form["result"]);
			TestGame.RunUntil(() => Application.loadedLevelName == "RewardScene", 30f, 30);
		});
	}
}
