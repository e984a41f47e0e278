/*
 * Adjusts a damage value passed to ApplyEffectDamage and returns the result, or returns the value
 * unchanged when the effect does not apply. The static helpers compute each kind of change and
 * post a notification, so one effect's result can be fed into the next. GreatTriumph is checked
 * against the player's shouldHaveWonByType before the script check. PowerAttack and BrandRemove
 * leave the number alone and instead disable other effects.
 */
using UnityEngine;

public class DuelEffectDamage : DuelEffect
{
    public DuelEffectDamageType effectType;

    public int ApplyEffectDamage(int originalDamage)
    {
        if (actor.player != null && actor.player.HP <= 0)
        {
            return originalDamage;
        }

        // For GreatTriumph the script check runs only when shouldHaveWonByType is set; otherwise
        // the method returns early without running the script.
        if (effectType == DuelEffectDamageType.GreatTriumph)
        {
            if (actor.player.shouldHaveWonByType)
            {
                if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, true))
                {
                    return originalDamage;
                }
            }
            else
            {
                return originalDamage;
            }
        }
        else
        {   
            if (!EffectScriptExecutor.Instance.ExecuteScriptForCheckingApply(this, true))
            {
                return originalDamage;
            }
        }

        switch (effectType)
        {
        case DuelEffectDamageType.PostFightDamage:
            return PostFightDamage(originalDamage, shouldOverridePower, affectingPower);
        case DuelEffectDamageType.PostFightDamageMultiply:
            return PostFightDamageMultiply(originalDamage, affectingPower);
        case DuelEffectDamageType.Tanking:
            return Tanking(originalDamage, affectingPower);
        case DuelEffectDamageType.GreatTriumph:
            return GreatTriumph(actor.player, originalDamage, affectingPower);
        case DuelEffectDamageType.Brand:
            return Brand(originalDamage, affectingPower);
        // PowerAttack only disables effects, then falls through so the damage is returned
        // unchanged.
        case DuelEffectDamageType.PowerAttack:
            PowerAttack(actor.player, affectingPower);
            break;
        }

        return originalDamage;
    }    

    /// <summary>
    /// Override replaces the damage with affectingPower, otherwise affectingPower is added: 30 with
    /// 10 gives 10 or 40.
    /// </summary>
    public static int PostFightDamage(int originalDamage, bool shouldOverridePower, int affectingPower)
    {
        int changedDamage = originalDamage;
       
        if (!shouldOverridePower)
        {
            changedDamage += affectingPower;

			AddNotificationForTheLastComponent(originalDamage, affectingPower, changedDamage, true);
		}
        else
        {
            changedDamage = affectingPower;

			AddNotificationForTheLastComponent(originalDamage, changedDamage);
		}

        return changedDamage;
    }

    public static int PostFightDamageMultiply(int originalDamage, int affectingPower)
    {     
        int changedDamage = originalDamage;
      
        // Example: 30 times 2 gives 60. An affectingPower of 0 zeroes the damage, and 1 leaves it
        // unchanged.
        changedDamage *= affectingPower;

		AddNotificationForTheLastComponent(originalDamage, changedDamage);

		return changedDamage;
    }

    public static int Tanking(int originalDamage, int affectingPower)
    {
        int changedDamage = originalDamage;

        changedDamage -= affectingPower;
        // The clamp stops the reduction from going negative: 30 minus 50 gives 0.
        changedDamage = Mathf.Clamp(changedDamage, 0, int.MaxValue);

		AddNotificationForTheLastComponent(originalDamage, affectingPower, changedDamage, false);

		return changedDamage;
    }

    public static int GreatTriumph(DuelActorPlayer player, int originalDamage, int affectingPower)
    {
        int changedDamage = originalDamage;

        if (player.shouldHaveWonByType)
        {
            changedDamage = originalDamage + affectingPower;

			AddNotificationForTheLastComponent(originalDamage, affectingPower, changedDamage, true);
		}
        else
        {
            changedDamage = originalDamage;
        }

		return changedDamage;
    }

    public static int Brand(int originalDamage, int affectingPower)
    {
        int changedDamage = originalDamage;

        // Raises the damage by affectingPower percent and truncates it: 40 with 50 gives 60, and
        // the notification shows the total percentage, 150.
        changedDamage = (int)(originalDamage * (1f + ((float)affectingPower / 100f)));

		AddNotificationForTheLastComponentWithPercent(originalDamage, affectingPower + 100, changedDamage);

		return changedDamage;
    }

    /// <summary>
    /// Disables Tanking damage effects on the opponent's battle zone whose card power is at or
    /// below affectingPower. For example, with affectingPower 50, tanking from a 50-power card is
    /// disabled but tanking from a 51-power card is not.
    /// </summary>
    public static void PowerAttack(DuelActorPlayer player, float affectingPower)
    {        
        foreach (DuelEffect effect in player.opponent.battleZoneOfThisActor.AllEffectsListAttachedToThisActor)
        {
            if (effect is DuelEffectDamage && effect.duelCard.Power <= affectingPower)
            {
                DuelEffectDamage damageEffect = (DuelEffectDamage)effect;

                if (damageEffect.effectType == DuelEffectDamageType.Tanking)
                {
                    effect.isEnabled = false;
                }
            }
        }
    }

    public static void BrandRemove(DuelActorPlayer player)
    {
        foreach (DuelEffect effect in player.battleZoneOfThisActor.AllEffectsListAttachedToThisActor)
        {
            if (effect is DuelEffectDamage)
            {
                DuelEffectDamage damageEffect = (DuelEffectDamage)effect;

                if (damageEffect.effectType == DuelEffectDamageType.Brand)
                {
                    effect.isEnabled = false;
                }
            }
        }
    }
}
