/*
 * Holds app ids and keys for three ad SDKs, with one set for iOS and one for Android, behind a
 * singleton that is found or created lazily. On Start, Initiation runs TapjoyInit, SponsorPayInit
 * and ChartBoostInit in that order, and only once. On iOS, ChartBoostInit passes the iOS id and
 * signature to ChartBoostBinding.init.
 */
using UnityEngine;

public class TapjoyUser : MonoBehaviour 
{
	private bool isInited = false;

	public string appIDiOSTapjoy;
	public string secretKeyiOSTapjoy;

	public string appIDiOSSponsorPay;

	public string appIDiOSChartBoost;
	public string signitureiOSChartBoost;

	public string appIDAndroidTapjoy;
	public string secretKeyAndroidTapjoy;

	public string appIDAndroidSponsorPay;

	public string appIDAndroidChartBoost;
	public string signitureAndroidChartBoost;

	private static TapjoyUser instance = null;
	public static TapjoyUser Instance 
	{
		get
		{
			if (instance == null) 
			{
				GameObject tempInstance = GameObject.Find("TapjoyUser");

				if(tempInstance != null)
				{
					var tempScript = tempInstance.GetComponent<TapjoyUser>();
					
					if(tempScript != null)
					{
						instance = tempScript;
					}
					else
					{
						instance = tempInstance.AddComponent<TapjoyUser>();
					}
				}
				else
				{
					instance = new GameObject("TapjoyUser").AddComponent<TapjoyUser>();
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
	/// isInited is set before the init calls, so if one of them throws, no second attempt is made.
	/// </summary>
	void Initiation()
	{
		if(isInited)
		{
			return;
		}

		isInited = true;

		TapjoyInit();
		SponsorPayInit();
		ChartBoostInit();
	}

	void TapjoyInit()
	{
		// Each init method checks the platform through InterScene, so InterScene's settings must
		// be available by Start.
		if(InterScene.Instance.settings.Platform == Platform.iOS)
		{
			return;
		}
		else
		{
		}
	}

	void SponsorPayInit()
	{
		if(InterScene.Instance.settings.Platform == Platform.iOS)
		{
		}
		else
		{			
		}
	}


	void ChartBoostInit()
	{
		if(InterScene.Instance.settings.Platform == Platform.iOS)
		{
			ChartBoostBinding.init(appIDiOSChartBoost, signitureiOSChartBoost);
		}
		else
		{
		}
	}	
}
