/*
 * Checks DuelActorJudge's fight rules on monsters that DuelCardFactory builds from WebCardData.
 * Each test boots the game before adding the judge to a new GameObject.
 */
using UnityEngine;
using Xunit;

public class JudgeTests
{
	static DuelCardMonster Monster(WebCardType type, int power)
	{
		// The cast throws unless the factory returns a DuelCardMonster for the given type.
		return (DuelCardMonster)DuelCardFactory.MakeCard(new WebCardData { cardName = type + " " + power, webCardType = type, cardPower = power });
	}

	[Fact]
	public void TypeBeatsTypeElsePowerElseDraw()
	{
		TestGame.Boot();
		DuelActorJudge judge = new GameObject("Judge").AddComponent<DuelActorJudge>();
		DuelCardMonster fire = Monster(WebCardType.MonsterFire, 3), woods = Monster(WebCardType.MonsterWoods, 9), water = Monster(WebCardType.MonsterWater, 5);
		// Fire beats woods despite power 3 against 9, water beats fire, and woods beats water:
		// type wins in a cycle before power is looked at.
		Assert.Same(fire, judge.JudgeNormal(fire, woods));
		Assert.Same(water, judge.JudgeNormal(fire, water));
		Assert.Same(woods, judge.JudgeNormal(water, woods));
		DuelCardMonster fire7 = Monster(WebCardType.MonsterFire, 7);
		// With equal types the higher power wins, here 7 over 3, and equal power as well gives
		// null.
		Assert.Same(fire7, judge.JudgeNormal(fire, fire7));
		Assert.Null(judge.JudgeNormal(fire, Monster(WebCardType.MonsterFire, 3)));
	}

	[Fact]
	public void JudgeEffectsChangeTheRule()
	{
		TestGame.Boot();
		DuelActorJudge judge = new GameObject("Judge").AddComponent<DuelActorJudge>();
		DuelCardMonster fire3 = Monster(WebCardType.MonsterFire, 3), woods8 = Monster(WebCardType.MonsterWoods, 8), water5 = Monster(WebCardType.MonsterWater, 5);
		Assert.Same(fire3, judge.JudgeWithOutPower(fire3, woods8));
		Assert.Null(judge.JudgeWithOutPower(fire3, Monster(WebCardType.MonsterFire, 9)));
		// Fire3 has odd power and woods8 has even, so each parity rule picks a different winner.
		Assert.Same(fire3, judge.JudgeOddWin(fire3, woods8));
		Assert.Same(woods8, judge.JudgeEvenWin(fire3, woods8));
		// Both powers here are odd (3 and 5), so neither wins and the result is null.
		Assert.Null(judge.JudgeOddWin(fire3, water5));
		// Without type, woods8 wins on power alone, although fire beats woods by type.
		Assert.Same(woods8, judge.JudgeWithOutType(fire3, woods8, fire3.OwnerPlayer, 10));
		Assert.Null(judge.StopFight(fire3, woods8));
	}
}
