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
