/*
 * Shows three logos in turn at startup and then loads NoticeScene. Start picks the iPad or the
 * iPhone logo set from the screen's height-to-width ratio. The coroutine then plays the intro
 * audio and shows logo 1 for 3.1 s, logo 2 for 1 s and logo 3 for 1 s.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {

	//장면1 로고들 
	Transform logo1;
	Transform logo2;
	Transform logo3;

	//iPad 
	public Transform logo1iPad;
	public Transform logo2iPad;
	public Transform logo3iPad;
		
	//iPhone
	public Transform logo1iPhone;
	public Transform logo2iPhone;
	public Transform logo3iPhone;

	public AudioSource introAudio;

	// Use this for initialization

	void Awake()
	{
		
	}

	void Start () {
	
		// Only a ratio of exactly 3:4, such as 1024 wide by 768 high, selects the iPad set; any
		// other ratio uses the iPhone set.
		if((float)Screen.height/(float)Screen.width == (float)3/(float)4)
			Select(true);
		else
			Select(false);



		StartCoroutine(ShowLogoCoroutine());
	}

	//iPad 기준으로... 일단
	void Select(bool iPad)
	{
		if(iPad)
		{
			logo1 = logo1iPad;
			logo2 = logo2iPad;
			logo3 = logo3iPad;
		}
		else
		{
			logo1 = logo1iPhone;
			logo2 = logo2iPhone;
			logo3 = logo3iPhone;
		}
	}


	IEnumerator ShowLogoCoroutine()
	{
		introAudio.Play();
		logo1.gameObject.active = true;
		yield return new WaitForSeconds(3.1f);

		logo1.gameObject.active = false;
		logo2.gameObject.active = true;
		yield return new WaitForSeconds(1.0f);

		logo2.gameObject.active = false;
		logo3.gameObject.active = true;

		yield return new WaitForSeconds(1.0f);

		
		logo3.gameObject.active = true;

				
		Application.LoadLevel("NoticeScene");

	}


}
