/*
 * Singleton wrapper around GameCenterBinding. It authenticates the local player on Start, then
 * reports scores to leaderboadName and opens the all-time leaderboard. Instance finds or creates
 * the component the same way FlurryUser does, and Awake overwrites instance with itself.
 */
using UnityEngine;

public class GamecenterUser : MonoBehaviour 
{
	private bool isInited = false;
	private static GamecenterUser instance = null;
	public static GamecenterUser Instance 
	{
		get
		{
			if (instance == null) 
			{
				GameObject tempInstance = GameObject.Find("GamecenterUser");

				if(tempInstance != null)
				{
					var tempScript = tempInstance.GetComponent<GamecenterUser>();
					
					if(tempScript != null)
					{
						instance = tempScript;
					}
					else
					{
						instance = tempInstance.AddComponent<GamecenterUser>();
					}
				}
				else
				{
					instance = new GameObject("GamecenterUser").AddComponent<GamecenterUser>();
				}
			}

			return instance;
		}
	}	
	
	void Awake()
	{
		instance = this;
	}

	public string leaderboadName;

	// Use this for initialization
	void Start () 
	{
		InitGameCenter();	
	}

	void InitGameCenter()
	{
		if(isInited)
		{
			return;
		}

		// isInited is set only when Game Center is available. This runs only from Start, so if it
		// was unavailable then, UpdateScore and ShowLeaderboard return early from then on.
		if ( GameCenterBinding.isGameCenterAvailable() )
		{
			GameCenterBinding.authenticateLocalPlayer();
			isInited = true;
		}
	}

	public void UpdateScore (int score)
	{
		if(!isInited)
		{
			return;
		}

		GameCenterBinding.reportScore(score, leaderboadName);
	}

	public void ShowLeaderboard()
	{
		if(!isInited)
		{
			return;
		}

		// Hides the RalratiaUser banner and live button before the leaderboard opens.
		RalratiaUser.Instance.HideGVBanner();
		RalratiaUser.Instance.HideGVLiveButton();

		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}

	void ShowAgain(string message)
	{
	}
}
