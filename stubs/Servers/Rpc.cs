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
		public string avatarId = "Default";
		public string signiture = "";
		public int wincount;
		public string notification = "";
		public string lastExtraDay;
		public List<Dictionary<string, object>> deck;
		public int gold;
		public int rune;
		public int lastRuneAddition;
		/// <summary>How many times each card, by unique id, was fortified.</summary>
		public Dictionary<string, int> fortifications = new Dictionary<string, int>();
	}

	public class Battle
	{
		public User user;
		public int opponentType;
	}

	public class Package
	{
		public User owner;
		public string packageType;
		public string packageSize;
		public List<Dictionary<string, object>> cards;
	}

	public class GameState
	{
		public readonly Dictionary<string, User> UsersByDevice = new Dictionary<string, User>();
		public readonly Dictionary<string, User> UsersByToken = new Dictionary<string, User>();
		/// <summary>Battles started and not yet reported: battle token to the user who plays it.</summary>
		public readonly Dictionary<string, Battle> Battles = new Dictionary<string, Battle>();
		/// <summary>Card packs not yet opened, by package id.</summary>
		public readonly Dictionary<string, Package> Packages = new Dictionary<string, Package>();
		/// <summary>The last price each phone number asked the billing server for (filled by the billing stand-in).</summary>
		public readonly Dictionary<string, int> LastPrice = new Dictionary<string, int>();
		/// <summary>Devices whose accounts are blocked: auth answers result 4.</summary>
		public readonly HashSet<string> BlockedDevices = new HashSet<string>();
		/// <summary>The server notification each new user is given (shown once at its profile).</summary>
		public string Notification = "";

		public User UserForDevice(string deviceId)
		{
			User u;
			if (!UsersByDevice.TryGetValue(deviceId, out u))
			{
				u = new User { deviceId = deviceId, token = Guid.NewGuid().ToString("N"), nickName = "Player" + (UsersByDevice.Count + 1), notification = Notification };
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
				case "checkPlayable":
					// A single player's random duel needs the tutorial done; a network duel needs an avatar.
					if (form.ContainsKey("isSingle") && form["isSingle"] == "1" ? user.playedTutorialLevel < 1 : string.IsNullOrEmpty(user.avatarId) || user.avatarId == "Default")
						return HttpReply.Text(Envelope(5, "tutorial not finished", null));
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, string> { { "level", user.level.ToString() }, { "nickname", user.nickName } }));
				case "retrieveUserAndCardData":
					return HttpReply.Text(Envelope(0, "", DuelData(state, user, form)));
				case "reportWinLose":
					return HttpReply.Text(Report(state, user, form));
				case "checkUnpackCards":
					Package pack;
					if (!form.ContainsKey("packageId") || !state.Packages.TryGetValue(form["packageId"], out pack) || pack.owner != user)
						return HttpReply.Text(Envelope(6, "no such package", null));
					state.Packages.Remove(form["packageId"]);
					(user.deck ?? (user.deck = StartingDeck())).AddRange(pack.cards);
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, object>
						{ { "unPackedCardsList", pack.cards }, { "packageType", pack.packageType }, { "packageSize", pack.packageSize } }));
				case "destroyCard":
					Dictionary<string, object> gone = user.deck == null ? null : user.deck.Find(c => (string)c["unique_id"] == form["id"]);
					if (gone == null)
						return HttpReply.Text(Envelope(6, "no such card", null));
					user.deck.Remove(gone);
					user.gold += 10 * int.Parse(form["power"]);
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, int> { { "gold", user.gold } }));
				case "getUpgradeInfo":
					return HttpReply.Text(Upgrade(user, form.ContainsKey("sid") ? form["sid"] : ""));
				case "buyPackage":
					// A small pack of three cards for 100 gold, a large one of five for 150.
					bool large = form.ContainsKey("size") && form["size"] == "Large";
					if (user.gold < (large ? 150 : 100))
						return HttpReply.Text(Envelope(8, "not enough gold", null));
					user.gold -= large ? 150 : 100;
					string id = Guid.NewGuid().ToString("N");
					List<Dictionary<string, object>> cards = StartingDeck().GetRange(large ? 4 : 6, large ? 5 : 3);
					state.Packages[id] = new Package { owner = user, packageType = "Normal", packageSize = large ? "Large" : "Small", cards = cards };
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, object> { { "packageId", id }, { "gold", user.gold } }));
				case "getUserDeck":
					return HttpReply.Text(Envelope(0, "", user.deck ?? (user.deck = StartingDeck())));
				case "purchaseRune":
					// Runes for the price the billing server last saw from this phone: 110 a rune. A Play
					// store purchase is registered with billing as the rune request comes, so it may wait
					// up to two seconds for it.
					string phone;
					int price = 0;
					r.Headers.TryGetValue("Dof-phone", out phone);
					for (int wait = 0; wait < 20 && phone != null; wait++)
					{
						lock (state.LastPrice)
							if (state.LastPrice.ContainsKey(phone))
								break;
						System.Threading.Thread.Sleep(100);
					}
					lock (state.LastPrice)
					{
						if (phone == null || !state.LastPrice.TryGetValue(phone, out price) || !form.ContainsKey("purchaseToken"))
							return HttpReply.Text(Envelope(8, "no purchase to add", null));
						state.LastPrice.Remove(phone);
					}
					user.lastRuneAddition = price / 110;
					user.rune += user.lastRuneAddition;
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, int> { { "runeAddition", user.lastRuneAddition } }));
				case "cancelLastPurchase":
					user.rune -= user.lastRuneAddition;
					user.lastRuneAddition = 0;
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, int> { { "rune", user.rune } }));
				case "putuserwallet":
					int rune = int.Parse(form["rune"]), gold = int.Parse(form["gold"]);
					user.rune += rune;
					user.gold += gold;
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, int> { { "rune", rune }, { "gold", gold } }));
				case "setAvatar":
					user.avatarId = form["avatarId"];
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, string> { { "avatarId", user.avatarId } }));
				case "getUserWallet":
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, int> { { "gold", user.gold }, { "rune", user.rune } }));
				case "getUserInfo":
					string note = user.notification;
					user.notification = "";
					if (form.ContainsKey("isExtra") && form["isExtra"] == "1")
						user.lastExtraDay = DateTime.UtcNow.ToString("yyyy-MM-dd");
					return HttpReply.Text(Envelope(0, "", new Dictionary<string, object>
					{
						{ "nickName", user.nickName }, { "level", user.level }, { "playedTutorialLevel", user.playedTutorialLevel },
						{ "wincount", user.wincount }, { "HP", 20 }, { "avatarId", user.avatarId },
						{ "signiture", user.signiture }, { "notification", note }
					}));
			}
			return HttpReply.Text(Envelope(9, "unknown rpc " + name, null));
		}

		/// <summary>
		/// Records a duel's result (0 win, 1 lose, 2 draw, 3 the player left) once per battle. A win
		/// earns gold and a level-up; the first win over the tutorial's teacher finishes the tutorial
		/// and gives a small card pack.
		/// </summary>
		static string Report(GameState state, User user, Dictionary<string, string> form)
		{
			Battle battle;
			if (!form.ContainsKey("battleToken") || !state.Battles.TryGetValue(form["battleToken"], out battle) || battle.user != user)
				return Envelope(7, "unknown battle", null);
			state.Battles.Remove(form["battleToken"]);
			int result = int.Parse(form["result"]);
			bool won = result == 0;
			int gold = won ? 100 : result == 2 ? 50 : 20;
			user.gold += gold;
			string package = "";
			if (won)
			{
				user.wincount++;
				user.level++;
				if (battle.opponentType >= 10 && user.playedTutorialLevel < 1)
				{
					user.playedTutorialLevel = 1;
					package = Guid.NewGuid().ToString("N");
					List<Dictionary<string, object>> deck = StartingDeck();
					state.Packages[package] = new Package { owner = user, packageType = "Normal", packageSize = "Small", cards = new List<Dictionary<string, object>> { deck[6], deck[8], deck[10] } };
				}
			}
			return Envelope(0, "", new Dictionary<string, object>
			{
				{ "resultScore", user.wincount * 10 }, { "rewardImageList", new List<string> { "Reward_Gold" } },
				{ "rewardTextList", new List<string> { "You earned " + gold + " gold." } }, { "packageID", package }
			});
		}

		static readonly string[] upgradeResults = { "UPGRADE_FAILURE_DECREASE", "UPGRADE_SUCCESS", "UPGRADE_FAILURE", "UPGRADE_FAILURE_DESTROY" };

		/// <summary>
		/// Fortifies the user's card with that unique id. The outcome follows from how many times the
		/// card was fortified before (mod 4: decrease -2 or at power 2 or less the minimum, success +2,
		/// failure, destroyed); a monster's success evolves it.
		/// </summary>
		static string Upgrade(User user, string sid)
		{
			Dictionary<string, object> card = user.deck == null ? null : user.deck.Find(c => (string)c["unique_id"] == sid);
			if (card == null)
				return Envelope(0, "", new Dictionary<string, object> { { "type", "FUSION" }, { "result", "UPGRADE_ERROR_SID" }, { "rank", 0 } });
			int power = (int)card["cardPower"];
			int fortified;
			user.fortifications.TryGetValue(sid, out fortified);
			user.fortifications[sid] = fortified + 1;
			string result = upgradeResults[fortified % 4];
			if (result == "UPGRADE_FAILURE_DECREASE" && power <= 2)
				result = "UPGRADE_FAILURE_MIN";
			Dictionary<string, object> after = new Dictionary<string, object>(card);
			if (result == "UPGRADE_SUCCESS")
				after["cardPower"] = power + 2;
			else if (result == "UPGRADE_FAILURE_DECREASE")
				after["cardPower"] = power - 2;
			if (result == "UPGRADE_FAILURE_DESTROY")
				user.deck.Remove(card);
			else
				user.deck[user.deck.IndexOf(card)] = after;
			return Envelope(0, "", new Dictionary<string, object>
			{
				{ "type", ((string)card["webCardType"]).StartsWith("Monster") && result == "UPGRADE_SUCCESS" ? "EVOLVE" : "FUSION" }, { "result", result }, { "rank", power },
				{ "prevCardInfo", card }, { "currentCardInfo", result == "UPGRADE_FAILURE_DESTROY" ? null : after }
			});
		}

		static Dictionary<string, object> Profile(User u)
		{
			return new Dictionary<string, object>
			{
				{ "nickName", u.nickName }, { "level", u.level }, { "playedTutorialLevel", u.playedTutorialLevel },
				{ "wincount", u.wincount }, { "HP", 20 }, { "avatarId", u.avatarId }, { "signiture", u.signiture }, { "notification", "" }
			};
		}

		static Dictionary<string, object> Card(string name, string type, int power, string illust)
		{
			return new Dictionary<string, object>
			{
				{ "cardName", name }, { "description", name + ", power " + power + "." }, { "webCardType", type },
				{ "monsterAnimation", type.StartsWith("Monster") ? illust : "" }, { "cardPower", power }, { "unique_id", Guid.NewGuid().ToString("N") },
				{ "imageList", new Dictionary<string, string> { { "Illust", "Illust_" + illust }, { "AnimationResourceName", "Anim_" + illust } } },
				{ "soundList", new Dictionary<string, string> { { "Idle", "Sound_Idle" }, { "Attack", "Sound_Attack" }, { "Hit", "Sound_Hit" } } },
				{ "effectsList", new List<object>() }
			};
		}

		/// <summary>The starting deck every user gets: nine monsters, three of each element, and three tactics cards.</summary>
		public static List<Dictionary<string, object>> StartingDeck()
		{
			List<Dictionary<string, object>> deck = new List<Dictionary<string, object>>();
			string[] elements = { "Fire", "Water", "Woods" };
			for (int i = 0; i < 9; i++)
				deck.Add(Card(elements[i % 3] + " Beast " + (i / 3 + 1), "Monster" + elements[i % 3], 3 + i / 3 * 2, elements[i % 3] + "Beast"));
			for (int i = 0; i < 3; i++)
				deck.Add(Card("Scroll " + (i + 1), i == 2 ? "TacticsItem" : "TacticsMagic", 1 + i, "Scroll"));
			deck[9]["effectsList"] = new List<object> { new Dictionary<string, object>
				{ { "effectPower", 3 }, { "effectDuration", 1 }, { "resourceName", "Heal" }, { "name", "Heal" }, { "description", "Heals 3 HP while your HP is 15 or less." } } };
			return deck;
		}

		/// <summary>
		/// Both players and their decks for a duel. Against the computer (a token-less opponent) the
		/// opponent is the teacher of that tutorial level (opponentType), or a rival for 1.
		/// </summary>
		static Dictionary<string, object> DuelData(GameState state, User user, Dictionary<string, string> form)
		{
			string opponentToken;
			form.TryGetValue("opponentToken", out opponentToken);
			int opponentType;
			int.TryParse(form.ContainsKey("opponentType") ? form["opponentType"] : "0", out opponentType);
			User opponent;
			if (string.IsNullOrEmpty(opponentToken) || !state.UsersByToken.TryGetValue(opponentToken, out opponent))
				opponent = new User { nickName = opponentType >= 10 ? "Teacher " + (opponentType - 9) : "Rival", level = Math.Max(1, opponentType - 9), avatarId = "Witch" };
			string battle = Guid.NewGuid().ToString("N");
			state.Battles[battle] = new Battle { user = user, opponentType = opponentType };
			return new Dictionary<string, object>
			{
				{ "battleToken", battle }, { "myUserData", Profile(user) }, { "yourUserData", Profile(opponent) },
				{ "myCardData", user.deck ?? (user.deck = StartingDeck()) }, { "yourCardData", opponent.deck ?? StartingDeck() }
			};
		}
	}
}
