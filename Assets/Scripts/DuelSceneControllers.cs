/*
 * Holds references to every manager, controller and actor in the duel scene, reached through a
 * lazily found singleton. On start it forwards notification and animation completion as controller
 * events and starts the phases. SendEvent is the single path by which controllers wake a waiting
 * phase step.
 */
using UnityEngine;

public class
DuelSceneControllers : MonoBehaviour
{
#region Public Properties
    //
	// GETTER
	public static DuelSceneControllers
	Instance {
		get {
			// Looks for a GameObject named gObjName and reuses its component, adding one if it is
			// missing; only when no such object exists is a new one created.
			if (instance == null) {
				var gObj = GameObject.Find (gObjName);
				if (null != gObj) {
					var comp = gObj.GetComponent<DuelSceneControllers> ();
					if (null != comp) {
						instance = comp;
					} else {
						instance = gObj.AddComponent<DuelSceneControllers> ();
					}
				} else {
					var newObj = new GameObject (gObjName);
					instance = newObj.AddComponent<DuelSceneControllers> ();
				}
			}
			return instance;
		}
	}
#endregion

#region Public Variables
	public bool
		isDebug;
    
	public int
		currentTurn;
#endregion

#region Init Variables
	private static DuelSceneControllers instance;    
	private const string gObjName = "DuelSceneControllers";
#endregion

#region Actor Variables
	//
	// Network Manager
	public DuelSceneNetworkManager
		networkManager;
	
	//
	// Notification Manager
	public DuelNotificationManager
		notificationManager;
	
	//
	// Camera Manager
	public DuelSceneCameraManager
		cameraManager;
	
	//
	// UI Manager
	public DuelSceneUIManager
		uiManager;
	
	//
	// CardVisualization
	public DuelSceneAssemblerCardVisualization
		assemblerCardVisualization;
	
	//
	// AnimationManager
	public DuelSceneAnimationManager
		animationManger;	
	
	//
	// White Card
	public WhiteCard
		whiteCard;
	
	//
	// Fader
	public Fader
		fader;
#endregion
    
#region Controller Variables       
	//
	// Animation Controller
	public DuelControllerAnimation
		animationController;
	
	//
	// Camera Controller
	public DuelControllerCamera
		cameraController;
	
	//
	// Effect Controller
	public DuelControllerEffect
		effectController;
	
	//
	// Logic Controller
	public DuelControllerLogic
		logicController;
	
	//
	// UI Controller
	public DuelControllerUI
		uiController;
#endregion
    
#region Acting Property
	//
	// Duel Phase
	public DuelPhaseManager
		phaseManager;
	
	//
	// Duel Animation
	public DuelSceneAnimationManager
		duelAnimation;

	//
	// Actor Battle Zones
	public DuelActorBattleZone
		myBattleZone;
	
	public DuelActorBattleZone
		yourBattleZone;
	
	//
	// Actor Hands
	public DuelActorHand
		myHand;
	
	public DuelActorHand
		yourHand;
	
	//
	// Actor Decks
	public DuelActorDeck
		myDeck;
	
	public DuelActorDeck
		yourDeck;
	
	//
	// Actor Decks Dead
	public DuelActorDeckDead
		myDeadDeck;
	
	public DuelActorDeckDead
		yourDeadDeck;
	
	//
	// Actor Judge
	public DuelActorJudge
		judge;

	//
	// Actor Player
	public DuelActorPlayer
		myPlayer;
	
	public DuelActorPlayer
		yourPlayer;
#endregion
    
#region UNITY MONOBEHAVIOUR METHODS
	void
	Start ()
	{
		// Subscriptions are made before the phases start, so the first completion signals are not
		// lost; OnDestroy removes them.
		notificationManager.NotificationCaptionShowFinished += OnNotificationFinished;
		animationManger.AnimationFinishedEvent += OnAnimationFinished;
		
		phaseManager.ExecutePhases ();
	}
	
	void
	OnDestroy ()
	{
		notificationManager.NotificationCaptionShowFinished -= OnNotificationFinished;
		
		animationManger.AnimationFinishedEvent -= OnAnimationFinished;
            
		// Clearing the static lets the next Instance access search the scene again instead of
		// returning a destroyed component.
		instance = null;
	}
#endregion

#region Public Methods
	public void
	DebugText (string text)
	{
		if (isDebug) {
			Debug.Log ("SQM :: " + text);
		}
	}
#endregion
    
#region System Methods
	
	//////////////////////
	// System Event 관련 메서드들
	//
	void
	OnNotificationFinished ()
	{
		SendEvent (ControllerEventType.NotificationOver);
	}
	
	void
	OnAnimationFinished ()
	{
		SendEvent (ControllerEventType.AnimationFinished);
	}
	
	//////////////////////
	// Message Receiver
	//
	public void
	SendEvent (ControllerEventType eventType)
	{
		// Every event goes to the phase manager; whether a phase step is waiting for that type is
		// decided there.
		phaseManager.FireEvent (eventType);
	}
#endregion
}
