/*
 * Test component that splits one EasyMotion2D clip into idle, attack and hit clips by index range
 * and loads two sounds by name. After a delay it plays either the attack or the hit clip with its
 * sound, depending on mode. The animation and the sound run in two coroutines started together,
 * each waiting totalDelay plus its own delay. For example, totalDelay 1, animationDelay 0.5 and
 * soundDelay 0.2 start the clip at 1.5 s and the sound at 1.2 s.
 */
using UnityEngine;
using System.Collections;
using EasyMotion2D;

/// <summary>
/// TestMonsterAnimationAndPlaySound.
/// </summary>
public class TestMonsterAnimationAndPlaySound : MonoBehaviour {

	public EasyMotion2D.SpriteRenderer spriteMonsterRenderer;
	public SpriteAnimation monsterAnimation;

	private string idleClipName;
	private string attackClipName;
	private string hitClipName;

	private AudioClip attackingSound;
	public string attackingSoundName;
	private AudioClip hitSound;
	public string hitSoundName;

	public int mode; // 0 for attack, 1 for hit
	public float animationDelay;
	public float soundDelay;
	public float totalDelay;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {

		var monsterClip = monsterAnimation.clip;

		idleClipName = "idleClip";
		// Ranges 0–19, 20–59 and 60–79 of the source clip become the three named clips, and all
		// three loop.
		monsterAnimation.AddClip(monsterClip, idleClipName, 0 ,19);
		monsterAnimation[idleClipName].wrapMode = WrapMode.Loop;

		attackClipName = "attackClip";
		monsterAnimation.AddClip(monsterClip, attackClipName, 20, 59);
		monsterAnimation[attackClipName].wrapMode = WrapMode.Loop;
		
		hitClipName = "hitClip";
		monsterAnimation.AddClip(monsterClip, hitClipName, 60, 79);
		monsterAnimation[hitClipName].wrapMode = WrapMode.Loop;


		// Both sounds are loaded from BundleLoader's "Sounds" group by the names set on the
		// component, in Start, before either coroutine begins.
		attackingSound = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", attackingSoundName);
		hitSound = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", hitSoundName);

		StartCoroutine(Play(animationDelay));
		StartCoroutine(PlaySound(soundDelay));
	}

	/// <summary>
	/// Play the specified delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	IEnumerator Play(float delay)
	{
		// The two waits add up; totalDelay is shared by both coroutines.
		yield return new WaitForSeconds(totalDelay);
		yield return new WaitForSeconds(delay);
		if(mode == 0)
		{
			monsterAnimation.Play(attackClipName);
		}
		else
		{
			monsterAnimation.Play(hitClipName);
		}
	}

	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name="delay">Delay.</param>
	IEnumerator PlaySound(float delay)
	{
		yield return new WaitForSeconds(totalDelay);
		yield return new WaitForSeconds(delay);

		// Needs an AudioSource on this GameObject. Any mode other than 0 plays the hit sound, and
		// the clip choice follows the same rule.
		AudioSource audio = GetComponent<AudioSource>();
		if(mode == 0)
		{
			audio.clip = attackingSound; 
			audio.Play();
		}
		else
		{
			audio.clip = hitSound; 
			audio.Play();
		}
	
	}
}
