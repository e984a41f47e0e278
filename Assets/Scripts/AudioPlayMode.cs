/*
 * Options for a requested audio clip when the same one is already playing: ignore it, stop,
 * restart, queue, or overlap.
 */
using UnityEngine;

public enum AudioPlayMode{
	DontDoAnythingWhenAlreadySamePlayed,//when the same require audio play the same time.
	StopPrevious,//stop previous require audio and play this require audio.
	StopPreviousAndStartAgain,//stop previous require audio and start play again.
	PlayQueued,//queue it.
	AlwaysPlay,//always play out simultaneously with other audios.
}
