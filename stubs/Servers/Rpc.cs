/*
 * The RPCs of the game's web server stand-in ("<base>/rpc/<name>", form fields and Dof-* headers),
 * answered from its own small state: the users, known by device id (a new device gets an
 * account), and their profiles. Every reply is the envelope {"result", "error", "contents"} with
 * the contents as JSON text. A user's notification is delivered once.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Servers
{
	public class User
	{
		public string token;
		public string deviceId;
		public string nickName;
		public int level = 1;
		public int playedTutorialLevel;
		public string avatarId = "";
		public string signiture = "";
		public int wincount;
		public string notification = "";
		public string lastExtraDay;
	}

	public class GameState
	{
		public readonly Dictionary<string, User> UsersByDevice = new Dictionary<string, User>();
		public readonly Dictionary<string, User> UsersByToken = new Dictionary<string, User>();
		/// <summary>Devices whose accounts are blocked: auth answers result 4.</summary>
		public readonly HashSet<string> BlockedDevices = new HashSet<string>();

		public User UserForDevice(string deviceId)
		{
			User u;
			if (!UsersByDevice.TryGetValue(deviceId, out u))
			{
				u = new User { deviceId = deviceId, token = Guid.NewGuid().ToString("N"), nickName = "Player" + (UsersByDevice.Count + 1) };
				UsersByDevice[deviceId] = u;
				UsersByToken[u.token] = u;
			}
			return u;
		}
	}

	public static class Rpc
	{
		public static string Envelope(int result, string error, object contents)
		{
			return JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "result", result },
				{ "error", error },
				{ "contents", contents == null ? "" : JsonSerializer.Serialize(contents, new JsonSerializerOptions { IncludeFields = true }) }
			});
		}

		public static HttpReply Handle(GameState state, string name, HttpRequest r)
		{
			string device, token;
			r.Headers.TryGetValue("Dof-deviceid", out device);
			r.Headers.TryGetValue("Dof-usertoken", out token);
			User user = null;
			if (token != null)
				state.UsersByToken.TryGetValue(token, out user);
			Dictionary<string, string> form = r.Form;
			switch (name)
			{
				case "auth":
					if (string.IsNullOrEmpty(device))
						return HttpReply.Text(Envelope(10, "no device id", null));
					if (state.BlockedDevices.Contains(device))
						return HttpReply.Text(Envelope(4, "blocked", null));
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, string> { { "userToken", state.UserForDevice(device).token } }));
			}
			if (user == null)
				return HttpReply.Text(Envelope(11, "unknown user token", null));
			switch (name)
			{
				case "getUserInfo":
					string note = user.notification;
					user.notification = "";
					if (form.ContainsKey("isExtra") && form["isExtra"] == "1")
						user.lastExtraDay = DateTime.UtcNow.ToString("yyyy-MM-dd");
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, object>
					{
						{ "nickName", user.nickName }, { "level", user.level }, { "playedTutorialLevel", user.playedTutorialLevel },
						{ "wincount", user.wincount }, { "HP", 20 }, { "avatarId", user.avatarId }, { "nationality", "en" },
						{ "signiture", user.signiture }, { "numberOfUserCards", 0 }, { "numberOfUserPlatinumCards", 0 },
						{ "runePurchasedEver", false }, { "notification", note }
					}));
			}
			return HttpReply.NotFound("/rpc/" + name);
		}
	}
}
