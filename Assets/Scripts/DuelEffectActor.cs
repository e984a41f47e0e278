/*
 * Applies actor-level duel effects: gaining or losing player HP, cutting damage on the opponent's
 * battle zone, throwing away cards, weakening monsters, and switching off bleeding or poison
 * effects. ApplyEffect is the single entry point. It drops out when the owning player is already
 * at 0 HP or when the effect script check fails, and otherwise routes effectType to one helper.
 * Each HP change is clamped to 0..MaxHP right after it is applied, and most helpers return early
 * unless the actor is a DuelActorPlayer. The removal helpers never delete effects; they set
 * isEnabled to false, so the attached lists keep their entries.
 */
using System.Linq;
using UnityEngine;
using LibBattleSystem;

public class DuelEffectActor : DuelEffect
{   
    public DuelEffectActorType effectType;

    public override void ApplyEffect()
	{
        // A defeated player gets no effect, and the script check is not run either.
        if (actor.player != null && actor.player.HP <= 0)
        {            
            return;
        }

        // The script check runs before the switch with its apply flag set to true, so a failing
        // check cancels every effect type alike.
        if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, true))
        {
            return;
        }

        switch (effectType)
        {
		case DuelEffectActorType.DestroyCard:
			DestroyPossessingCard();
			break;
		case DuelEffectActorType.DestroyCardMonster:
			DestroyPossessingCardMonster();
			break;
		case DuelEffectActorType.DestroyCardTactics:
			DestroyPossessingCardTactics();
			break;
		case DuelEffectActorType.DestroyRetreatingCard:
			DestroyRetreatedCard();
			break;
        case DuelEffectActorType.Bleeding:
            Bleeding();
            break;
        case DuelEffectActorType.Poison:
            Poison();
            break;
        case DuelEffectActorType.HPChange:
            HPChange();
            break;
        case DuelEffectActorType.HPChangeDecrease:
            HPChangeDecrease();
            break;
        case DuelEffectActorType.Tanking:
            Tanking();
            break;
        case DuelEffectActorType.BloodSucking:
            BloodSucking();
            break;
        // TSSGS and Blessing treat affectingPower as a percentage of the opponent monster's power,
        // while TakeOpponentMonsterToHP and Sacrifice always take the full 100 percent.
        case DuelEffectActorType.TSSGS:
            TakeOpponentMonsterToHP(affectingPower);
            break;
        case DuelEffectActorType.Blessing:
            TakeOpponentMonsterToHP(affectingPower);
            break;
        case DuelEffectActorType.TakeOpponentMonsterToHP:
            TakeOpponentMonsterToHP(100);
            break;
        case DuelEffectActorType.Heal:
            Heal();
            break;
        case DuelEffectActorType.PoisonRemove:
            PoisonRemove(actor.player);            
            break;
        case DuelEffectActorType.BleedingRemove:
            BleedingRemove(actor.player);
            break;
        case DuelEffectActorType.SuicideBothDamage:
            BothSuicide();
            break;
        case DuelEffectActorType.SuicideOtherDamage:
            OtherSuicide();
            break;
        case DuelEffectActorType.Sacrifice:
            TakeOpponentMonsterToHP(100);
            break;
        case DuelEffectActorType.Castration:
            WeakenPossesingCard();
            break;
        }        
    }

    public void Tanking()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        // The value before the change is kept for the notification. Example: damage 30 and
        // affectingPower 50 give -20, which is clamped to 0, so the notification gets 30, 50 and
        // 0.
        int originalDamage = ((DuelActorPlayer)actor).opponent.battleZoneOfThisActor.damage;

        ((DuelActorPlayer)actor).opponent.battleZoneOfThisActor.damage -= affectingPower;      
        ((DuelActorPlayer)actor).opponent.battleZoneOfThisActor.damage = Mathf.Clamp(((DuelActorPlayer)actor).opponent.battleZoneOfThisActor.damage, 0, int.MaxValue);       

		AddNotificationForTheLastComponent(originalDamage, affectingPower, ((DuelActorPlayer)actor).opponent.battleZoneOfThisActor.damage, false);
    }

    /// <summary>
    /// Subtracts affectingPower from the player's HP with a floor of 0. Bleeding, Poison and
    /// OtherSuicide all call this method, so they share the same HP loss rule.
    /// </summary>
    public void HPChangeDecrease()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }
        
        ((DuelActorPlayer)actor).HP -= affectingPower;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);       
    }

    public void Bleeding()
    {
        HPChangeDecrease();
    }
       
    public void Poison()
    {
        HPChangeDecrease();
    }

    public void HPChange()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        ((DuelActorPlayer)actor).HP += affectingPower;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);   
    }

    /// <summary>
    /// Adds percent of the power of the opponent's first battle-zone monster to HP, using integer
    /// math: power 60 at 50 percent gives 30, and power 10 at 33 percent gives 3. Only the 100
    /// percent case posts a notification.
    /// </summary>
    public void TakeOpponentMonsterToHP(int percent)
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        ((DuelActorPlayer)actor).HP += player.opponent.battleZoneOfThisActor.PossessingMonsterCards.FirstOrDefault().Power * percent / 100;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);
        
		if (percent == 100)
		{
			AddNotificationForTheLastComponentWithPercent(player.opponent.battleZoneOfThisActor.PossessingMonsterCards.FirstOrDefault().Power, percent, player.opponent.battleZoneOfThisActor.PossessingMonsterCards.FirstOrDefault().Power * percent / 100);
        }
    }

    /// <summary>
    /// Moves affectingPower from the opponent's HP to the actor's HP. Each side is clamped on its
    /// own, so the gain is not reduced when the opponent has less HP left than affectingPower.
    /// </summary>
    public void BloodSucking()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        ((DuelActorPlayer)actor).HP += affectingPower;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);

        ((DuelActorPlayer)actor).opponent.HP -= affectingPower;
        ((DuelActorPlayer)actor).opponent.HP = Mathf.Clamp(((DuelActorPlayer)actor).opponent.HP, 0, ((DuelActorPlayer)actor).opponent.MaxHP);
    }

    public void TakeMyMonsterToHP()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        ((DuelActorPlayer)actor).HP += player.PossessingMonsterCards.FirstOrDefault().Power;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);
    }

    /// <summary>
    /// Raises HP through HPChange, then disables the Bleeding effects attached to the effect's
    /// player.
    /// </summary>
    public void Heal()
    {
        HPChange();
        BleedingRemove(player);
    }

    /// <summary>
    /// Takes the same affectingPower from both players, and each result is clamped to that player's
    /// own 0..MaxHP range.
    /// </summary>
    public void BothSuicide()
    {
        if (!(actor is DuelActorPlayer))
        {
            return;
        }

        ((DuelActorPlayer)actor).HP -= affectingPower;
        ((DuelActorPlayer)actor).HP = Mathf.Clamp(((DuelActorPlayer)actor).HP, 0, ((DuelActorPlayer)actor).MaxHP);

        ((DuelActorPlayer)actor).opponent.HP -= affectingPower;
        ((DuelActorPlayer)actor).opponent.HP = Mathf.Clamp(((DuelActorPlayer)actor).opponent.HP, 0, ((DuelActorPlayer)actor).opponent.MaxHP);
    }

    public void OtherSuicide()
    {
        HPChangeDecrease();
    }

    /// <summary>
    /// Static, so Holy can call it without an instance. It disables only DuelEffectActor entries of
    /// type Poison in the player's own list and leaves the battle zone lists untouched.
    /// </summary>
    public static void PoisonRemove(DuelActorPlayer player)
    {
        foreach (DuelEffect effect in player.AllEffectsListAttachedToThisActor)
        {
            if (effect is DuelEffectActor)
            {
                DuelEffectActor actorEffect = (DuelEffectActor)effect;

                if (actorEffect.effectType == DuelEffectActorType.Poison)
                {
                    effect.isEnabled = false;
                }
            }
        }    
    }

    public static void BleedingRemove(DuelActorPlayer player)
    {
        foreach (DuelEffect effect in player.AllEffectsListAttachedToThisActor)
        {
            if (effect is DuelEffectActor)
            {
                DuelEffectActor actorEffect = (DuelEffectActor)effect;

                if (actorEffect.effectType == DuelEffectActorType.Bleeding)
                {
                    effect.isEnabled = false;
                }
            }
        }        
    }

    /// <summary>
    /// Works on hand actors only. It throws the monster card with the highest retreatNumber; First
    /// needs at least one monster in the hand, otherwise it throws InvalidOperationException.
    /// </summary>
    public void DestroyRetreatedCard()
	{
		if (!(actor is DuelActorHand))
        {
            return;
        }

        actor.ThrowCard(actor.PossessingMonsterCards.OrderByDescending((n) => n.retreatNumber).First());
    }

    public void DestroyPossessingCardTactics()
	{
		actor.ThrowCards(actor.PossessingTacticsCards);
    }

    public void DestroyPossessingCardMonster()
	{
		actor.ThrowCards(actor.PossessingMonsterCards);
    }

	public void DestroyPossessingCard()
	{
		actor.ThrowAllCards();
    }

    /// <summary>
    /// Multiplies each monster's power by affectingPower as a percentage and truncates the result:
    /// power 80 with affectingPower 25 becomes 20, so the value is the share that is kept, not the
    /// share removed. The visualization is updated to match.
    /// </summary>
    public void WeakenPossesingCard()
    {
        foreach (DuelCardMonster monster in actor.PossessingMonsterCards)
        {
            monster.Power = (int)(monster.Power * affectingPower / 100f);
            monster.cardVisualization.CardPower = monster.Power;
        }
    }
}
