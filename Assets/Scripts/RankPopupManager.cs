/*
 * Decides on each call whether to show a store-review prompt. It uses two counters kept in
 * PlayerPrefs: launches since the prompt last appeared, and how many times the prompt has
 * appeared. Start loads both counters. CheckShowingAndShowPopup asks CheckShowingPopup, which
 * updates the saved counters, and shows the alert when the answer is yes. Choosing the accept
 * button marks the current version as reviewed and opens the store link for the current platform
 * and edition.
 */
using UnityEngine;

public class RankPopupManager : MonoBehaviour
{
	#region variable
	[SerializeField] private int numberOfShowingPopup = 0;
	public int maxNumberOfShowingPopup = 5;
	
	[SerializeField] private int executionCount = 0;
	public int intervalOfExecution = 10;
	#endregion
	
	#region link
	public string SK_free;
	public string SK_plus;
	public string KT_free;
	public string KT_plus;
	public string LG_free;
	public string LG_plus;
	public string Playstore;
	#endregion
	
	#region unity
	void Awake(){
		// 강제로 종료된 후 main.scene으로 바로 시작된 경우 ( editor에서 main.scene 디버깅하는 경우 )
		// 로그 기록 막음. 팝업 보여주지 않음.
		if(InterScene.Instance.dontSaveLogForMain == true){
			InterScene.Instance.dontSaveLogForMain = false;
			
			this.enabled = false;
		}
	}
	
	void Start ()
	{
		executionCount = 0;
		if(PlayerPrefs.HasKey("NumberOfExecutionSinceLastAppearance")){
			executionCount = PlayerPrefs.GetInt("NumberOfExecutionSinceLastAppearance");
		}
		
		numberOfShowingPopup = 0;
		if(PlayerPrefs.HasKey("NumberOfShowingPopup")){
			numberOfShowingPopup = PlayerPrefs.GetInt("NumberOfShowingPopup");
		}
	}
	#endregion
	
	#region custom method
	/// <summary>
	/// 팝업을 보여줘야 하는지 확인하고 보여줘야 하는경우 팝업을 보여줌
	/// </summary>
	public void CheckShowingAndShowPopup(){
		if(CheckShowingPopup()==true){
			ShowRankPopup();
		}
	}
	bool CheckShowingPopup(){
		// 사용자명에 default가 박혀 있는 경우 팝업을 띄우지 않음
		if(InterScene.Instance.authManager.MyAvataID==null
			||InterScene.Instance.authManager.MyAvataID=="Default"
			||InterScene.Instance.authManager.MyAvataID==string.Empty
			){
			return false;
		}
		
		// 한번이라도 review를 작성한 사람 다시 팝업 보여주지 않음
		if(PlayerPrefs.HasKey("ReviewedFor_" + InterScene.Instance.settings.VersionName)==true){
			return false;
		}
		
		// 게임을 execution count가 10회 누적된 경우
		if(intervalOfExecution <= this.executionCount){
			
			// execution count 초기화
			PlayerPrefs.SetInt("NumberOfExecutionSinceLastAppearance", this.executionCount = 0);
			
			// 팝업이 5번이하로 나타난 경우
			if(this.numberOfShowingPopup < maxNumberOfShowingPopup){
				
				// 나타난 팝업 숫자 증가
				PlayerPrefs.SetInt("NumberOfShowingPopup", this.numberOfShowingPopup = this.numberOfShowingPopup + 1);
				
				// 팝업이 보여져야 하는 타이밍
				return true;
			}
			
			// 팝업이 5번이상 나타난 경우
			else{
				return false;
			}
		}
		
		// execution count 아직 10번 되지 않아 팝업이 나타나지 않아도 되는 경우
		else{
			// execution count 증가
			PlayerPrefs.SetInt("NumberOfExecutionSinceLastAppearance", executionCount = executionCount + 1);
			return false;
		}
	}
	
	/// <summary>
	/// 평가해주기 팝업을 보여줌
	/// </summary>
	public void ShowRankPopup(){
		// Subscribing right before the alert pairs with the handler removing itself on its first
		// click.
		DOFMessageADManager.alertButtonClickedEvent += OnRankPopupPress;
		DOFMessageAD.showAlert("DOF", 
			InterScene.Instance.LocalizedText.SystemTextWithIndex(18),
			InterScene.Instance.LocalizedText.SystemTextWithIndex(16),
			InterScene.Instance.LocalizedText.SystemTextWithIndex(17)
		);
	}
	
	/// <summary>
	/// 평가해주기 팝업이 클릭된 경우
	/// </summary>
	void OnRankPopupPress(string button){
		DOFMessageADManager.alertButtonClickedEvent -= OnRankPopupPress;
		
		// Buttons are told apart by their localized label, so only the text at index 16, the same
		// text passed to showAlert above, counts as accepting.
		if(button != InterScene.Instance.LocalizedText.SystemTextWithIndex(16)){
			return;
		}
		
		// review 쓴 유저 다시 팝업 띄우지 않음
		PlayerPrefs.SetInt("ReviewedFor_" + InterScene.Instance.settings.VersionName, 1);
	
		// go to url
		switch (InterScene.Instance.settings.Platform){
		case Platform.SK :	
			if(InterScene.Instance.settings.IsPremium){
				Application.OpenURL(SK_plus);	
			}else{
				Application.OpenURL(SK_free);	
			}
			break;
		case Platform.LG :	
			if(InterScene.Instance.settings.IsPremium){
				Application.OpenURL(LG_plus);	
			}else{
				Application.OpenURL(LG_free);	
			}
			break;
		case Platform.KT :	
			if(InterScene.Instance.settings.IsPremium){
				Application.OpenURL(KT_plus);	
			}else{
				Application.OpenURL(KT_free);	
			}
			break;
		case Platform.GP :	
			Application.OpenURL(Playstore);
			break;
		}
	}
	#endregion
}
