using System.Linq;
using UnityEngine;
using Xunit;

public class DuelTests
{
	[Fact]
	public void SinglePlayStoryLeadsIntoTheTutorialDuel()
	{
		TestGame.BootToMain();
		TestGame.Click("SingleplayButton");
		Assert.Equal("DialogueScene", Application.loadedLevelName);
		TestGame.Click("NextButton");
		Assert.Equal("Win your first duel against the teacher.", GameObject.Find("Caption").GetComponent<SysFontText>().Text);
		TestGame.Click("NextButton");
		TestGame.RunUntil(() => Application.loadedLevelName == "DuelScene");
		Assert.Equal("10", TestGame.LastRequest["/rpc/retrieveUserAndCardData"].Form["opponentType"]);
		TestGame.Run(5f);
		Assert.Equal(12, DuelSequenceManager.Instance.myDeck.CardList.Count + DuelSequenceManager.Instance.myHand.CardList.Count);
	}
}

public class DuelPlayTests
{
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
		TestGame.RunUntil(() => Application.loadedLevelName == "WinLoseDrawDisconnectScene", 2000f);
		string result = TestGame.LastRequest["/rpc/reportWinLose"].Form["result"];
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
		DuelCard[] picks = DuelSequenceManager.Instance.myHand.CardList.Where(c => c is DuelCardMonster).Take(2).ToArray();
		foreach (DuelCard card in picks)
		{
			TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject));
			TestGame.Click(Collider.ClickName(card.cardVisualization.gameObject));
		}
		TestGame.Click("PhaseButton");
		TestGame.RunUntil(() => DuelSequenceManager.Instance.myBattleZone.CardList.Count == 2, 10f);
		Assert.Equal(picks.Select(c => c.identification).OrderBy(i => i), DuelSequenceManager.Instance.myBattleZone.CardList.Select(c => c.identification).OrderBy(i => i));
	}
}
