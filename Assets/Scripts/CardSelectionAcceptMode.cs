/*
 * Kinds of card selection to accept, plus None for no selection.
 */
using UnityEngine;

public enum CardSelectionAcceptMode{
	None,
	RetrieveHandInfo,
	MonsterSelect,
	TacticsSelect,
	RetreatSelect,
}
