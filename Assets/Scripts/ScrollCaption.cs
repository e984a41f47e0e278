/*
 * Scrolls queued text lines upward through a fixed ring of caption objects. Update releases at
 * most one queued message every moveUpTime seconds. The message goes into the lowest caption, the
 * top caption jumps below it, and every caption tweens up by one slot. currentIndex marks the top
 * caption and advances with each step, so the ring rotates through captionList.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ScrollCaption : MonoBehaviour
{
	#region variable
	List<Vector3> captionPositionList = new List<Vector3>();
	List<Tweener> animationList = new List<Tweener>();
	
	public List<Transform> captionList;
	
	List<string> messageQueue = new List<string>();
	int messageQueueIndex;
	float messageQueuePassed;
	public float moveUpTime = 1;
	
	Vector3 distanceBetweenPositions;
	
	int currentIndex;
	#endregion
	
	#region unity
	void Start ()
	{
		SetCaptionPosition();
	}
	
	void Update ()
	{
		// The timer resets whether or not a message was waiting, so a newly pushed message can
		// wait up to about moveUpTime before it shows.
		if(messageQueuePassed >= moveUpTime){
			if(messageQueue.Count-1 >= messageQueueIndex){
				SetCaptionContents(messageQueue[messageQueueIndex]);
				++messageQueueIndex;
			}
			messageQueuePassed = 0;
		}else{
			messageQueuePassed += Time.deltaTime;
		}
    }
	#endregion
	
	#region control method
	public void PushCaptionContents(string contents){
		messageQueue.Add(contents);
	}
	
	void SetCaptionContents(string contents){
		lowest().GetComponentInChildren<SysFontText>().Text = contents;
		
		// animation( scroll up )
		MoveUpCaption();
	}
	#endregion
	
	#region caption engine
	void MoveUpCaption(){
		MoveDownTopCaption(upperMost());
		MoveUpExcept(null);
		
		currentIndex = nextIndex(currentIndex);
	}
	
	void MoveUpExcept(Transform toExcept){
		// Finishing the earlier tweens first puts each caption on its exact slot, so the next
		// offset is added to settled positions.
		foreach(Tweener t in animationList){
			t.Complete();
		}
		foreach(Transform t in captionList){
			if(t.Equals(toExcept)){
				continue;
			}
			
			animationList.Add(
				HOTween.To(t, moveUpTime, new TweenParms()
					.Prop("localPosition", t.transform.localPosition + distanceBetweenPositions)
					.Ease(EaseType.Linear))
			);
		}
	}
	
	void MoveDownTopCaption(Transform top){
		top.transform.localPosition = lowest().localPosition - distanceBetweenPositions;
	}
	
	void SetCaptionPosition(){
		foreach(Transform t in captionList){
			captionPositionList.Add(t.transform.localPosition);
		}
		// This needs at least two captions, with the first one slot above the second, and assumes
		// the same spacing between all of them.
		distanceBetweenPositions = captionPositionList[0] - captionPositionList[1];
	}
	#endregion
	
	#region index calculation
	int nextIndex(int inputIndex){
		if(inputIndex < captionList.Count-1){
			return inputIndex + 1;
		}
		return 0;
	}
	int previousIndex(int inputIndex){
		if(inputIndex > 0){
			return inputIndex - 1;
		}
		// Wraps around: with three captions, previousIndex(0) is 2, so lowest is the caption just
		// before the top one in the ring.
		return captionList.Count-1;
	}
	
	Transform upperMost(){
		return captionList[currentIndex];
    }
	
	Transform secondLowest(){
		return captionList[previousIndex(previousIndex(currentIndex))];
    }
	
	Transform lowest(){
		return captionList[previousIndex(currentIndex)];
    }
	#endregion
}
