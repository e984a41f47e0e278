/*
 * Plays clips from audioList on this object's AudioSource. isForBGM makes it act as either the
 * background music player or an effect player, and it does nothing when the matching option is off
 * in settings. Clips are picked by name or index, and the play mode decides whether a request
 * restarts, is ignored, or plays independently.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	#region variable
	public List<AudioClip> audioList;
	/// <summary>
	/// Index of the last clip started through the stop-previous paths; -1 before any.
	/// </summary>
	int currentIndex = -1;
	
	// 목적으로 되는 사운드 종류에 따라
	// audioSource의 사운드 재생
	// 여부가 달라질 수 있음
	public bool isForBGM;
	#endregion
	
	#region unity
	void Start ()
	{
	}
	#endregion
	
	#region custom method
	public void PlaySound(string key){
		PlaySound(key, AudioPlayMode.StopPrevious);
	}
	public void PlaySound(string key, AudioPlayMode audioPlayMode){
		// Takes the first clip whose name matches exactly.
		int index = audioList.FindIndex(n => n.name == key);
		
		if(index == -1){
			Debug.Log("There's no sound resource with the name");
		}else{
			PlaySound(index, audioPlayMode);
		}
	}
	
	public void PlaySound(int audioIndex, AudioPlayMode audioPlayMode){
		// bgm 조건
		if(isForBGM==true && InterScene.Instance.settings.IsBGM==false){
			return;
		}
		// 효과음 조건
		if(isForBGM==false && InterScene.Instance.settings.IsEffect==false){
			return;
		}
		
		// 플레이 모드가
		// 이전 플레이 중이면 플레이하지 않음
		if(audioPlayMode == AudioPlayMode.DontDoAnythingWhenAlreadySamePlayed){
			PlaySoundDontDoAnythingWhenAlreadySamePlayed(audioIndex);
		}
		// 재생중인 사운드는 정지하고 플레이
		else if(audioPlayMode == AudioPlayMode.StopPrevious){
			PlaySoundStopPrevious(audioIndex);
		}
		// 재생중인 사운드는 정지하고 재생
		else if(audioPlayMode == AudioPlayMode.StopPreviousAndStartAgain){
			PlaySoundStopPreviousAndStartAgain(audioIndex);
		}
		// 큐 재생은 아무것도 하지 않음
		else if(audioPlayMode == AudioPlayMode.PlayQueued){
		}
		// 항상 플레이함
		else if(audioPlayMode == AudioPlayMode.AlwaysPlay){
			// Plays on a temporary source at the world origin, so it can overlap the current clip,
			// and it leaves currentIndex unchanged.
			AudioSource.PlayClipAtPoint(audioList[audioIndex], new Vector3(0, 0, 0));
		}
	}
	
	void PlaySoundStopPrevious(int audioIndex){
		currentIndex = audioIndex;
		// Assigning the clip and calling Play starts from the beginning, replacing whatever this
		// source was playing.
		audio.clip = audioList[audioIndex];
		audio.Play();
	}
	
	void PlaySoundDontDoAnythingWhenAlreadySamePlayed(int audioIndex){
		// 이전에 같은 사운드가 플레이 되고 있는 경우
		// 더 이상 플레이 하지 않음
		if(currentIndex == audioIndex && audio.isPlaying){
			return;
		}
		
		PlaySoundStopPrevious(audioIndex);
	}
	
	/// <summary>
	/// 재생중인 사운드는 정지하고 재생
	/// </summary>
	void PlaySoundStopPreviousAndStartAgain(int audioIndex){
		PlaySoundStopPrevious(audioIndex);
		
		// 사운드를 처음부터 다시 재생
		audio.time = 0;
	}
	
	public void StopSound(){
		audio.Stop();
	}
	#endregion
}
