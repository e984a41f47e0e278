/*
 * Test component that scans the subfolders of myPath and takes each folder name up to its first
 * underscore as a monster name. For each name it loads that monster's animation from Resources,
 * splits it into idle, attack and hit clips, and queues them to play. A coroutine spaces the
 * monsters four seconds apart. An exception for one monster is logged and the loop moves on to the
 * next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EasyMotion2D;

public class TestMonsterAnimationValidation : MonoBehaviour {

	public List<string> animationList;
	public SpriteAnimation spriteAnimation;
	public EasyMotion2D.SpriteRenderer spriteRenderer;

	public string myPath;

	private string idleClipName;
	private string attackClipName;
	private string hitClipName;


	void Start () {
		Debug.Log("animationList");
		StartCoroutine(ValidateAnimations());
	}

	IEnumerator ValidateAnimations()
	{
		Debug.Log("animationList");	

		var directoryList = Directory.GetDirectories(myPath);
		foreach(var f in directoryList)
		{
			// Splitting on '/' keeps only the last path segment; for example, "A/B/Foo_Bar" gives
			// "Foo".
			var tmp = f.Split('/');

			// Names are appended to animationList, so any entries already set on the component are
			// tested as well.
			animationList.Add(tmp[tmp.Length-1].Split('_')[0]);
		}

		Debug.Log(animationList.Count);

		foreach(var tmp in animationList)
		{
			try
			{
				// Both are cleared first so clips from the previous monster are gone before the
				// next one loads.
				spriteAnimation.Clear();
				spriteRenderer.Clear();
				Debug.Log("Monster with name: " + tmp);
				LoadMonsterAnimation(tmp);
				PlayMonsterAnimation();
			}
			catch(System.Exception e)
			{
				Debug.Log("Failed to pass test with exception: " + e);
			}

			// The wait is outside the try block because C# does not allow yield return inside a
			// try that has a catch clause.
			yield return new WaitForSeconds(4.0f);
		}
	}


	/// <summary>
	/// Loads the monster animation from resource.
	/// </summary>
	private void LoadMonsterAnimation(string clipName)
	{
		// Expects the asset at <name>_Resources/<name>_Animation inside Resources. If it is
		// missing or of another type, the as-cast gives null, and any exception that follows is
		// logged by the caller's catch.
		var monsterClip = Resources.Load(clipName + "_Resources/" + clipName + "_Animation") as SpriteAnimationClip;

		idleClipName = "idleClip";
		spriteAnimation.AddClip(monsterClip, idleClipName, 0 ,19);
		spriteAnimation[idleClipName].wrapMode = WrapMode.Loop;
		
		attackClipName = "attackClip";
		spriteAnimation.AddClip(monsterClip, attackClipName, 20, 59);
		spriteAnimation[attackClipName].wrapMode = WrapMode.Loop;
		
		hitClipName = "hitClip";
		spriteAnimation.AddClip(monsterClip, hitClipName, 60, 79);
		spriteAnimation[hitClipName].wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// Plays the idle clip, then queues the attack and hit clips.
	/// </summary>
	private void PlayMonsterAnimation()
	{
		spriteAnimation[idleClipName].wrapMode = WrapMode.Loop;
		// PlayNow with StopAll starts idle immediately. CompleteOthers queues attack and then hit,
		// each to start after the clips ahead of it finish.
		spriteAnimation.PlayQueued(idleClipName, QueueMode.PlayNow, PlayMode.StopAll);
		
		spriteAnimation[attackClipName].wrapMode = WrapMode.Loop;
		spriteAnimation.PlayQueued(attackClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
		
		spriteAnimation[hitClipName].wrapMode = WrapMode.Loop;
		spriteAnimation.PlayQueued(hitClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
	}
}
