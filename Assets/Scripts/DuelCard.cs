/*
 * Wraps one card's WebCardData for a duel and turns each of its effects into a parsed
 * ExecutableScript. Awake loads each effect's script text from Resources into scriptDictionary,
 * under the key resourceName + "_Script". Start then parses those texts through
 * GetExecutableScript, which caches the results per WebEffectData. Script() reloads the dictionary
 * when a key is missing, so a cardData assigned after Awake still gets its scripts. The monster
 * animator in this document reads DidWin and DidDraw to choose which animation to play.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuelCard : MonoBehaviour {
	
	public bool isDebug;
	
	public int identification; 
	
	protected WebCardData cardData;
	
	public DuelActor ownerActor;
	
	public CardPosition cardPosition;
	
	public DuelCardVisualization cardVisualization;
	
	// To give commant ( For next ... next commands )
	public string effectCaption;
	
	public bool isImidiatelyAffect;
	
	public bool isEnabled = true;
	
	public int affectingTurns = 1;
	
	private bool didWin;
	private bool didDraw;
	
	/// <summary>
	/// Maps resourceName + "_Script" to the raw TextAsset text. An existing key is never
	/// overwritten.
	/// </summary>
	protected Dictionary<string, string> scriptDictionary = new Dictionary<string, string> ();
	
	/// <summary>
	/// Holds parsed scripts keyed by the WebEffectData instance. Only non-empty scripts are stored,
	/// so an effect without a script is looked up again on every call.
	/// </summary>
	Dictionary<WebEffectData, ExecutableScript> scriptCache = new Dictionary<WebEffectData, ExecutableScript> ();

	public WebCardData CardData {
		get {
			return cardData;
		}
		set{
			cardData = value;
		}
	}
	
	public DuelActorPlayer OwnerPlayer {
		get{
			if ( ownerActor==null ) {
				return null;
			}
			return ownerActor.player;
		}
	}
	
	public string CardName {
		get{
			return cardData.cardName;
		}
	}
	
	public string CardDescription {
		get {
			return cardData.description;
		}
	}
	
	public int Power
	{
		get
		{
			// Returns 0 when no data is set. The setter writes straight into cardData.
			if ( cardData != null ) return cardData.cardPower;
			return 0;
		}
		set
		{
			cardData.cardPower = value;
		}
	}
	
	public int Tier
	{
		get
		{
			return cardData.cardPower;
		}
	}
	
	public List<WebEffectData> WebEffectList
	{
		get
		{
			if ( cardData!=null ) return cardData.effectsList;
			return null;
		}
	}
	
	public string EffectCaption
	{
		get;
		set;
	}
	
	public int AffectingTurns
	{
		get;
		set;
	}
	
	public bool IsImidiatelyAffect
	{
		get;
		set;
	}
	
	public bool DidWin {
		get;
		set;
	}
	
	public bool DidDraw {
		get;
		set;
	}
	
	
	
	// Initialization
	protected virtual void Start () {
		InitVisualization ();
	
		foreach ( WebEffectData datum in WebEffectList ) {
			GetExecutableScript(datum);
		}
	}
	
	/// <summary>
	/// Awake runs before Start, so the text dictionary is already filled when Start parses the
	/// scripts.
	/// </summary>
	void Awake () {
		SetScriptInformation ();
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Skips assets that fail to load and keys that are already present, so calling this again only
	/// adds what is new.
	/// </summary>
	protected virtual void SetScriptInformation () {
		
		if ( cardData == null ) {
			return;
		}
		
		foreach ( WebEffectData data in cardData.effectsList ) {
			TextAsset a = (TextAsset) Resources.Load(data.resourceName + "_Script");
			if ( a!=null && !scriptDictionary.ContainsKey ( data.resourceName + "_Script" ) ) scriptDictionary.Add ( data.resourceName + "_Script" , a.text );
		}
	}
	
	public virtual string Script ( WebEffectData effectData ) {
		return Script ( effectData.resourceName );
	}
	
	/// <summary>
	/// Example: "Fire" looks up "Fire_Script". If that key is absent, every effect is reloaded once
	/// and the lookup is retried. A miss returns string.Empty rather than null.
	/// </summary>
	public virtual string Script ( string nameOfScript ) {
		if ( nameOfScript == null ) return string.Empty;
		
		string script = null;
		
		if ( !scriptDictionary.ContainsKey ( nameOfScript + "_Script" ) ) {
			SetScriptInformation ();
		}
		
		if ( scriptDictionary.ContainsKey ( nameOfScript + "_Script" )) {
			script = scriptDictionary[nameOfScript + "_Script"];
		}
		
		if ( script != null ) {
			return script;
		} else 
			return string.Empty;
	}
	
	/// <summary>
	/// Returns null for a null effect or when no script text exists. Otherwise the script is parsed
	/// once, then served from scriptCache.
	/// </summary>
	public ExecutableScript GetExecutableScript ( WebEffectData effectData ) {
		
		ExecutableScript returnedScript = null;
		
		if ( effectData == null ) {
			return returnedScript;
		}
		
		if ( !scriptCache.ContainsKey ( effectData ) ) {
			string script = Script ( effectData );
			// An empty script means no asset was found. Nothing is cached, so a later call tries
			// the load again.
			if ( script != string.Empty ) {
				returnedScript = DOFUtiltities.XmlDeserializeFromString<ExecutableScript>(script);
				scriptCache.Add ( effectData, returnedScript );
			}
		} else {
			returnedScript = scriptCache[effectData];
		}
		
		return returnedScript;
	}
	
	private void InitVisualization () {
		
		if ( isDebug ) {
			Debug.Log("Visualization Initialization");
		}

	}
	
	public virtual void AttachCardEffectWhenWin () {
		
		DebugText(CardName+"("+identification+") Effect Attached (Win)");
	}
	
	public virtual void AttachCardEffectWhenLose () {
		
		DebugText(CardName+"("+identification+") Effect Attached (lose)");
	}
	
	public virtual void AttachCardEffectWhenever () {
		
		DebugText(CardName+"("+identification+") Effect Attached (whenever)");
	}
	
	/// <summary>
	/// With no effects, returns localized text index 2. Otherwise returns one "[name] description"
	/// line per effect, each ending in a newline.
	/// </summary>
	public string DescriptionText {
		get {
			if ( WebEffectList == null || WebEffectList.Count == 0 ) {
				return InterScene.Instance.LocalizedText.ApplyEffectTextWithIndex(2);
			}
			
			string descriptionText = string.Empty;
			
			foreach ( WebEffectData datum in WebEffectList ) {
				descriptionText += "[" +datum.name + "] " + datum.description + "\n";
			}
			
			return descriptionText;
			
		}
	}
	
	/// <summary>
	/// Writes to the log only when isDebug is set, prefixing every message with "SQM :: ".
	/// </summary>
	public void DebugText ( string text ) {
		if ( isDebug ){
			Debug.Log ( "SQM :: " + text );
		}
	}
}
