/*
 * Applies card-level effects to battle-zone monsters and tactics cards, and provides static
 * cleanup helpers that disable effects. ApplyEffect checks the owning player's HP and runs the
 * script check, then ApplyCardEffect takes the first monster on each side and dispatches on
 * effectType. ApplyEffectWithoutConsideringExecutionAvailability skips those checks but still goes
 * through the card checks in ApplyCardEffect. Each change to a card's power or type is copied to
 * its cardVisualization, so the shown card matches the data. Effects are switched off through
 * isEnabled rather than removed from their lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBattleSystem;
using UnityEngine;

public class DuelEffectCard : DuelEffect
{	
    public DuelEffectCardType effectType;
    
    public override void ApplyEffect()
    {
        if (actor.player != null && actor.player.HP <= 0)
        {            
            return;
        }

        if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, true))
        {            
            return;
        }

        ApplyCardEffect();
    }

    public void ApplyEffectWithoutConsideringExecutionAvailability()
    {        
        ApplyCardEffect();
    }

    /// <summary>
    /// Needs a first monster on both sides. When the actor has no player, yourCards is null and
    /// nothing happens, even for effect types that touch only the actor's card or no card at all,
    /// such as GrandPurification.
    /// </summary>
    private void ApplyCardEffect()
    {
        List<DuelCardMonster> myCards = actor.PossessingMonsterCards;
        List<DuelCardMonster> yourCards = actor.player == null ? null : actor.player.opponent.battleZoneOfThisActor.PossessingMonsterCards;

        if (myCards == null || myCards.Count < 1)
        {
            return;
        }

        if (yourCards == null || yourCards.Count < 1)
        {
            return;
        }

        DuelCardMonster myCard = myCards.FirstOrDefault();
        DuelCardMonster yourCard = yourCards.FirstOrDefault();

        if (myCard == null)
        {
            return;
        }

        if (yourCard == null)
        {
            return;
        }

        // This is the actor's own tactics list, and DispelMagic scans it.
        List<DuelCardTactics> yourTacticsCardsList = actor.PossessingTacticsCards;

        switch (effectType)
        {
        case DuelEffectCardType.CardPower:
            CardPower(myCard);
            break;
        case DuelEffectCardType.CardPowerExchange:
            CardPowerExchange(myCard, yourCard);
            break;
        case DuelEffectCardType.CardTypeExchange:
            CardTypeExchange(myCard, yourCard);
            break;
        case DuelEffectCardType.CardPowerupWater:
            CardTypeSelectedPowerUp(myCard, MonsterCardType.Water);
            break;
        case DuelEffectCardType.CardPowerupFire:
            CardTypeSelectedPowerUp(myCard, MonsterCardType.Fire);
            break;
        case DuelEffectCardType.CardPowerupWood:
            CardTypeSelectedPowerUp(myCard, MonsterCardType.Woods);
            break;
        case DuelEffectCardType.CardTypeToFire:
            CardTypeToTargetType(myCard, MonsterCardType.Fire);
            break;
        case DuelEffectCardType.CardTypeToWater:
            CardTypeToTargetType(myCard, MonsterCardType.Water);
            break;
        case DuelEffectCardType.CardTypeToWood:
            CardTypeToTargetType(myCard, MonsterCardType.Woods);
            break;
        // Weaken and Curse apply the same power reduction; only CurseRemove tells them apart, by
        // effectType.
        case DuelEffectCardType.Weaken:
		case DuelEffectCardType.Curse:
            CardPowerWeaken(myCard);
            break;
        case DuelEffectCardType.DispelMagic:
            DispelMagic(yourTacticsCardsList);
            break;
        case DuelEffectCardType.CurseRemove:
            CurseRemove(actor.player);
            break;
        case DuelEffectCardType.Holy:
            Holy(actor.player);
            break;
        case DuelEffectCardType.GrandPurification:
            GrandPurification();
            break;
        }
    }

    /// <summary>
    /// shouldOverridePower chooses between replacing and adding: power 50 with affectingPower 20
    /// becomes 20 or 70. The notification gets the old and the new value.
    /// </summary>
    public void CardPower(DuelCardMonster myCard)
    {        
        int originalPowerValue = myCard.Power;

        if (shouldOverridePower)
        {
            myCard.Power = affectingPower;
        }
        else
        {
            myCard.Power += affectingPower;
        }

        myCard.cardVisualization.CardPower = myCard.Power;

        AddNotificationForTheLastComponent(originalPowerValue, myCard.Power);
    }

    public void CardPowerWeaken(DuelCardMonster yourCard)
    {
        int originalPowerValue = yourCard.Power;

        // Removes affectingPower percent and truncates the result: 80 with 25 gives 80 * 0.75 =
        // 60. An affectingPower of 100 gives 0, and larger values give negative power.
        yourCard.Power = (int)(yourCard.Power * (1f - (affectingPower / 100f)));
        yourCard.cardVisualization.CardPower = yourCard.Power;

        AddNotificationForTheLastComponent(originalPowerValue, yourCard.Power);
    }

    /// <summary>
    /// Swaps the two cards' powers and refreshes both visuals, without posting a notification.
    /// </summary>
    public void CardPowerExchange(DuelCardMonster myCard, DuelCardMonster yourCard)
    {
        int originalPowerValue = myCard.Power;

        myCard.Power = yourCard.Power;
        yourCard.Power = originalPowerValue;

        myCard.cardVisualization.CardPower = myCard.Power;
        yourCard.cardVisualization.CardPower = yourCard.Power;
    }

    /// <summary>
    /// Swaps the monster types of the two cards, then copies each new type to that card's
    /// visualization.
    /// </summary>
    public void CardTypeExchange(DuelCardMonster myCard, DuelCardMonster yourCard)
    {
        MonsterCardType orignalMonsterCardType = myCard.MonsterType;

        myCard.MonsterType = yourCard.MonsterType;
        yourCard.MonsterType = orignalMonsterCardType;

        myCard.cardVisualization.MonsterType = myCard.MonsterType;
        yourCard.cardVisualization.MonsterType = yourCard.MonsterType;
    }

    public void CardTypeToTargetType(DuelCardMonster myCard, MonsterCardType targetMonsterCardType)
    {
        myCard.MonsterType = targetMonsterCardType;
        myCard.cardVisualization.MonsterType = myCard.MonsterType;
    }

    /// <summary>
    /// Buffs the card only when it already has the target type; otherwise nothing changes and no
    /// notification is posted.
    /// </summary>
    public void CardTypeSelectedPowerUp(DuelCardMonster myCard, MonsterCardType targetMonsterCardType)
    {
        if (targetMonsterCardType == myCard.MonsterType)
        {
            CardPower(myCard);
        }
    }

    /// <summary>
    /// Disables only cards whose web type is TacticsMagic; every other tactics card keeps its
    /// state.
    /// </summary>
    public void DispelMagic(List<DuelCardTactics> yourTacticsCardsList)
    {
        foreach (DuelCardTactics tacticsCard in yourTacticsCardsList)
        {
            if (tacticsCard.CardData.webCardType != WebCardType.TacticsMagic)
            {
                continue;
            }

            tacticsCard.isEnabled = false;
        }
    }

    /// <summary>
    /// Searches the player's battle-zone list, not the player's own list, and disables
    /// DuelEffectCard entries of type Curse.
    /// </summary>
    public static void CurseRemove(DuelActorPlayer player)
    {
        foreach (DuelEffect effect in player.battleZoneOfThisActor.AllEffectsListAttachedToThisActor)
        {
            if (effect is DuelEffectCard)
            {
                DuelEffectCard cardEffect = (DuelEffectCard)effect;

                if (cardEffect.effectType == DuelEffectCardType.Curse)
                {
                    effect.isEnabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Clears bleeding and poison from the player's own list, and curse and brand from the
    /// battle-zone list, in one call.
    /// </summary>
    public static void Holy(DuelActorPlayer player)
    {
        DuelEffectActor.BleedingRemove(player);
        DuelEffectActor.PoisonRemove(player);
        CurseRemove(player);
        DuelEffectDamage.BrandRemove(player);
    }

    /// <summary>
    /// Ignores this effect's actor and reaches both players through DuelSequenceManager. It
    /// disables every effect attached to each player, to that player's battle zone, deck and hand,
    /// and to the judge, including this effect if it sits in one of those lists.
    /// </summary>
    public static void GrandPurification()
    {
        foreach (DuelEffect effect in DuelSequenceManager.Instance.myPlayer.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.myPlayer.battleZoneOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.myPlayer.deckOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.myPlayer.handOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.yourPlayer.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.yourPlayer.battleZoneOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.yourPlayer.deckOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.yourPlayer.handOfThisActor.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }

        foreach (DuelEffect effect in DuelSequenceManager.Instance.judge.AllEffectsListAttachedToThisActor)
        {
            effect.isEnabled = false;
        }
    }
}
