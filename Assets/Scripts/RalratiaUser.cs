/*
 * Singleton facade for news banners, a live button, device checks and user ids. On iOS it calls
 * RalratiaBinding; on other platforms it calls RalratiaADBinding. Initiation waits until
 * InterScene's settings report the server to use, then turns push acceptance on once if the
 * settings ask for push. Most public methods call Initiation first, so setup happens as soon as
 * that setting arrives. On non-iOS platforms, banner ids come from androidBanners and are picked
 * by platform and premium flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RalratiaUser : MonoBehaviour 
{
	private bool isInited = false;
	public int appIDiOS;
	public int liveIDiOS;
	public int saleCodeiOS;
	public string hostTest;
	public int portTest;
	public string hostReal;
	public int portReal;

	private static RalratiaUser instance = null;
	public static RalratiaUser Instance 
	{
		get
		{
			if (instance == null) 
			{
				GameObject tempInstance = GameObject.Find("RalratiaUser");	

				if(tempInstance != null)
				{
					var tempScript = tempInstance.GetComponent<RalratiaUser>();
					
					if(tempScript != null)
					{
						instance = tempScript;
					}
					else
					{
						// Only this branch calls Initiation right away. The other branches wait
						// for Start, which also calls Initiation.
						instance = tempInstance.AddComponent<RalratiaUser>();
	                    instance.Initiation();
					}
				}
				else
				{
					instance = new GameObject("RalratiaUser").AddComponent<RalratiaUser>();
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
		StartRalratiaLiveNewsBanner();
	}

    public void Initiation()
    {
        if (isInited)
        {
            return;
        }

        // Returns without setting isInited, so later calls try again until the server setting
        // arrives.
        if (InterScene.Instance.settings.DidReceiveServerToUse == false)
        {
            return;
        }

        isInited = true;

        // This only switches acceptance on; it never turns it off when push is disabled.
        if (InterScene.Instance.settings.IsPush == true && RalratiaADBinding.isUserAcceptC2dm() == false)
        {
            RalratiaADBinding.setUserAcceptC2dm(true);
        }
    }

	void StartRalratiaLiveNewsBanner()
	{
	}

	/// <summary>
	/// On non-iOS platforms, typeNumber 1, 2 or 3 selects banner1, banner2 or banner3, and any
	/// other value shows nothing. On iOS, one banner call is made whatever typeNumber and
	/// hidePrevious are.
	/// </summary>
	public void ShowGVBanner(int typeNumber, bool hidePrevious)
	{
		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{
			RalratiaBinding.showNewsBanner(true);
		}
		else
		{
			if(hidePrevious)
			{
				HideGVBanner();			
			}

			// The first entry whose target matches the current platform and whose isForPremium
			// matches the premium setting is used; later matching entries are ignored.
			var banner = androidBanners.FirstOrDefault(n => n.target == InterScene.Instance.settings.Platform && n.isForPremium == InterScene.Instance.settings.IsPremium);

			if(banner != null)
			{
				switch(typeNumber)
				{
				case 1:
						RalratiaADBinding.showNewsBanner(true, banner.banner1);
						break;
				case 2:
						RalratiaADBinding.showNewsBanner(true, banner.banner2);
						break;
				case 3:
						RalratiaADBinding.showNewsBanner(true, banner.banner3);
						break;
				}
			}
			else
			{
				if(InterScene.Instance.settings.showLog)
				{
				Debug.Log("No banner to show");	
				}
			}
		}
	}

	public void HideGVBanner()
	{
        Initiation();  

		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{
			RalratiaBinding.showNewsBanner(false);
		}
		else
		{
			var banner = androidBanners.FirstOrDefault(n => n.target == InterScene.Instance.settings.Platform && n.isForPremium == InterScene.Instance.settings.IsPremium);
			
			if(banner != null)
			{
				// All three ids are hidden because the caller does not say which banner is
				// showing.
				RalratiaADBinding.showNewsBanner(false, banner.banner1);
				RalratiaADBinding.showNewsBanner(false, banner.banner2);
				RalratiaADBinding.showNewsBanner(false, banner.banner3);
			}
			else
			{
				if(InterScene.Instance.settings.showLog)
				{
				Debug.Log("No banner to hide");
				}
			}			
		}
	}

	public void ShowGVLiveButton()
	{
		if(InterScene.Instance.settings.Platform == Platform.iOS)
		{
		RalratiaBinding.showLive(true);
		}
		else
		{
		RalratiaADBinding.showRalratiaLive(true);
		}		
	}
	
	public void HideGVLiveButton()
	{
        Initiation();

    	if(InterScene.Instance.settings.Platform == Platform.iOS)
		{
		RalratiaBinding.showLive(false);
		}
	    else
		{
		RalratiaADBinding.showRalratiaLive(false);
		}
	}

	/// <summary>
	/// On iOS this returns the plugin's value; on every other platform it returns 0.
	/// </summary>
	public int CheckDevice()
	{
        Initiation();

		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{
			return RalratiaBinding.checkDevice();
		}
		else
		{
			return 0;
		}
	}

	public string GetUserID()
	{
        Initiation();

		if (InterScene.Instance.settings.Platform == Platform.iOS)
		{
			return RalratiaBinding.getDeviceUUID();
		}
		else
		{
			return RalratiaADBinding.getAndroidID();
		}
	}

	/// <summary>
	/// Calls RalratiaADBinding on every platform, iOS included.
	/// </summary>
	public bool IsAndroidPushAvail()
	{
        Initiation();

		return RalratiaADBinding.isUserAcceptC2dm();
	}

	public Vector2 positionForiPhone;
	public Vector2 positionForiPad;

	/// <summary>
	/// Serialized list that ShowGVBanner and HideGVBanner search on non-iOS platforms.
	/// </summary>
	public List<RalratiaNewBannerInfoItem> androidBanners;
}
