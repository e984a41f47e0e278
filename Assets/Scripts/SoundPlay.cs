/*
 * Starts this scene's background track by index on the object named BGMSoundManager, keeping it
 * running if that index is already current. It also stops the result-screen music if that manager
 * exists.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
	public int index;
	
	#region custom method
	public void PlaySoundWithoutConsideringPrevious(){
		// Looks the manager up by name on every call.
		GameObject.Find("BGMSoundManager").GetComponent<SoundManager>().PlaySound(index, AudioPlayMode.StopPrevious);
	}
	
	public void PlaySound(){
		GameObject.Find("BGMSoundManager").GetComponent<SoundManager>().PlaySound(index, AudioPlayMode.DontDoAnythingWhenAlreadySamePlayed);
	}

	public void StopSound(){
		GameObject.Find("BGMSoundManager").GetComponent<SoundManager>().StopSound();
	}
	#endregion
	
	#region unity 
	void Start ()
	{
		PlaySound();
		
		// 결과 씬 넘어가는 경우 결사곡 배경음 캔슬
		if(GameObject.Find("ResultSoundManager") != null){
			GameObject.Find("ResultSoundManager").GetComponent<SoundManager>().StopSound();
		}
	}
	
	void Update ()
	{
	}
	#endregion
}
