/*
 * Runs card and actor effects over both sides of the duel. Each public method starts a coroutine
 * that steps through the battle zones, decks, hands and players one call at a time, in an order
 * set by whether the local client is the master player, so the master's side always goes first.
 * When a coroutine ends it sends ApplyingEffectFinished through the shared controllers, which
 * releases any phase step waiting on that event. The control and judge effects run at once and
 * send no event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class
DuelControllerEffect : DuelControllerBase
{
	// Update is called once per frame
	void
	Update ()
	{
	}
	public void
	ApplyControlEffect ()
	{
		// The master player's side is handled first on both clients: on the master that is
		// myPlayer, elsewhere it is yourPlayer, so the two machines apply effects in the same
		// order.
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			controllers.myPlayer.ApplyControlEffect ();
			controllers.yourPlayer.ApplyControlEffect ();
		} else {
			controllers.yourPlayer.ApplyControlEffect ();
			controllers.myPlayer.ApplyControlEffect ();
		}



		controllers.DebugText ("Control Card Effect");
	}


	public void
	ApplyJudgeEffect ()
	{

		controllers.judge.ApplyJudgeEffect ();

		controllers.DebugText ("Judge Card Effect");
	}

	

	// Dispel Magic Effect
	public void
	ApplyCardEffectOnlyForDispelMagic ()
	{
		// Returns as soon as the coroutine starts; callers learn that the effects are done only
		// from the ApplyingEffectFinished event sent at its end.
		StartCoroutine (ApplyCardEffectOnlyForDispelMagicCoroutine ());
	}
	
	IEnumerator
	ApplyCardEffectOnlyForDispelMagicCoroutine ()
	{
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			// Only the DispelMagic effect type is applied here, with the same flags for both zones
			// and the master's zone first; each yield waits for that zone's coroutine to finish
			// before the next one starts.
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (true, DuelEffectCardType.DispelMagic, false));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (true, DuelEffectCardType.DispelMagic, false));
		} else {
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (true, DuelEffectCardType.DispelMagic, false));
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (true, DuelEffectCardType.DispelMagic, false));
		}
		
		// Sent only after both zones are done, so a phase waiting on ApplyingEffectFinished cannot
		// move on while a zone is still applying its effect.
		controllers.SendEvent (ControllerEventType.ApplyingEffectFinished);		
	}
	
	// Others
	public void
	ApplyCardEffect ()
	{
		StartCoroutine (ApplyCardEffectCoroutine ());
	}
	
	IEnumerator
	ApplyCardEffectCoroutine ()
	{
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			// Both zones run their true pass before either runs its false pass, so a zone's false
			// pass always sees the results of the other zone's true pass.
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (true));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (false));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (false));
		} else {
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (true));	
			yield return StartCoroutine (controllers.yourBattleZone.ApplyCardEffect (false));
			yield return StartCoroutine (controllers.myBattleZone.ApplyCardEffect (false));
		}
		
		controllers.SendEvent (ControllerEventType.ApplyingEffectFinished);		
	}


	
	public void
	ApplyDamageEffect ()
	{
		StartCoroutine (ApplyDamageEffectCoroutine ());
	}

	IEnumerator
	ApplyDamageEffectCoroutine ()
	{
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			// Damage effects follow the same order as card effects: a true pass for both zones,
			// then a false pass, master's zone first in each pass.
			yield return StartCoroutine (controllers.myBattleZone.ApplyDamageEffect (true));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyDamageEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyDamageEffect (false));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyDamageEffect (false));
		} else {			
			yield return StartCoroutine (controllers.yourBattleZone.ApplyDamageEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyDamageEffect (true));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyDamageEffect (false));
			yield return StartCoroutine (controllers.myBattleZone.ApplyDamageEffect (false));
		}
		
		controllers.SendEvent (ControllerEventType.ApplyingEffectFinished);	
	}
	

	
	public void
	ApplyActorEffect ()
	{
		StartCoroutine (ApplyActorEffectCoroutine ());
	}
	
	IEnumerator
	ApplyActorEffectCoroutine ()
	{
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			// Actor effects go through four groups in a fixed order (battle zones, decks, hands,
			// players). Within each group the true pass runs for both sides before the false pass,
			// and the master's side always comes first.
			yield return StartCoroutine (controllers.myBattleZone.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyActorEffect (false));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyActorEffect (false));
			
			yield return StartCoroutine (controllers.myDeck.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.yourDeck.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.myDeck.ApplyActorEffect (false));
			yield return StartCoroutine (controllers.yourDeck.ApplyActorEffect (false));
			
			yield return StartCoroutine (controllers.myHand.ApplyActorEffect (true));	
			yield return StartCoroutine (controllers.yourHand.ApplyActorEffect (true));		
			yield return StartCoroutine (controllers.myHand.ApplyActorEffect (false));		
			yield return StartCoroutine (controllers.yourHand.ApplyActorEffect (false));
			
			yield return StartCoroutine (controllers.myPlayer.ApplyActorEffect (true));	
			yield return StartCoroutine (controllers.yourPlayer.ApplyActorEffect (true));					
			yield return StartCoroutine (controllers.myPlayer.ApplyActorEffect (false));		
			yield return StartCoroutine (controllers.yourPlayer.ApplyActorEffect (false));
		} else {			
			yield return StartCoroutine (controllers.yourBattleZone.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.myBattleZone.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.yourBattleZone.ApplyActorEffect (false));
			yield return StartCoroutine (controllers.myBattleZone.ApplyActorEffect (false));		

			yield return StartCoroutine (controllers.yourDeck.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.myDeck.ApplyActorEffect (true));
			yield return StartCoroutine (controllers.yourDeck.ApplyActorEffect (false));
			yield return StartCoroutine (controllers.myDeck.ApplyActorEffect (false));
			
			yield return StartCoroutine (controllers.yourHand.ApplyActorEffect (true));					
			yield return StartCoroutine (controllers.myHand.ApplyActorEffect (true));	
			yield return StartCoroutine (controllers.yourHand.ApplyActorEffect (false));		
			yield return StartCoroutine (controllers.myHand.ApplyActorEffect (false));
			
			yield return StartCoroutine (controllers.yourPlayer.ApplyActorEffect (true));					
			yield return StartCoroutine (controllers.myPlayer.ApplyActorEffect (true));	
			yield return StartCoroutine (controllers.yourPlayer.ApplyActorEffect (false));		
			yield return StartCoroutine (controllers.myPlayer.ApplyActorEffect (false));			
		}
		
		// Sent once, after all sixteen steps are done.
		controllers.SendEvent (ControllerEventType.ApplyingEffectFinished);	
	}
}
