/*
 * Wraps FlurryBinding analytics calls behind a singleton that is found or created lazily. The
 * session starts once, on the first Start or first Log call, and only on iOS; on other platforms
 * every log call does nothing. Log chooses between starting an event, with or without parameters,
 * and ending a timed one. LogOnlyOnce, LogWithRepeatNumber and ShouldCheckTodaysLog keep flags,
 * counters and a day number in PlayerPrefs under keys that start with "Log_".
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryUser : MonoBehaviour 
{
	private bool isInited = false;

	public string iOSID;

	private static FlurryUser instance = null;
	/// <summary>
	/// Looks for a GameObject named "FlurryUser" and reuses its component or adds one; a new object
	/// is created only when none exists. Awake also assigns instance, so a copy placed in the scene
	/// replaces it when that copy wakes.
	/// </summary>
	public static FlurryUser Instance 
	{
		get
		{
			if (instance == null) 
			{
				GameObject tempInstance = GameObject.Find("FlurryUser");

				if(tempInstance != null)
				{
					var tempScript = tempInstance.GetComponent<FlurryUser>();

					if(tempScript != null)
					{
						instance = tempScript;
					}
					else
					{
						instance = tempInstance.AddComponent<FlurryUser>();
					}
				}
				else
				{
					instance = new GameObject("FlurryUser").AddComponent<FlurryUser>();
				}
			}

			return instance;
		}
	}	

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		Initiation();
	}

	/// <summary>
	/// The isInited guard lets Start and every Log call invoke this without starting a second
	/// session.
	/// </summary>
	void Initiation ()
	{
		if(isInited)
		{
			return;
		}

		isInited = true;

		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{
			FlurryBinding.setSessionReportsOnCloseEnabled(true);
			FlurryBinding.setSessionReportsOnPauseEnabled(true);
			FlurryBinding.startSession(iOSID);
		}
		else
		{
			
		}
	}

	public void Log(bool isStart, string eventName, bool timed)
	{
		Log (isStart, eventName, null, timed);
	}

	/// <summary>
	/// When isStart is false, this ends a timed event and passes the dictionary as its final
	/// parameters if one is given; the timed flag is not used in that branch.
	/// </summary>
	public void Log (bool isStart, string eventName, Dictionary<string, string> dictionary, bool timed = false)
	{
		Initiation ();

		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{		
			if(isStart)
			{
				if(dictionary == null)
				{
					FlurryBinding.logEvent (eventName, timed);			
				}
				else
				{
					FlurryBinding.logEventWithParameters(eventName, dictionary, timed);
				}
			}
			else
			{
				if(dictionary == null)
				{
					FlurryBinding.endTimedEvent (eventName);			
				}
				else
				{
					FlurryBinding.endTimedEvent (eventName, dictionary);
				}
			}

		}
		else
		{
		}
	}

	public void StartingLog (int userLevel, string deck, int totalCards, int platinumNumber, bool everRunePurchased, string language)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string> ();
		dictionary.Add("Level", userLevel.ToString());
		dictionary.Add("Avatar", deck);
		dictionary.Add("Card Number", totalCards.ToString());
		dictionary.Add("Platinum Number", platinumNumber.ToString());
		dictionary.Add("Rune Purchased", everRunePurchased.ToString());
		dictionary.Add("Language", language);

		Log (true, "0_Start", dictionary, false);
	}

	/// <summary>
	/// The flag is saved before logging, so the event goes out at most once for as long as the
	/// PlayerPrefs key exists, even on platforms where Log sends nothing.
	/// </summary>
	public void LogOnlyOnce(bool isStart, string eventName, Dictionary<string, string> dictionary, bool timed)
	{
		if(!PlayerPrefs.HasKey("Log_" + eventName))
		{
			PlayerPrefs.SetInt("Log_" + eventName, 1);
			Log (isStart, eventName, dictionary, timed);			
		}
	}

	/// <summary>
	/// Counts calls in PlayerPrefs and sends the new count as the "Repeat" parameter; the third
	/// call for an event sends "3". LogOnlyOnce uses the same key format, so using both for one
	/// event name makes them share the stored value.
	/// </summary>
	public void LogWithRepeatNumber(bool isStart, string eventName, bool timed)
	{
		if(!PlayerPrefs.HasKey("Log_" + eventName))
		{
			PlayerPrefs.SetInt("Log_" + eventName, 0);			
		}

		int numberOfEvents = PlayerPrefs.GetInt("Log_" + eventName);
		numberOfEvents++;

		PlayerPrefs.SetInt("Log_" + eventName, numberOfEvents);
		Dictionary<string, string> dictionary = new Dictionary<string, string> ();
		dictionary.Add("Repeat", numberOfEvents.ToString());

		Log (isStart, eventName, dictionary, timed);
	}

	private string todaysKey = "previousDayPlayed";

	public bool ShouldCheckTodaysLog()
	{
		// Subtracts eight hours from UTC before taking DayOfYear, so the day changes at 08:00 UTC.
		var date = System.DateTime.UtcNow;
		date = date.AddHours(-8);
		var currentDay = date.DayOfYear;

		// Only DayOfYear is stored, so the check compares day numbers, not full dates. The first
		// call on a new shifted day returns true, and later calls that day return false.
		if(PlayerPrefs.HasKey( "Log_0_Start" + todaysKey) && PlayerPrefs.GetInt("Log_0_Start" + todaysKey) == currentDay)
		{
			PlayerPrefs.SetInt("Log_0_Start" + todaysKey, currentDay);
			return false;
		}
		else
		{
			Debug.Log("New Day");
			PlayerPrefs.SetInt("Log_0_Start" + todaysKey, currentDay);

			return true;
		}
	}
}
