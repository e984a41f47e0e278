using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
* @class	DuelControllerAnimation
* @brief	Card Animation controller class within Duel Scene
* @details	This class is for MO Persistence - Duel - Animation Event. It manage all the animation within Duel such as reshuffling, drawing, deploying.
*/
public class DuelControllerAnimation : DuelControllerBase
{
	/*
	Below are the list of methods the class should have
	*/
	public void AnimationReshuffle() {
		// Reshuffle game cards (actors)
		controllers.animationManger.ApplyCardVisualizationMoveAnimation(true);
	}
	
	public void AnimationFromDeckToHand() {
		controllers.animationManger.ApplyCardVisualizationMoveAnimation(true);
		
		controllers.uiManager.myDeckCount.text = controllers.myDeck.cardList.Count.ToString();
		controllers.uiManager.myDeckCount.Commit();
		controllers.uiManager.yourDeckCount.text = controllers.yourDeck.cardList.Count.ToString();
		controllers.uiManager.yourDeckCount.Commit();
	}

	public void AnimationMonsterFromHand() {
		controllers.duelAnimation.ApplyCardVisualizationMoveAnimation(true);
		controllers.uiManager.indicatorManager.HideIndicators();
		controllers.uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	
	public void AnimationTacticsFromHand() {
		controllers.duelAnimation.ApplyCardVisualizationMoveAnimation(true);
		controllers.uiManager.indicatorManager.HideIndicators();
		controllers.uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	
	public void AnimationCardFromBattleZone() {
		controllers.duelAnimation.ApplyCardVisualizationMoveAnimation(true);
		
		controllers.duelAnimation.ShowRemainMonsterFlare();
	}

	public void MoveCardsToBattleAnimation() {
		controllers.animationManger.MoveMonsterAndTacticsCardsToMonsterPosition();
		
		controllers.uiManager.indicatorManager.HideIndicators();
		controllers.uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	
	public void LoadMonster() {
		controllers.animationManger.PrepareToShowBattleAnimation();
	}
	
	public void UnloadMonster() {
		controllers.animationManger.UnloadMonsterAnimation();
	}

	public void AnimationBattleAnimation() {
		controllers.animationManger.ShowBattleAnimation();
	}

	public void AnimationDeadDeck() {
		controllers.duelAnimation.ApplyCardVisualizationMoveAnimation(false);
	}
	
	public void AnimationFinished(float time) {
		StartCoroutine(AnimationFinishedCoroutine (time));		
	}

	private IEnumerator AnimationFinishedCoroutine(float time) {
		yield return new WaitForSeconds (time);
		
		AnimationFinished();
	}

	public void AnimationFinished() {
		// Just A caller
	}
}
