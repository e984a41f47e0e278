/*
 * Chooses which DuelActorJudge rule compares two monster cards, and returns the card that rule
 * gives back. A defeated owner, a failed script check, None or an unlisted type all fall back to
 * JudgeNormal. shouldReallyApply is passed to the script check in place of the fixed true that the
 * other effects use. Every path requires the actor to be a DuelActorJudge.
 */
using UnityEngine;
using LibBattleSystem;

public class DuelEffectJudge : DuelEffect
{ 
    public DuelEffectJudgeType effectType;

    public DuelCardMonster ApplyEffectJudge(DuelCardMonster card1, DuelCardMonster card2, bool shouldReallyApply)
    {
        if (actor.player != null && actor.player.HP <= 0)
        {
            return ((DuelActorJudge)actor).JudgeNormal(card1, card2);
        }

		if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, shouldReallyApply))
		{			
			return ((DuelActorJudge)actor).JudgeNormal(card1, card2);
		}

		switch (effectType)
		{
		case DuelEffectJudgeType.None:
			return ((DuelActorJudge)actor).JudgeNormal(card1, card2);
		case DuelEffectJudgeType.JudgeEvenWin:
			return ((DuelActorJudge)actor).JudgeEvenWin(card1, card2);
		case DuelEffectJudgeType.JudgeOddWin:
			return ((DuelActorJudge)actor).JudgeOddWin(card1, card2);
		case DuelEffectJudgeType.JudgeWithOutPower:
			return ((DuelActorJudge)actor).JudgeWithOutPower(card1, card2);
		case DuelEffectJudgeType.JudgeWithOutType:
			// The only rule that gets extra input: the owner of the effect's card and
			// affectingPower.
			return ((DuelActorJudge)actor).JudgeWithOutType(card1, card2, duelCard.OwnerPlayer, affectingPower);
		case DuelEffectJudgeType.StopFight:
			return ((DuelActorJudge)actor).StopFight(card1, card2);
		}

		return ((DuelActorJudge)actor).JudgeNormal(card1, card2);
    }
}
