/*
 * Decides battle outcomes between two monster cards. Type matchup from CanWinAgainst is tried
 * first, with Power breaking type draws, unless a judge effect or a tactics card substitutes
 * another rule such as parity or Power only. ApplyJudgeEffect caches the strongest enabled judge
 * effect in recentJudgeEffect, and WinnerMonsterCard and CheckWin then consult it, so it should
 * run before those calls whenever effects change. Each Judge method here returns the winning card,
 * or null when there is no winner.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DuelActorJudge : DuelActor {


	/// <summary>
	/// Merges both zones' tactics cards, dropping duplicates by Union's equality, and sorts them
	/// strongest first, so index 0 holds the highest Power.
	/// </summary>
	public List<DuelCardTactics> WinnerTacticsCards (DuelActorBattleZone myZone, DuelActorBattleZone yourZone) {
		return
			myZone.PossessingTacticsCards.Union(yourZone.PossessingTacticsCards)
			.OrderByDescending(n => n.Power)
			.ToList();
	}

	public DuelCardMonster WinnerMonsterCard (DuelActorBattleZone myZone, DuelActorBattleZone yourZone) {
		// Only the first monster in each zone takes part; if either zone has none there is no
		// battle and null is returned.
		var mine = myZone.PossessingMonsterCards.FirstOrDefault();
		var others = yourZone.PossessingMonsterCards.FirstOrDefault();

		if (mine == null) return null;
		if (others == null) return null;

		DebugText ("Battle :" + mine.CardName + "(" + mine.identification + ") vs " + others.CardName + "(" + others.identification + ")");

		// A cached judge effect replaces the normal rule entirely; true is passed here while
		// CheckWin passes false.
		if (recentJudgeEffect != null)
			return recentJudgeEffect.ApplyEffectJudge (mine, others, true);
		else
			return JudgeNormal(mine, others);
	}

	/// <summary>
	/// Type matchup decides first; on a type draw the higher Power wins, e.g. 40 vs 30 returns
	/// card1, and equal Power breaks out of the switch to null.
	/// </summary>
	public DuelCardMonster JudgeNormal (DuelCardMonster card1, DuelCardMonster card2) {
		switch (card1.CanWinAgainst (card2.MonsterType)) {
		case MonsterFightResult.Draw:
			DebugText ("card1: (" + card1.identification + ") " + card1.CardName + " " + card1.Power + "," + card1.MonsterType +
				" card2: (" + card2.identification + ") " + card2.CardName + " " + card2.Power + "," + card2.MonsterType);
			if (card1.Power > card2.Power) {
				return card1;
			} else if (card1.Power < card2.Power) {
				return card2;
			}
			break;
		case MonsterFightResult.LeftWin:
			DebugText ("card1: (" + card1.identification + ") " + card1.CardName + " " + card1.Power + "," + card1.MonsterType +
			           " card2: (" + card2.identification + ") " + card2.CardName + " " + card2.Power + "," + card2.MonsterType);
			return card1;
		case MonsterFightResult.RightWin:
			DebugText ("card1: (" + card1.identification + ") " + card1.CardName + " " + card1.Power + "," + card1.MonsterType +
			           " card2: (" + card2.identification + ") " + card2.CardName + " " + card2.Power + "," + card2.MonsterType);
			return card2;
		default:
			break;
		}

		return null;
	}

	/// <summary>
	/// Clears the cache, then looks only at the judge effect on the highest-Power card; if that one
	/// is disabled, lower-Power judge effects are not tried and no judge effect applies.
	/// </summary>
	public void ApplyJudgeEffect () {
		recentJudgeEffect = null;

		if (CurrentEffect != null) {
			var judgeEffect = CurrentEffect
				.OrderByDescending(n => n.duelCard.Power)
				.ToList()
				.Find(n => n is DuelEffectJudge)
				as DuelEffectJudge;

			if (judgeEffect != null && judgeEffect.isEnabled) {
				recentJudgeEffect = judgeEffect;
			} else {
				recentJudgeEffect = null;
			}
		} else {
			recentJudgeEffect = null;
		}
	}


	/// <summary>
	/// Returns true only when monsterToCheck wins; a draw or a stopped fight gives false, so asking
	/// for both monsters can return false twice.
	/// </summary>
	public bool CheckWin (
		DuelCardMonster monsterToCheck,
		DuelCardMonster monsterToCompare, 
		IEnumerable<DuelCardTactics> tacticsCards) {
		
		// Tactics without a judge rule are dropped, and a null collection counts as empty.
		var tacticsCardEnumerable =
			(tacticsCards != null)
				? tacticsCards
					.Where(n => n != null && n.JudgeType() != DuelEffectJudgeType.None)
				: new List<DuelCardTactics>();

		DuelCardTactics highestPowerTactics = null;
		int highestPower = int.MinValue;
		// Strict less-than keeps the earliest card when Powers tie; starting at int.MinValue lets
		// any Power, even a negative one, be picked.
		foreach (var tactics in tacticsCardEnumerable) {
			if (highestPower < tactics.Power) {
				highestPowerTactics = tactics;
				highestPower = tactics.Power;
			}
		}

		DuelCardMonster winner = null;

		// With no judging tactics, the cached judge effect or the normal rule applies, as in
		// WinnerMonsterCard.
		if (highestPowerTactics == null) {
			if (recentJudgeEffect != null) {
				winner = recentJudgeEffect.ApplyEffectJudge (monsterToCheck, monsterToCompare, false);
			} else {
				winner = JudgeNormal (monsterToCheck, monsterToCompare);
			}
		} else {
			var judgeType = highestPowerTactics.JudgeType();

			switch (judgeType) {
			case DuelEffectJudgeType.None:
				winner = JudgeNormal (monsterToCheck, monsterToCompare);
				break;
			case DuelEffectJudgeType.JudgeEvenWin:
				winner = JudgeEvenWin (monsterToCheck, monsterToCompare);
				break;
			case DuelEffectJudgeType.JudgeOddWin:
				winner = JudgeOddWin (monsterToCheck, monsterToCompare);
				break;
			case DuelEffectJudgeType.JudgeWithOutPower:
				winner = JudgeWithOutPower (monsterToCheck, monsterToCompare);
				break;
			case DuelEffectJudgeType.JudgeWithOutType:
				winner = JudgeWithOutType (monsterToCheck, monsterToCompare, highestPowerTactics.OwnerPlayer, highestPowerTactics.JudgeTypeAffectingPower);
				break;
			case DuelEffectJudgeType.StopFight:
				winner = StopFight (monsterToCheck, monsterToCompare);
				break;
			default:
				break;
			}
		}


		if (winner == null) return false;
		if (winner == monsterToCheck) return true;

		return false;
	}

	/// <summary>
	/// Always no winner, so CheckWin reports false for both sides.
	/// </summary>
	public DuelCardMonster StopFight (DuelCardMonster card1, DuelCardMonster card2) {
		return null;
	}

	/// <summary>
	/// Power alone decides when the card facing the tactic's owner has Power at or below
	/// affectingPower, e.g. owner holds card1, affectingPower 30, card2 at 25 and card1 at 40
	/// returns card1 whatever their types; equal Power gives null, otherwise the normal rule
	/// applies.
	/// </summary>
	public DuelCardMonster JudgeWithOutType (DuelCardMonster card1, DuelCardMonster card2, DuelActorPlayer ownerPlayer, int affectingPower) {
		bool willJudgeSpecial = false;

		if (ownerPlayer == card1.OwnerPlayer) {
			if (card2.Power <= affectingPower) {
				willJudgeSpecial = true;
			}
		}
		else if (card1.Power <= affectingPower) {
			willJudgeSpecial = true;
		}

		if (willJudgeSpecial) {
			if (card1.Power > card2.Power) {
				return card1;
			} else if (card1.Power < card2.Power) {
				return card2;
			}

			return null;
		} else {
			return JudgeNormal (card1, card2);
		}
	}

	/// <summary>
	/// Type alone decides; unlike JudgeNormal, a type draw is null whatever the Powers.
	/// </summary>
	public DuelCardMonster JudgeWithOutPower (DuelCardMonster card1, DuelCardMonster card2) {
		switch (card1.CanWinAgainst(card2.MonsterType)) {
		case MonsterFightResult.Draw: return null;
		case MonsterFightResult.LeftWin: return card1;
		case MonsterFightResult.RightWin: return card2;
		default: break;
		}

		return null;
	}

	/// <summary>
	/// Same parity means no winner; otherwise the odd-Power card wins, e.g. 7 vs 4 returns card1.
	/// </summary>
	public DuelCardMonster JudgeOddWin (DuelCardMonster card1, DuelCardMonster card2) {
		if (card1.Power % 2 == card2.Power % 2) {
			return null;
		} else if (card1.Power % 2 == 1) {
			return card1;
		} else if (card2.Power % 2 == 1) {
			return card2;
		}

		return null;
	}

	/// <summary>
	/// Mirror of JudgeOddWin, so 7 vs 4 returns card2.
	/// </summary>
	public DuelCardMonster JudgeEvenWin (DuelCardMonster card1, DuelCardMonster card2) {
		if (card1.Power % 2 == card2.Power % 2) {
			return null;
		} else if (card1.Power % 2 == 0) {
			return card1;
		} else if (card2.Power % 2 == 0) {
			return card2;
		}

		return null;
	}
}
