/*
 * Steps through a serialized list of dialogue entries, each a type code and content separated by
 * '@'. currentProgress is -1 before the first entry. PopStringData advances it up to the last
 * index, and ActionForNow and ContentsForNow read the entry at that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueProgress : MonoBehaviour
{
	[SerializeField]
	List<string> contentsToLoadList;
	public int currentProgress = -1;

	public int CurrentProgress
	{
		get
		{
			return currentProgress;
		}
		
		set
		{
			currentProgress = value;
		}
	}

	public void GoBackwardData(int amount)
	{
		// Allows going back as far as -1, for example from 2 with amount 3; a larger step is
		// ignored.
		if (currentProgress >= amount - 1)
		{
			currentProgress -= amount;
		}
	}

	public bool IsCompleted()
	{
		Debug.Log(currentProgress + "," + contentsToLoadList.Count);
		if (currentProgress == contentsToLoadList.Count - 1)
		{
			return true;
		}
		
		return false;
	}

	public void UnPopStringData()
	{
		if (currentProgress > 0)
		{
			currentProgress--;
		}		
	}

	public void PopStringData()
	{
		if (currentProgress < contentsToLoadList.Count - 1)
		{
			currentProgress++;
		}
	}
	
	public DialogueActionType ActionForNow()
	{
		if (contentsToLoadList.Count == 0)
		{
			return DialogueActionType.DoNothing;
		}
		
		// Needs currentProgress to be 0 or more, so PopStringData must run first after a reset.
		string[] content = contentsToLoadList[currentProgress].Split(new char[] {'@'}, System.StringSplitOptions.RemoveEmptyEntries);
		switch (content[0])
		{
		case "I":
			return DialogueActionType.ShowImage;
		
		case "T":
			return DialogueActionType.ShowText;
		
		case "D":
			return DialogueActionType.ToSingleplayDuel;
		case "M":
			return DialogueActionType.ToMain;
		case "C":
			return DialogueActionType.CheckWin;
		case "C2":
			return DialogueActionType.checkNotDisconnected;		
		case "S":
			return DialogueActionType.PlaySound;
		case "A":
			return DialogueActionType.Avatar;
		case "A2":
			return DialogueActionType.CheckAvatar;
		}
		
		return DialogueActionType.DoNothing;
	}
	
	public string ContentsForNow()
	{
		string[] tmp = contentsToLoadList[currentProgress].Split(new char[] {'@'}, System.StringSplitOptions.RemoveEmptyEntries);
		// The content is the last token, so an entry with no '@', such as "M", returns its own
		// code.
		return tmp[tmp.Length - 1];
	}
	
	public void ResetProgress()
	{
		currentProgress = -1;
	}
	
	public void SaveProgress()
	{		
	}
	
	public void LoadProgress()
	{		
		currentProgress = -1;
	}

	void Awake()
	{
		LoadProgress();
	}
}
