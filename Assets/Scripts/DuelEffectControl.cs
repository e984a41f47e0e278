/*
 * Lets control effects replace the card ids a player picked with other ids. ApplyEffectControl
 * receives the kind of selection being made and the ids the user picked. When the effect's type
 * matches that kind and the HP and script checks pass, it returns ids from a helper; otherwise it
 * returns the user's list unchanged. WillThisEffectAffectControl answers the same type-to-kind
 * match without running the checks or changing anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DuelEffectControl : DuelEffect
{
    public DuelEffectControlType effectType;

    public List<int> ApplyEffectControl(ControlConfuseEffectType confuseType, List<int> selectedByUser)
    {
        if (actor.player != null && actor.player.HP <= 0)
        {
            return selectedByUser;
        }

        if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, true))
        {
            return selectedByUser;
        }

        switch (effectType)
        {
        case DuelEffectControlType.RandomFromHandMonsterCard:
            if (confuseType != ControlConfuseEffectType.HandMonster)
            {
                break;
            }

            // The cast requires the actor to be a DuelActorPlayer; matching cases read from that
            // player's hand or battle zone.
            return RandomMonster(((DuelActorPlayer)actor).handOfThisActor);
        case DuelEffectControlType.RandomFromHandTacticsCard:
            if (confuseType != ControlConfuseEffectType.HandTactics)
            {
                break;
            }

            return RandomTacticsCard(((DuelActorPlayer)actor).handOfThisActor);
        case DuelEffectControlType.RandomMonster:
            if (confuseType != ControlConfuseEffectType.BattlezoneMonster)
            {
                break;
            }

            return RandomMonster(((DuelActorPlayer)actor).battleZoneOfThisActor);
        case DuelEffectControlType.ReverseMonster:
            if (confuseType != ControlConfuseEffectType.BattlezoneMonster)
            {
                break;
            }

            return ReverseRetreatMonster(((DuelActorPlayer)actor).battleZoneOfThisActor, selectedByUser);
		}

		return selectedByUser;
    }

    /// <summary>
    /// Takes the type as a parameter instead of reading effectType, so callers can ask about any
    /// control type.
    /// </summary>
    public bool WillThisEffectAffectControl(DuelEffectControlType duelEffect, ControlConfuseEffectType confuseType)
    {
        switch (duelEffect)
        {
        case DuelEffectControlType.RandomFromHandMonsterCard:
            if (confuseType != ControlConfuseEffectType.HandMonster)
            {
                return false;
            }

            return true;
        case DuelEffectControlType.RandomFromHandTacticsCard:
            if (confuseType != ControlConfuseEffectType.HandTactics)
            {
                return false;
            }

            return true;
        case DuelEffectControlType.RandomMonster:
            if (confuseType != ControlConfuseEffectType.BattlezoneMonster)
            {
                return false;
            }

            return true;
        case DuelEffectControlType.ReverseMonster:
            if (confuseType != ControlConfuseEffectType.BattlezoneMonster)
            {
                return false;
            }

            return true;
        default:
            return false;
        }
    }

    public List<int> ReverseRetreatMonster(DuelActor actorToConsider, List<int> selectedByUser)
    {
        List<DuelCardMonster> yourCards = actorToConsider.PossessingMonsterCards;
        // Picks the first monster whose identification differs from the user's first pick.
        // Example: with battle-zone ids 4 and 7 and a user pick of [4], the result is [7]. An
        // empty selection, or no other monster, returns the selection as given.
        DuelCardMonster other = selectedByUser.Count > 0 ? yourCards.Find((n) => (n.identification != selectedByUser[0])) : null;

        return other == null ? selectedByUser : new List<int>
        { other.identification
        };        
    }

    /// <summary>
    /// First needs at least one monster; the returned list always holds exactly one id.
    /// </summary>
    public List<int> RandomRetreatMonster(DuelActor actorToConsider)
    {
        List<DuelCardMonster> yourCards = actorToConsider.PossessingMonsterCards;

        return new List<int>
        { yourCards.First().identification
        };
    }

    public List<int> RandomMonster(DuelActor actorToConsider)
    {
        List<DuelCardMonster> yourCards = actorToConsider.PossessingMonsterCards;

        // Returns the first two ids in list order, or fewer if the actor holds fewer monsters, so
        // the same hand always gives the same result.
        return yourCards.Take(2).Select((n) => n.identification).ToList();
    }

    /// <summary>
    /// Makes the same pick for tactics cards: up to the first two ids, and an empty list when there
    /// are none.
    /// </summary>
    public List<int> RandomTacticsCard(DuelActor actorToConsider)
    {
        List<DuelCardTactics> yourCards = actorToConsider.PossessingTacticsCards;
        List<int> returnValue = new List<int>();

        if (yourCards.Count > 0)
        {
            returnValue.Add(yourCards[0].identification);
        }

        if (yourCards.Count > 1)
        {
            returnValue.Add(yourCards[1].identification);
        }

        return returnValue;
    }
}
