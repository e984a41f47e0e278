/*
 * Story dialogue steps: show image or text, go to a duel or main, run checks, play sound, set
 * avatars.
 */
using UnityEngine;

public enum DialogueActionType{
	ShowImage,
	ShowText,
	ToSingleplayDuel,
	ToMain,
	CheckWin,
	PlaySound,
	Avatar,
	DoNothing,
	checkNotDisconnected,
    CheckAvatar,
}
