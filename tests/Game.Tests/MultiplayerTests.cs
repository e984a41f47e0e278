using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

	[Fact]
	public void TwoPlayersMeetThroughTheRelayAndTheOneWhoStaysWins()
	{
		TestGame.Boot();
		TestGame.ThisUser.avatarId = "Knight";
		TestGame.Web.State.UserForDevice("other-phone").avatarId = "Witch";
		List<string> output = new List<string>();
		Process other = OtherPlayer("other-phone", "wait 10\nclick anywhere\nwait 4\nclick MultiplayButton\nwait 90\nquit\n", output);
		TestGame.RealTime = true;
		try
		{
			TestGame.TapNoticeAndLogin();
			TestGame.RunUntil(() => Saw(output, "Now waiting in matchmaking room"), 90f, 90);
			TestGame.Click("MultiplayButton");
			TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene", 90f, 90);
			Assert.Equal("0", TestGame.LastRequest["/rpc/checkPlayable"].Form["isSingle"]);
			TestGame.RunUntil(() => Saw(output, "[scene] DuelScene"), 60f, 60);
			TestGame.RunUntil(() => DuelSequenceManager.Instance.yourPlayer.nickName == TestGame.Web.State.UserForDevice("other-phone").nickName, 20f, 20);
			Assert.False(DuelSequenceManager.Instance.networkManager.isOffline);

			// The opponent leaves mid-duel: the one who stays wins.
			TestGame.RunUntil(() => DuelSequenceManager.Instance.shouldCheckOtherUserDisconnection, 60f, 60);
			other.Kill();
			TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/reportWinLose"), 30f, 30);
			Assert.Equal("0", TestGame.LastRequest["/rpc/reportWinLose"].Form["result"]);
		}
		finally
		{
			TestGame.RealTime = false;
			if (!other.HasExited)
				other.Kill();
			PhotonNetwork.Disconnect();
		}
	}
}
