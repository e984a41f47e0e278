/*
 * Drives the hand and battle-zone indicators. The hand methods animate the indicators whose slot
 * holds a card of the wanted kind and set IsNoneMarked on the other occupied slots. The blink mode
 * alternates the first two battle-zone indicators in a coroutine. HideIndicators stops everything
 * and clears the marks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class DuelSceneIndicatorManager : MonoBehaviour {
	public float blinkingPeriod = 1;

	public List<DuelSceneIndicator> handIndicators, battleZoneIndicators;

	public void ShowHandMonsterIndicator()
	{
		foreach (DuelSceneIndicator i in handIndicators) {
			if (i.slot.visualization != null) {
				if (i.slot.visualization.duelCard is DuelCardMonster) {
					i.ShowGizmo();
					i.StartGizmoAnimation();
					i.slot.IsNoneMarked = false;
				} else {
					// Occupied slots with other card kinds get marked instead of an indicator;
					// empty slots are skipped.
					i.slot.IsNoneMarked = true;
				}
				// Reapplies the slot so the card's visualization reflects the changed mark.
				i.slot.visualization.MoveToSlotImmediatelyWithoutChangingOtherValues(i.slot);
			}
		}
	}

	public void ShowHandTacticsIndicator()
	{
		foreach (DuelSceneIndicator i in handIndicators) {
			if (i.slot.visualization != null) {
				if (i.slot.visualization.duelCard is DuelCardTactics) {
					i.ShowGizmo();
					i.StartGizmoAnimation();
					i.slot.IsNoneMarked = false;
				} else {
					i.slot.IsNoneMarked = true;
				}
				i.slot.visualization.MoveToSlotImmediatelyWithoutChangingOtherValues(i.slot);
			}
		}
	}

	public void ShowBlinkingBattlezoneIndicator()
	{
		// Hiding first also stops any earlier blink coroutine, so two loops never run at once.
		HideIndicators();
		StartCoroutine(ShowBlinkingBattlezoneIndicatorCoroutine(blinkingPeriod));
	}

	private IEnumerator ShowBlinkingBattlezoneIndicatorCoroutine(float period)
	{
		// The loop never ends on its own and only stops through StopAllCoroutines in
		// HideIndicators. It needs at least two battle-zone indicators.
		while (true) {
			battleZoneIndicators[0].ShowGizmo();
			battleZoneIndicators[1].HideGizmo();
			// Each half lasts half the period; with blinkingPeriod 1, each indicator shows for 0.5
			// s.
			yield return new WaitForSeconds(period/2);
			battleZoneIndicators[1].ShowGizmo();
			battleZoneIndicators[0].HideGizmo();
			yield return new WaitForSeconds(period/2);
		}
	}

	public void HideIndicators()
	{
		StopAllCoroutines();
		foreach (DuelSceneIndicator i in handIndicators) {
			i.HideGizmo();
			i.StopGizmoAnimation();
			i.slot.IsNoneMarked = false;
		}

		foreach (DuelSceneIndicator i in battleZoneIndicators) {
			i.HideGizmo();
			i.StopGizmoAnimation();
		}
	}

	public void ApplyPositionForIndicators()
	{
		foreach (DuelSceneIndicator i in handIndicators) {
			if (i.slot.visualization != null) {
				i.slot.visualization.MoveToSlotImmediatelyWithoutChangingOtherValues(i.slot);
			}
		}
	}
}
