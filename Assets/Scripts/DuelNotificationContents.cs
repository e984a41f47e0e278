/*
 * One queued caption: its text, an optional player and card, and an effect; Clone returns a
 * shallow MemberwiseClone copy.
 */
using UnityEngine;

public class DuelNotificationContents : System.ICloneable {
	public string notificationText;
	public DuelActorPlayer player;
	public DuelCard card;
	
	public WebEffectData webEffect;
	
	public object Clone () {
		return this.MemberwiseClone();
	}
}
