/*
 * A base component for one card effect. It holds the effect data, the owning card, flags, a power
 * value, the turn the effect was applied and the actor or player it targets. Subclasses override
 * ApplyEffect. The static helpers append an arithmetic caption to the most recent notification
 * component.
 */
using UnityEngine;
using RalnoVo.Converter;
public class DuelEffect : MonoBehaviour {

	public WebEffectData webEffect;
	
	public DuelCard duelCard;
	
	public bool isPreemptive;
	public bool isStatusEffect;
	
	public int affectingPower;
	public bool shouldOverridePower;
	
	public int turnThatThisEffectApplied;
	
	public bool isEnabled = true;
	
	public DuelActor actor;
	public DuelActorPlayer player;
	
	public virtual void ApplyEffect() {

	}
	
	/// <summary>
	/// The caller computes every number, and these helpers only format them. For example, (10, 3,
	/// 7, false) appends " (10-3=7)", and the percent form (20, 50, 10) appends " (20x50/100=10)".
	/// </summary>
	protected static void AddNotificationForTheLastComponent( int previous, int result ) {
		DuelNotificationManager.Instance.AddCaptionToTheLastComponent( " (" + previous + "->" + result + ")" );
	}
	protected static void AddNotificationForTheLastComponent( int previous, int amount, int result, bool shouldShowPlus ) {
		if ( shouldShowPlus ) {
			DuelNotificationManager.Instance.AddCaptionToTheLastComponent( " (" + previous + "+" + amount + "=" + result + ")" );
		}
		else {
			DuelNotificationManager.Instance.AddCaptionToTheLastComponent( " (" + previous + "-" + amount + "=" + result + ")" );
		}
	}
	protected static void AddNotificationForTheLastComponentWithPercent( int previous, int percent, int result ) {
		DuelNotificationManager.Instance.AddCaptionToTheLastComponent( " (" + previous + "x" + percent + "/100=" + result + ")" );
	}
	

	private void Start () {
	}
	
	private void Update () {
		
	}
}
