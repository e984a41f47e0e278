/*
 * Dialogue tip kinds: Default is value 0 and FirstEnter is 1.
 */
using UnityEngine;

public enum DialogueTipType{
	Default,
	FirstEnter
}
