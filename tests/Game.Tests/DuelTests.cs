/*
 * Plays the game end to end through the TestGame helpers: booting, logging in, clicking objects by
 * name, running the game until a condition holds and reading the form of the last request sent to
 * a path. The tests follow the single-play story into the tutorial duel and check its rules on the
 * live DuelSequenceManager: picking monsters, damage and death, a heal's HP limit, effects with
 * too few monsters, emptying the hand, the battle camera and phase waits. DuelFlowTests covers
 * quitting mid-duel and the random duels after the tutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DuelTests
{
	[Fact]
	public void SinglePlayStoryLeadsIntoTheTutorialDuel()
	{
		TestGame.BootToMain();
		string opponent = null;
		// Subscribed before the click so the nickname is captured when the web data arrives; it is
		// compared below with what the duel manager holds once the duel scene is up.
		DuelManagerForInterScene.WebInformationAvail += () => opponent = InterScene.Instance.duelManager.YourUserData.nickName;
		TestGame.Click("SingleplayButton");
		Assert.Equal("DialogueScene", Application.loadedLevelName);
		TestGame.Click("NextButton");
		Assert.Equal("Win your first duel against the teacher.", GameObject.Find("Caption").GetComponent<SysFontText>().Text);
		TestGame.Click("NextButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene");
		Assert.Equal("10", TestGame.LastRequest["/rpc/retrieveUserAndCardData"].Form["opponentType"]);
		Assert.Equal(InterScene.Instance.duelManager.YourUserData.nickName, opponent);
		TestGame.Run(5f);
		// Deck and hand are summed so the count holds however many cards have been drawn by then.
		Assert.Equal(12, DuelSequenceManager.Instance.myDeck.CardList.Count + DuelSequenceManager.Instance.myHand.CardList.Count);
	}
}

public class DuelPlayTests
{
	/// <summary>
	/// Main menu, single play, two dialogue pages, then the duel scene.
	/// </summary>
	static void ToTutorialDuel()
	{
		TestGame.BootToMain();
		TestGame.Click("SingleplayButton");
		TestGame.Click("NextButton");
		TestGame.Click("NextButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene");
	}

	[Fact]
	public void ADuelLeftToTheTimersEndsInAReportedResultAndTheReward()
	{
		ToTutorialDuel();
		// No input is given, so the whole duel plays out on its timers, which is why this wait
		// gets 2000f where the others get far less.
		TestGame.RunUntil(() => Application.loadedLevelName == "WinLoseDrawDisconnectScene", 2000f);
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/reportWinLose"));
		string result = TestGame.LastRequest["/rpc/reportWinLose"].Form["result"];
		// result is "0", "1" or "2" and picks the text to wait for below: "1", for example, waits
		// for LoseText.
		Assert.Contains(result, new[] { "0", "1", "2" });
		TestGame.RunUntil(() => GameObject.Find(result == "0" ? "WinText" : result == "1" ? "LoseText" : "DrawText") != null, 1f);
		TestGame.RunUntil(() => Application.loadedLevelName == "RewardScene");
		TestGame.RunUntil(() => GameObject.Find("RewardCaption").GetComponent<SysFontText>().Text.StartsWith("You earned"));
		TestGame.Click("NextButton");
		TestGame.Click("ExitButton", 2f);
		// A tutorial win opens its card pack; a loss goes back through the story to the same duel.
		TestGame.RunUntil(() => Application.loadedLevelName == (result == "0" ? "CardOpenScene" : "DuelScene"));
	}

	[Fact]
	public void ThePlayerPicksTwoMonstersByTappingThem()
	{
		ToTutorialDuel();
		TestGame.RunUntil(() => DuelSequenceManager.Instance.uiManager.cardSelectionMode == CardSelectionAcceptMode.MonsterSelect);
		Assert.Equal(6, DuelSequenceManager.Instance.myHand.CardList.Count);
		Assert.True(DuelSequenceManager.Instance.myHand.NumberOfMonsterCards >= 3);
		// The last two, where the timer would take the first two.
		DuelCard[] picks = DuelSequenceManager.Instance.myHand.CardList.Where(c => c is DuelCardMonster).Reverse().Take(2).ToArray();
		foreach (DuelCard card in picks)
		{
			TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject));
			TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject));
		}
		TestGame.Click("PhaseButton");
		TestGame.RunUntil(() => DuelSequenceManager.Instance.myBattleZone.CardList.Count == 2, 10f, 0);
		// Both sides are sorted by id, so the order in which the cards enter the battle zone does
		// not matter.
		Assert.Equal(picks.Select(c => c.identification).OrderBy(i => i), DuelSequenceManager.Instance.myBattleZone.CardList.Select(c => c.identification).OrderBy(i => i));
	}

	[Fact]
	public void TheDuelEndsAtNoHPOrTooFewMonstersAndTheHigherHPWins()
	{
		ToTutorialDuel();
		TestGame.RunUntil(() => DuelSequenceManager.Instance.myHand.CardList.Count == 6);
		DuelSequenceManager duel = DuelSequenceManager.Instance;
		Assert.True(duel.DoesEveryHandHaveEnoughCards());
		Assert.False(duel.IsThereAnyPlayerDead());
		// Damage of 25 from the opponent's zone must bring the player to 0 HP, which counts as
		// dead and not as a win.
		duel.yourBattleZone.damage = 25;
		duel.ApplyDamage();
		Assert.Equal(0, duel.myPlayer.HP);
		Assert.True(duel.IsThereAnyPlayerDead());
		Assert.False(duel.DidWin());
		// ToList copies the cards first, since removing from the live deck and hand lists while
		// enumerating them would throw; one monster is left, which is too few.
		foreach (DuelCard card in duel.myDeck.CardList.Concat(duel.myHand.CardList).Where(c => c is DuelCardMonster).Skip(1).ToList())
			card.ownerActor.CardList.Remove(card);
		Assert.False(duel.DoesEveryHandHaveEnoughCards());
	}

	[Fact]
	public void HealAppliesOnlyWhileItsOwnersHPIsFifteenOrLess()
	{
		ToTutorialDuel();
		TestGame.RunUntil(() => DuelSequenceManager.Instance.myHand.CardList.Count == 6);
		DuelSequenceManager duel = DuelSequenceManager.Instance;
		// The first card in deck or hand with any web effect is taken as the heal's card, and its
		// first effect is the one checked.
		DuelCard scroll = duel.myDeck.CardList.Concat(duel.myHand.CardList).First(c => c.WebEffectList.Count > 0);
		DuelEffect heal = new GameObject("Heal").AddComponent<DuelEffect>();
		heal.duelCard = scroll;
		heal.webEffect = scroll.WebEffectList[0];
		// 15 and 16 sit on either side of the limit: the effect applies at 15 but not at 16.
		duel.myPlayer.HP = 15;
		Assert.True(EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(heal, true));
		duel.myPlayer.HP = 16;
		Assert.False(EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(heal, true));
	}

	[Fact]
	public void EffectsOnTooFewMonstersLeaveTheChoiceAndAnEmptiedHandGoesToTheDeadDeck()
	{
		ToTutorialDuel();
		TestGame.RunUntil(() => DuelSequenceManager.Instance.myHand.CardList.Count == 6);
		DuelSequenceManager duel = DuelSequenceManager.Instance;
		DuelCardMonster monster = duel.myHand.PossessingMonsterCards[0];
		Assert.Empty(duel.myBattleZone.CardList);
		// Added straight to the list, bypassing the game flow, so the zone holds just this one
		// monster.
		duel.myBattleZone.CardList.Add(monster);
		DuelEffectControl control = new GameObject("Control").AddComponent<DuelEffectControl>();
		// Reverse with only the kept monster there, and random with one monster: the choice stands.
		Assert.Equal(new[] { monster.identification }, control.ReverseRetreatMonster(duel.myBattleZone, new System.Collections.Generic.List<int> { monster.identification }));
		Assert.Equal(new[] { monster.identification }, control.RandomMonster(duel.myBattleZone));
		duel.myBattleZone.CardList.Clear();
		// A card effect on an actor with no player changes nothing.
		DuelEffectCard effect = new GameObject("Card").AddComponent<DuelEffectCard>();
		effect.actor = new GameObject("NoPlayer").AddComponent<DuelActorHand>();
		// Nothing is asserted here; the test fails only if the call throws.
		effect.ApplyEffectWithoutConsideringExecutionAvailability();

		// Emptying must move every hand card to the dead deck: with 2 dead and 6 in hand, the dead
		// deck ends at 8.
		int dead = duel.myDeadDeck.CardList.Count + duel.myHand.CardList.Count;
		duel.myHand.Empty();
		Assert.Empty(duel.myHand.CardList);
		Assert.Equal(dead, duel.myDeadDeck.CardList.Count);
	}

	[Fact]
	public void TheBattleCameraLooksAtTheBattleAndACardVisualWithoutACardStillStarts()
	{
		ToTutorialDuel();
		DuelSceneMainCameraPosition camera = Object.FindObjectOfType<DuelSceneMainCameraPosition>();
		// A fresh focus at a known point, and a showing time of 0.1 s that the 0.2 s run below
		// covers.
		camera.focusForBattleAnimation = new GameObject("BattleFocus").transform;
		camera.focusForBattleAnimation.position = new Vector3(0f, 3f, 7f);
		camera.showingBattleAnimationTime = 0.1f;
		camera.ShowBattleAnimation();
		TestGame.Run(0.2f);
		Assert.Equal(new Vector3(0f, 3f, 7f), camera.CurrentFocus);

		// Loaded from resources with no card assigned; running 0.1 s checks that it starts without
		// one and leaves its flare off.
		DuelCardVisualization visual = ((GameObject)Object.Instantiate(Resources.Load("CardVisualMonster"))).GetComponent<DuelCardVisualization>();
		TestGame.Run(0.1f);
		Assert.False(visual.flare.enabled);
	}

	[Fact]
	public void AnEventFiredDuringATimedWaitEndsTheEventWaitAfterIt()
	{
		// Only boots, without going on to the main menu, and waits until the InterScene object
		// exists.
		TestGame.Boot();
		TestGame.RunUntil(() => GameObject.Find("InterScene") != null);
		DuelPhase phase = DuelPhase.New("Phase");
		// A one-second timed wait, then a wait for AnimationFinished; the event fires at 0.5 s,
		// inside the timed wait, and by 1.5 s the phase must be inactive, so the early event ended
		// the later wait.
		phase.AddWaitForSecond(1f);
		phase.AddWaitCommand(GameServer.ControllerEventType.AnimationFinished);
		phase.StartCoroutine(phase.ExcuteCommands());
		TestGame.Run(0.5f);
		phase.FireEvent(GameServer.ControllerEventType.AnimationFinished);
		TestGame.Run(1f);
		Assert.False(phase.IsActive);
	}
}

public class DuelFlowTests
{
	[Fact]
	public void QuittingMidDuelIsReportedAsADisconnect()
	{
		TestGame.BootToMain();
		TestGame.Click("SingleplayButton");
		TestGame.Click("NextButton");
		TestGame.Click("NextButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene");
		TestGame.Run(2f);
		TestGame.Click("QuitButton");
		Assert.Equal(InterScene.Instance.LocalizedText.SystemTextWithIndex(15), PhoneActivity.AlertText);
		PhoneActivity.AnswerAlert("Yes");
		TestGame.RunUntil(() => TestGame.Requested("w.dof.server.example/rpc/reportWinLose"));
		// Result 3 marks the disconnect, apart from the 0 to 2 that the timer test maps to win,
		// loss and draw.
		Assert.Equal("3", TestGame.LastRequest["/rpc/reportWinLose"].Form["result"]);
		TestGame.RunUntil(() => GameObject.Find("DisconnectedText") != null);
	}

	[Fact]
	public void AfterTheTutorialARandomDuelShowsBothPlayersFirst()
	{
		TestGame.Boot();
		// Set before login; with it single play shows the elements caption and leads to UNIScene
		// instead of the tutorial dialogue.
		TestGame.ThisUser.playedTutorialLevel = 1;
		TestGame.ThisUser.avatarId = "Knight";
		TestGame.TapNoticeAndLogin();
		TestGame.Click("SingleplayButton");
		Assert.Equal("Fire beats Woods, Woods beats Water, Water beats Fire.", GameObject.Find("Caption").GetComponent<SysFontText>().Text);
		TestGame.Click("NextButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "UNIScene");
		Assert.Equal("1", TestGame.LastRequest["/rpc/checkPlayable"].Form["isSingle"]);
		// Both names must show before the duel starts: the opponent as Rival and the player under
		// their own nickname.
		TestGame.RunUntil(() => GameObject.Find("YourName") != null && GameObject.Find("YourName").GetComponent<SysFontText>().Text == "Rival");
		Assert.Equal(TestGame.ThisUser.nickName, GameObject.Find("MyName").GetComponent<SysFontText>().Text);
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene", 4f);
	}

	[Fact]
	public void LeavingARandomDuelRightAfterTheTutorialAndPlayingAgainStartsAnother()
	{
		TestGame.Boot();
		TestGame.ThisUser.avatarId = "Knight";
		TestGame.TapNoticeAndLogin();
		// Where the story and the server stand once the tutorial duel is won and the avatar chosen in this run.
		InterScene.Instance.questProgress.CurrentProgress = 6;
		TestGame.ThisUser.playedTutorialLevel = 1;
		TestGame.Click("SingleplayButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene", 10f);
		TestGame.Run(2f);
		TestGame.Click("QuitButton");
		PhoneActivity.AnswerAlert("Yes");
		TestGame.RunUntil(() => Application.loadedLevelName == "RewardScene");
		TestGame.RunUntil(() => GameObject.Find("RewardCaption").GetComponent<SysFontText>().Text.StartsWith("You earned"));
		TestGame.Click("NextButton");
		TestGame.Click("ExitButton", 2f);
		// After the reward, the game offers another duel with system text 23, and answering Yes
		// leads back to UNIScene.
		Assert.Equal(InterScene.Instance.LocalizedText.SystemTextWithIndex(23), PhoneActivity.AlertText);
		PhoneActivity.AnswerAlert("Yes");
		TestGame.RunUntil(() => Application.loadedLevelName == "UNIScene");
	}
}
