using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 각종 Phase를 관리하는 메니저
/// </summary>
public class DuelPhaseManager : MonoBehaviour {
	
	#region Private Class Variables
	
	// Phase 리스트
	private DuelPhase initPhase;
	private DuelPhase endPhase;
	private DuelPhase returnPhase;
	private List<DuelPhase> phases = new List<DuelPhase>();
		
	private int currentPhase;
	
	private bool isInited = false;
	
	#endregion
	
	#region Mono
	public void Start(){
		Init ();
	}
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// 각 페이즈별 커맨드 실행
	/// </summary>
	public void ExecutePhases(){
		
		Init ();
		
		StartCoroutine (ExcutePhasesCoroutine());
	}
	
	
	/// <summary>
	/// 각 커맨드들을 갖는 페이즈들을 모두 실행시킨다.
	/// </summary>
	/// <returns>The phases coroutine.</returns>
	private IEnumerator ExcutePhasesCoroutine() {
		
		if(InterScene.Instance.settings.showLog){
			Debug.Log("-------------- Start Phase: Initialize -------------------");
		}

		yield return StartCoroutine(this.initPhase.ExcuteCommands());

		while (!DuelSequenceManager.Instance.networkManager.OpponentLoadingSceneCompleted) {
			yield return 1;
		}

		while(true){
			
			if(InterScene.Instance.settings.showLog){
				Debug.Log("-------------- Start Phase: " + this.phases[currentPhase].name + " -------------------");
			}
					
			yield return StartCoroutine(this.phases[currentPhase].ExcuteCommands());
			
			this.currentPhase ++;
			
			if(this.currentPhase == this.phases.Count){
				if(!DuelSequenceManager.Instance.DoesEveryHandHaveEnoughCards() || DuelSequenceManager.Instance.IsThereAnyPlayerDead()){         						
					
					if(InterScene.Instance.settings.showLog){
						Debug.Log("-------------- Start Phase: End -------------------");
					}
					
					yield return StartCoroutine(this.endPhase.ExcuteCommands());
					yield break;
					
				}else{					
					
					if(InterScene.Instance.settings.showLog){
						Debug.Log("-------------- Start Phase: Return -------------------");
					}
					
					yield return StartCoroutine(this.returnPhase.ExcuteCommands());
					
					currentPhase = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// 듀얼 Phase 라이프 사이클 초기화.
	/// </summary>
	private void Init(){		
		// 라이프 사이클이 이미 초기화되었으면 패스.
		if(this.isInited){
			return;
		}
		
		this.isInited = true;
		
		// Init phases
		this.initPhase = DuelPhase.New("Initialization");			
		//이 턴 커넥션 끊김여부 확인 설정
		this.initPhase.AddActionCommand(DuelControllerType.Logic, "TurnEnemyDisconnectionCheckOn");
		// 덱 정보 초기화		
		this.initPhase.AddActionCommand(DuelControllerType.Logic, "InitializeDecks");
		// 유저 정보 초기화
		this.initPhase.AddActionCommand(DuelControllerType.Logic, "UpdateUserInformation");
		// 카드 좀비 배치.
		this.initPhase.AddActionCommand(DuelControllerType.Logic, "AddCardVisualization");
		// 덱의 카드 좀비 정보 초기화.
		this.initPhase.AddActionCommand(DuelControllerType.Logic, "InitCardsInDeck");	
		this.initPhase.transform.parent = this.gameObject.transform;

		DuelPhase phase = DuelPhase.New("TurnInitailization");
		// 턴 초기화
		phase.AddActionCommand(DuelControllerType.Logic, "IncreaseTurn");
		// 턴이 넘어간 메세지를 띄움
		phase.AddWaitForSecond(1);
		// 손패 정보 Wait
		phase.AddActionCommand(DuelControllerType.Logic, "WaitForHandInfo");
		// 유저 입력을 기다림.	
		phase.AddWaitCommand(ControllerEventType.UserInputFinished);
		// 카메라 모드 : 탑 뷰
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraBirdView");
		// 덱에서 손패로 카드(드로우)
		phase.AddActionCommand(DuelControllerType.Animation, "AnimationFromDeckToHand");
		// 애니메이션 종료를 Wait		
		phase.AddWaitCommand(ControllerEventType.AnimationFinished);		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("EffectPass1");
		// 효과 적용 대상 : 너무 좋아~ node 카드 처리 기능, 너무 좋아~ all 카드 처리 기능
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyControlEffect");
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("MonsterSelection");	
		// 카메라 모드 설정 : MyZone
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraMyZone");
		// 카드 선택을 위해 UI모드 변경.
		phase.AddActionCommand(DuelControllerType.UI, "SetUIForMonsterCardSelection");
		// 유저의 몬스터 카드 선택을 받는다.
		phase.AddActionCommand(DuelControllerType.Logic, "WaitForUsersMonster");		
		// 사용자 입력을 Wait		
		phase.AddWaitCommand(ControllerEventType.UserInputFinished);
		// 몬스터 카드 핸드에서 처리.
		phase.AddActionCommand(DuelControllerType.Logic, "MonsterCardFromHand");
		// 선택된 카드를 핸드에서 빼고 배틀존으로 슝슝
		phase.AddActionCommand(DuelControllerType.Animation, "AnimationMonsterFromHand");
		//애니메이션 종료를 wait
		phase.AddWaitCommand(ControllerEventType.AnimationFinished);		
		// 카메라 모드 설정 : BattleField
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraBattleField");
		// 2초 쉰다. (빈둥빈둥...)
		phase.AddWaitForSecond(2);		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("TacticsSelection");
		
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraMyZoneForTactics");		
		phase.AddActionCommand(DuelControllerType.UI, "SetUIForTacticsCardSelection");		 
		phase.AddActionCommand(DuelControllerType.Logic, "WaitForUsersTactics");
		phase.AddWaitCommand(ControllerEventType.UserInputFinished);
        phase.AddActionCommand(DuelControllerType.Logic, "TacticsCardFromHand");        
        phase.AddActionCommand(DuelControllerType.Logic, "CheckWinningTacticsCard");
		
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("EffectPass2");
		// 효과 적용 대상 : 주문카드 판흩뿌리기! node
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyCardEffectOnlyForDispelMagic");
		// 이펙트가 종료되기를 기다림
		phase.AddWaitCommand(ControllerEventType.ApplyingEffectFinished);
		// 효과 적용 대상 : 너무 좋아~ node 카드 처리 기능
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyControlEffect");
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("RetreatSelection");
		// 주문을 이동시킨다.
		phase.AddActionCommand(DuelControllerType.Animation, "AnimationTacticsFromHand");
		// 애니메이션 종료를 대기한다
		phase.AddWaitCommand(ControllerEventType.AnimationFinished);
		// 카메라 모드 설정 : BattleField
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraBattleField");		
		phase.AddActionCommand(DuelControllerType.UI, "SetUIForRetreatCardSelection");		 
		phase.AddActionCommand(DuelControllerType.Logic, "WaitForUsersRetreat");
		phase.AddWaitCommand(ControllerEventType.UserInputFinished);
		//이턴 커넥션 여부 체크 해제
		phase.AddActionCommand(DuelControllerType.Logic, "TurnEnemyDisconnectionCheckOff");
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("Cutscene1");				
		//퇴각 후 UI모드 수정
		phase.AddActionCommand(DuelControllerType.UI, "SetUIForAfterRetreat");
		// 몬스터 카드 배틀존에서 처리.
		phase.AddActionCommand(DuelControllerType.Logic, "MonsterFromBattleZone");		
		// 선택된 카드를 배틀존에서 Play로 슝슝
		phase.AddActionCommand(DuelControllerType.Animation, "AnimationCardFromBattleZone");
		//애니메이션 종료를 wait
		phase.AddWaitCommand(ControllerEventType.AnimationFinished);		
		phase.AddActionCommand(DuelControllerType.Animation, "StartFadeOutImmediately");
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("PrepareMonsterAnimation");
		//배틀 에니매이션용 UI로 세팅 해놓고! 가즈아!!
		phase.AddActionCommand(DuelControllerType.UI, "SetUIForBattleAnimation");
		
		phase.AddActionCommand(DuelControllerType.Camera, "MoveCardsToBattleAnimation");
		phase.AddActionCommand(DuelControllerType.Camera, "SetCameraMonster");

		phase.AddActionCommand(DuelControllerType.Camera, "LoadMonster");
		phase.AddActionCommand(DuelControllerType.Animation, "StartFadeIn");
		phase.AddWaitForSecond(1);
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("EffectPass3");
		
		phase.AddActionCommand(DuelControllerType.Camera, "ApplyMonsterWheneverEffects");
		
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyCardEffect");
		phase.AddWaitCommand(ControllerEventType.ApplyingEffectFinished);
		
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyJudgeEffect");
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("Judge");
		// 몬스터카드는 그런데 어떤놈이?
		phase.AddActionCommand(DuelControllerType.Logic, "CheckWinningMonsterCard");
		// 알림이 종료되기를 대기한다.
		phase.AddWaitCommand(ControllerEventType.NotificationOver);
		// 데미지 계산
		phase.AddActionCommand(DuelControllerType.Logic, "CalculateDamage");
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("EffectPass4");
		
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyDamageEffect");
		phase.AddWaitCommand(ControllerEventType.ApplyingEffectFinished);
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("Cutscene2");
		// 몬스터카드가 흐려지는데 약간 보여줌.
		phase.AddActionCommand(DuelControllerType.Camera, "ShowWhiteCardAfter");
		// 배틀존에 애니메이션을 재생한다.
		phase.AddActionCommand(DuelControllerType.Animation, "AnimationBattleAnimation");
		phase.AddWaitCommand(ControllerEventType.AnimationFinished);
		
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		// 데미지 반영
		phase = DuelPhase.New("ApplyDamage");
		phase.AddActionCommand(DuelControllerType.Logic, "ApplyDamage");
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;
		
		phase = DuelPhase.New("EffectPass5");
		
		phase.AddActionCommand(DuelControllerType.Effect, "ApplyActorEffect");
		phase.AddWaitCommand(ControllerEventType.ApplyingEffectFinished);
		phase.AddActionCommand(DuelControllerType.Animation, "StartFadeOut");
		this.phases.Add(phase);
		phase.transform.parent = this.gameObject.transform;

		
		// End Phase initialize
		this.endPhase = DuelPhase.New("FinishDeul");		
		this.endPhase.AddWaitForSecond(1);
		// 듀얼종료.
		this.endPhase.AddActionCommand(DuelControllerType.Logic, "FinishGame");
		this.endPhase.transform.parent = this.gameObject.transform;

		// Return Phase initialize
		this.returnPhase = DuelPhase.New("CompleteTurn");
		// 다시 페이드인
		this.returnPhase.AddActionCommand(DuelControllerType.Animation, "StartFadeIn");
		
		//카메라 버드뷰
		this.returnPhase.AddActionCommand(DuelControllerType.Camera, "SetCameraBirdView");
		
		//3선승제의~ 
		//또 처음부터 모든게 시작되었다.
		this.returnPhase.AddActionCommand(DuelControllerType.Logic, "ThrowCardsOnBattleZone");
        
		//쓰레기통 까보기
        this.returnPhase.AddActionCommand(DuelControllerType.Animation, "AnimationDeadDeck");
        this.returnPhase.AddWaitCommand(ControllerEventType.AnimationFinished);
        
		
		this.returnPhase.AddActionCommand(DuelControllerType.Camera, "UnloadMonster");
		
		//이 턴 커넥션 끊김여부 확인 설정
		this.returnPhase.AddActionCommand(DuelControllerType.Logic, "TurnEnemyDisconnectionCheckOn");		
		
		this.returnPhase.transform.parent = this.gameObject.transform;
				
	}
	
	/// <summary>
	/// 주어진 타입에 대해 이벤트를 발생.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void FireEvent(ControllerEventType type){		
		if(InterScene.Instance.settings.showLog){
			Debug.Log("Phase Manager: Fired event: "+ type.ToString());
		}
		
		if(this.initPhase.IsActive){
			this.initPhase.FireEvent(type);
			return;
		}
		
		if(this.endPhase.IsActive){
			this.endPhase.FireEvent(type);
			return;
		}
		
		if(this.returnPhase.IsActive){
			this.returnPhase.FireEvent(type);
			return;
		}
		
		foreach(DuelPhase phase in this.phases){			
			if(phase.IsActive){
				phase.FireEvent(type);
			}
		}
	}	
	
	#endregion
	
}
