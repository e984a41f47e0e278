/*
 * Base controller for a dialogue scene. Start caches the localized text list, subscribes to the
 * web view close event, and hands control to the virtual Initiation. After that, the Next and Exit
 * buttons drive the virtual ProcessNext and ProcessExit. Subclasses share the isAvail flag to lock
 * input while a scene change or avatar view is pending. The waitForAvatarFinished flag tells the
 * close handler whether to resume.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueSceneManager : MonoBehaviour {
	public ResizingImageLoader imageLoader;
	public List<Transform> buttons;
	
	[SerializeField]
	protected SysFontText caption;
	[SerializeField]
	protected SysFontText leftTitle;
	[SerializeField]
	protected SysFontText title;
	[SerializeField]
	private List<GameObject> tipObjects;
	private NotificationDataCacheList textCacheList;
	
	protected bool waitForAvatarFinished;
	protected bool isAvail = true;
	
	private void Start(){
		textCacheList = InterScene.Instance.LocalizedText;
		// The handler is removed in OnDestroy so the static event cannot call into a destroyed
		// manager.
		WebviewManager.CloseWebViewEvent += OnFinishedWebViewShowingForAvatar;
		
		Initiation();
	}
	
	protected virtual void OnDestroy(){
		WebviewManager.CloseWebViewEvent -= OnFinishedWebViewShowingForAvatar;
	}
	
	public void OnExitButton(){
		if(WebResourceManager.Instance.IsDownloading) return;
		if(!isAvail) return;

		ProcessExit();
		
		// Exit locks further button input for this scene.
		isAvail = false;
	}
	
	protected void OnNextButton(){
		if(WebResourceManager.Instance.IsDownloading) return;
		if(!isAvail) return;
		
		ProcessNext();
	}
	
	private void OnFinishedWebViewShowingForAvatar(bool didFail){
		// Close events that arrive when no avatar view was requested are ignored.
		if(!waitForAvatarFinished) return;
		waitForAvatarFinished = false;
		
		isAvail = true;
		
		// On success the script advances as if Next were pressed; on failure it steps back two
		// entries.
		if(!didFail) OnNextButton();
		else InterScene.Instance.questProgress.GoBackwardData(2);
	}
	
	public virtual void Initiation(){
		
	}
	
	public virtual void ProcessNext(){
		
	}
	
	public virtual void ProcessExit(){
		
	}
	
	protected void ShowImageAndText(string itemPath){
		imageLoader.LoadImage(InterScene.Instance.questProgress.ContentsForNow());
		imageLoader.renderer.enabled = true;
		
		// For example, "Info_3" gives options ["Info","3"] and reads entry 2, because the number
		// is 1-based. Any prefix other than Info is read as a tip.
		string[] options = itemPath.Split(new char[] {'_'}, System.StringSplitOptions.RemoveEmptyEntries);
		if(options[0] == "Info"){
			string textPiece = textCacheList.QuestInfoDataWithIndex(int.Parse(options[1])-1);
			// Text is split on "@\n" into a heading (element 0) and a body (element 1).
			string[] content = textPiece.Split(new string[] {"@\n"}, System.StringSplitOptions.RemoveEmptyEntries);
			
			caption.Text = content[1];
			leftTitle.Text = content[0];
			title.Text = string.Empty;
			
			foreach(GameObject obj in tipObjects) obj.renderer.enabled = false;
		}
		else{
			string tipPiece = textCacheList.QuestTipDataWithIndex(int.Parse(options[1])-1);
			string[] content = tipPiece.Split(new string[] {"@\n"}, System.StringSplitOptions.RemoveEmptyEntries);
			
			caption.Text = content[1];
			leftTitle.Text = string.Empty;
			title.Text = content[0];
			
			foreach(GameObject obj in tipObjects) obj.renderer.enabled = true;
		}
	}
}
