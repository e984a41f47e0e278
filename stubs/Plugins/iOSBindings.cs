/*
 * Stand-ins for the iOS native bindings the game calls (Flurry analytics, Game Center,
 * ChartBoost ads): each call is printed as "[ios] name(args)" and changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static class IOSCall
{
	public static void Print(string name, params object[] args)
	{
		Console.WriteLine("[ios] " + name + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
	}
}

public static class FlurryBinding
{
	public static void startSession(string apiKey) { IOSCall.Print("Flurry.startSession", apiKey); }
	public static void setSessionReportsOnCloseEnabled(bool enabled) { IOSCall.Print("Flurry.setSessionReportsOnCloseEnabled", enabled); }
	public static void setSessionReportsOnPauseEnabled(bool enabled) { IOSCall.Print("Flurry.setSessionReportsOnPauseEnabled", enabled); }
	public static void logEvent(string eventName, bool isTimed) { IOSCall.Print("Flurry.logEvent", eventName, isTimed); }
	public static void endTimedEvent(string eventName) { IOSCall.Print("Flurry.endTimedEvent", eventName); }

	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		IOSCall.Print("Flurry.endTimedEvent", eventName, string.Join(";", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		IOSCall.Print("Flurry.logEventWithParameters", eventName, string.Join(";", parameters.Select(p => p.Key + "=" + p.Value)), isTimed);
	}
}

public static class GameCenterBinding
{
	/// <summary>
	/// Always false here, so callers take the path for a device without Game Center; the real
	/// binding reports whether Game Center is available on the device.
	/// </summary>
	public static bool isGameCenterAvailable() { IOSCall.Print("GameCenter.isGameCenterAvailable"); return false; }
	public static void authenticateLocalPlayer() { IOSCall.Print("GameCenter.authenticateLocalPlayer"); }
	public static void reportScore(long score, string leaderboardId) { IOSCall.Print("GameCenter.reportScore", score, leaderboardId); }
	public static void showLeaderboardWithTimeScope(Enum timeScope) { IOSCall.Print("GameCenter.showLeaderboardWithTimeScope", timeScope); }
}

public static class ChartBoostBinding
{
	public static void init(string appId, string appSignature) { IOSCall.Print("ChartBoost.init", appId, appSignature); }
}
