/*
 * Shows matchmaking progress as a caption and a gauge. Init appends five localized phase texts and
 * two error texts once. It is called from Start and from ShowPhase and ShowError, so early calls
 * still work. Each new phase sets the caption and tweens GaugeValue, whose setter pushes every
 * value to the sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class LoadingGauge : MonoBehaviour
{
	bool isInited = false;
	
	public GaugeSprite gaugeSprite;
	public SysFontText captionToShow;
	float currentGaugeValue;
	[SerializeField]
	List<string> phaseList;
	[SerializeField]
	List<string> errorList;
			
	int currentlyShowingErrorIndex = -1;
	int currentlyShowingPhaseIndex = -1;
	
	public float GaugeValue
	{
		get
		{
			return currentGaugeValue;
		}
		
		set
		{
			currentGaugeValue = value;
			gaugeSprite.SetValue(currentGaugeValue);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	void Init()
	{
		if (isInited)
		{
			return;
		}
		
		isInited = true;
		
		phaseList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(0));
		phaseList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(1));
		phaseList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(2));
		phaseList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(3));
		phaseList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(4));
		
		errorList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(5));
		errorList.Add(InterScene.Instance.LocalizedText.MatchmakingDataWithIndex(6));

		
		gaugeSprite.SetValue(0);
	}
	
	public void ShowEndPhase(bool isImmediatley)
	{
		ShowPhase(phaseList.Count - 1, 0, isImmediatley);
	}
	
	public void ShowStartPhase(bool isImmediately)
	{
		ShowPhase(0, 0, isImmediately);
	}
	
	public void ShowPhase(int phase, int level, bool isImmediately)
	{
		Init();
		// Repeating the phase already shown is ignored; ShowError resets that index so the same
		// phase can show again after an error.
		if (0 <= phase && phase < phaseList.Count && currentlyShowingPhaseIndex != phase)
		{
			ShowText(phaseList[phase], level);
			currentlyShowingPhaseIndex = phase;
			currentlyShowingErrorIndex = -1;
			
			// Stops any running gauge tween on this object before the new one starts.
			HOTween.Kill(this);
			
			if (isImmediately)
			{
				// The target is the fraction of phases reached: with five phases, phase 2 gives
				// 3/5 = 0.6.
				GaugeValue = (float)(phase + 1) / (float)phaseList.Count;
			}
			
			HOTween.To(this, 2.0f, new TweenParms().Prop("GaugeValue", (float)(phase + 1) / (float)phaseList.Count));
		}
	}
		
	public void ShowError(int error)
	{
		Init();
		if (0 <= error && error < errorList.Count && currentlyShowingErrorIndex != error)
		{
			ShowText(errorList[error], 0);
			currentlyShowingPhaseIndex = -1;
			currentlyShowingErrorIndex = error;
		}
	}
	
	void ShowText(string textToShow, int level)
	{
		// level fills {0} in the localized text.
		captionToShow.Text = string.Format (textToShow, level);
	}
}
