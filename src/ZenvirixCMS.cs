/*
 * Bridges the game to the Android activity: outgoing methods call Java methods by name for
 * banners, interstitials, video rewards, server values and named events, and private handlers take
 * string replies back. Each outgoing call fetches the current Unity activity and passes any
 * arguments as strings, catching any failure, which most of them just log. Handlers split
 * '#'-separated messages and set static flags such as CMSinitialized, bannerReady and
 * startInterstitialReady, or drive MainMenuManager popups and unlocks. One object is kept across
 * scenes and found lazily through Instance.
 */
using UnityEngine;

public class ZenvirixCMS : MonoBehaviour 
{
	//	Mapiranje promenljivih iz CMS-a
	public static int addFruitInterstitial = 2;
	/// <summary>
	/// Static and not readonly, so any code can change these IDs at runtime.
	/// </summary>
	public static int shakeInterstitial = 3;
	public static int backgroundChangeInterstitial = 4;
	/// <summary>
	/// Const because VideoRewardStatus uses it as a switch case label, which C# allows only for
	/// constants; it matches the second '#' part of a reward message.
	/// </summary>
	public const string videoReward = "5";
	public static int exitInterstitial = 6;
	
	/// <summary>
	/// Stays -1 until SetStartInterstitialAvailability receives a positive number.
	/// </summary>
	public static int START_INTERSTITIAL_ID = -1;
	
	/// <summary>
	/// Set as text by the two ByButton setters and read by GetValueFromServerByButton; both start
	/// null.
	/// </summary>
	private string optionID,fieldID;
	
	//	CMS Initialized Flag
	public static bool CMSinitialized;
	
	//	Singleton Instance
	private static ZenvirixCMS instance;
	
	//	Banner status
	public static bool bannerReady, bannerVisible;
	public string bannerHeight;

	/// <summary>
	/// Set by FakeLoadingStatus; nothing here resets it to false.
	/// </summary>
	public bool fakeLoadingReady;
	public static GameObject itemForUnlocking;
	/// <summary>
	/// True only after SetStartInterstitialAvailability got a positive ID; a later non-positive
	/// message clears it but leaves START_INTERSTITIAL_ID unchanged.
	/// </summary>
	public static bool startInterstitialReady;
	public string videoRewardedMessage;
	public static ZenvirixCMS Instance
	{
		get
		{
			// Awake never assigns instance, so the first read searches loaded objects with
			// FindObjectOfType and caches the hit; with no such object it returns null and
			// searches again next time.
			if(instance == null)
			{
				//	Find if there is any object instance of this script
				instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
			}
			
			return instance;
		}
	}
	
	//	Use this for initialization
	void Awake () 
	{
		// Renaming the GameObject to the class name gives it a fixed name whatever it was called
		// in the scene, and DontDestroyOnLoad keeps it and its fields across scene changes.
		bannerHeight = "0";

		// Name GameObject equil to Class name
		name = GetType().Name;
		
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
	}

	/// <summary>
	/// Joins the values with '#', so ("level", "score", "10") becomes "level#score#10", and sends
	/// it to the activity method of the same name; any failure is dropped without a log.
	/// </summary>
	public void FlurryEvent(string eventName, string key, string parameter)
	{
		try	// if Android, run this
		{
			// Each Android call in this class has this shape: read the static currentActivity of
			// the UnityPlayer class and call the named Java method with string arguments; the
			// using blocks dispose both Java references even if the call throws, and where the
			// bridge is unavailable the exception reaches the catch.
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("FlurryEvent", eventName + "#" + key + "#" + parameter);
				}
			}	
		}	
		catch {}
	}
	
	#region Receiver Messages
	
	//	Receive notification that CMS is successfully initilized
	private void OnCMSReady (string msg) 
	{
		// Only the exact strings "true" and "false" change CMSinitialized; other text just logs
		// and leaves the flag as it was.
		switch(msg)
		{
			//	CMS is initialized
			case "true":
				Debug.Log("CMS je inicijalizovan :)");
				CMSinitialized = true;
				break;
			
			//	CMS isn't initialized
			case "false":
				Debug.Log("Doslo je do greske, CMS jos uvek nije inicijalizovan!");
				CMSinitialized = false;
				break;
				
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");
				break;
		}
	}
	
	//	When server return just text
	private void ShowMessage (string msg) 
	{
		Debug.Log("showMessage " + msg);
	}
	
	//	When server return value
	private void ReturnedValueFromServer (string msg) 
	{
		// Procitaj i podeli poruku od servera
		string[] results = msg.Split('#');
		
		// The message must have at least three '#' parts, value, option ID, field ID, or indexing
		// throws IndexOutOfRangeException. For "abc#10#83" the value abc is logged; other IDs log
		// an error, and the value is never stored.
		string WhatToShow = results[0];
		string option_ID = results[1];
		string field_ID = results[2];
		
		switch (option_ID)
		{
			case "10":
				switch(field_ID)
				{
					case "83":
						Debug.Log("Procitana vrednost sa servera je: " + WhatToShow + " , za optionID: " + option_ID + " , za fieldID: " + field_ID);
						break;
					default:
						Debug.Log("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
						break;
				}
				break;

			default:
				Debug.Log("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
				break;
		}
	}
	
	/// <summary>
	/// "Ready" and "NotReady" set bannerReady; any other message logs and leaves it unchanged.
	/// </summary>
	private void BannerStatus (string message)
	{
		switch (message) {
			
			case "Ready":
				Debug.Log("BANNER READY");
				bannerReady = true;
				break;
				
			case "NotReady":
				Debug.Log("BANNER UNAVAILABLE");
				bannerReady = false;
				break;
				
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
				break;
		}
	}

	/// <summary>
	/// Expects "status#id": "Ready#5" opens the reward popup, "NotReady#5" the not-available popup,
	/// "Started" and "Ended" only log, and an ID other than "5" only logs. Without a '#', reading
	/// results[1] throws.
	/// </summary>
	public void VideoRewardStatus(string fullMessage)
	{
		// Procitaj i podeli poruku od servera
		string[] results = fullMessage.Split('#');

		// status je ocekivano "Ready", "NotReady", "Reward", "Started", "Ended"
		string status = results[0];

		// Ovo bi trebalo da ostane uvek "5"
		string id = results[1];
		
		switch (id)
		{
			// ID = 5, RewardedVideoAd
			case videoReward:
				switch (status) {
					
					case "Ready":
						Debug.Log("VIDEO IS READY ID " + id);
						MainMenuManager.Instance.ShowVideoRewardPopup();
						break;
						
					case "NotReady":
						Debug.Log("VIDEO IS NOT READY ID " + id);
						MainMenuManager.Instance.ShowVideoNotAvailablePopup();
						break;

					case "Started":
						Debug.Log("VIDEO AD STARTED");
						break;
						
					case "Ended":
						Debug.Log("VIDEO AD ENDED");
						break;

					case "Reward":
						
						// Unlocks the drink held in unlockingDrink before closing the popup.
						MainMenuManager.Instance.unlockingDrink.UnlockDrink();
						MainMenuManager.Instance.CloseVideoRewardPopup();
						
						break;
					default:
						Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + id);
						break;
				}
				break;
			default:
				Debug.Log("Lose prosledjen ID " +id + " VideoADAlert-u");
				break;
		}
	}

	public void RewardPlayerAfterVideoWatched(string id)
	{
	}
	//	Receive AD status for specific ID
	private void ADstatus (string fullMessage) 
	{
		// Procitaj i podeli poruku od servera
		string[] results = fullMessage.Split('#');	
		
		// ADstatus, InterstitialStatus and StickeeStatus only log the status and ID of a
		// "status#ID" message and change no state; a message with no '#' throws at results[1].
		string status = results[0];
		string ID = results[1];
		
		switch (status) 
		{
			case "Ready":
				Debug.Log("Reklama sa ID: " + ID + " je spremna");
				break;
				
			case "NotReady":
				Debug.Log("Reklama sa ID: " + ID + " nije spremna");
				break;
				
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
				break;
		}
	}

	// recieve interstitial status for specific ID
	private void InterstitialStatus (string fullMessage) 
	{
		// Procitaj i podeli poruku od servera
		string[] results = fullMessage.Split('#');	
		
		string status = results[0];
		string ID = results[1];
		
		switch (status) 
		{
			case "Ready":
				Debug.Log("Interstitial sa ID-jem: " + ID + " je dostupan");
				break;
				
			case "NotReady":
				Debug.Log("Interstitial sa ID-jem: " + ID + " nije dostupan");
				break;
				
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
				break;
		}
	}

	
	//	Receive AD status for specific ID
	private void StickeeStatus (string fullMessage) 
	{
		// Procitaj i podeli poruku od servera
		string[] results = fullMessage.Split('#');	
		
		string status = results[0];
		string ID = results[1];
		
		switch (status) 
		{
			case "Ready":
				Debug.Log("StickeeAd sa ID-jem: " + ID + " je dostupan");
				break;
				
			case "NotReady":
				Debug.Log("StickeeAd sa ID-jem: " + ID + " nije dostupan");
				break;
				
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji StickeeStatus");
				break;
		}
	}
	
	//	For testing purposes
	private void CurrentTime(string date)
	{
		Debug.Log("Trenutno vreme na serveru je: " + date);
	}
		
	#endregion
	
	#region Get Variables from Server via CMS
	
	//	Inform user if Banner is ready
	public void IsBannerAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// IDs travel as decimal strings, e.g. 3 as "3", and nothing is returned to the
					// caller.
					ajo.Call("IsBannerAvailable", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}		
	}
	
	//	Show Banner
	public void ShowBanner(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowBanner", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}				
	}
	
	//	Hide Banner
	public void HideBanner()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("HideBanner");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}				
	}
	
	#endregion
	
	#region Start Interstitial Functions
	
	//	Inform user if Interstitial is available
	public void IsInterstitialAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("IsInterstitialAvailable", ID.ToString());
				}
			}					
		}
		catch
		{
			// IsInterstitialAvailable, ShowInterstitial and ShowStartInterstitial log their name
			// and ID on failure, e.g. "ShowInterstitial:   4", not a generic error.
			Debug.Log("IsInterstitialAvailable:   " + ID);
		}				
	}
	
	//	Show Interstitial
	public void ShowInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowInterstitial", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("ShowInterstitial:   " + ID);		
		}				
	}
	
	public void ShowStartInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowStartInterstitial", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("ShowStartInterstitial:   " + ID);
		}				
	}

	public void ShowExitInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowExitInterstitial", ID.ToString());
				}
			}					
		}
		catch
		{
			// If the exit interstitial cannot be requested, the app quits straight away;
			// Application.Quit is ignored in the editor, where only the log shows.
			Application.Quit();
			Debug.Log("Error Contacting Android!");
		}				
	}
	#endregion

	// Video Reward Functions

	public void IsVideoRewardAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("IsVideoRewardAvailable", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}		
	}

	public void ShowVideoReward(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowVideoReward", ID.ToString());
				}
			}					
		}
		catch
		{
			// On failure the reward path still runs: "Reward#5" through VideoRewardStatus unlocks
			// the drink and closes the popup, so off Android the reward is granted without a
			// video.
			VideoRewardStatus("Reward#5");
			Debug.Log("Error Contacting Android!");
		}		
	}

	public void GetCurrentTimeFromServer()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("GetCurrentTimeFromServer");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}		
	}

	public void GetValueFromServer(int serverOptionID,int serverFieldID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// The Java method name here starts in lower case; both IDs are sent as decimal
					// strings.
					ajo.Call("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
			
		}
	}
	
	public void GetValueFromServerByButton()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// If either ByButton setter has not run, its field is null and ToString throws
					// inside the try, ending in the same catch and log as an Android failure.
					ajo.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	/// <summary>
	/// Call both setters before GetValueFromServerByButton.
	/// </summary>
	public void SetOptionIDByButton(int option_ID)
	{
		optionID = option_ID.ToString();
	}
	
	public void SetFieldIDByButton(int field_ID)
	{
		fieldID = field_ID.ToString();
	}

	public void IsADreadyForActionForID(int ID)
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("IsADreadyForActionForID", ID.ToString());
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	public void ShowChartboostAd()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("ShowChartboostAd");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}		
	}
	
	private void FakeLoadingStatus(string message)
	{
		// Only the exact, case-sensitive "Ready" sets the flag; other messages are ignored, and a
		// null message throws on Equals.
		if(message.Equals("Ready"))
		{
			if(!fakeLoadingReady)
			{
				fakeLoadingReady = true;
			}				
		}	
	}

	public void CMSLoadingStarted()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("CMSLoadingStarted");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}	
	}
	
	public void CMSLoadingHidden()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("CMSLoadingHidden");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}			
	}

	public void SetStartInterstitialAvailability(string message)
	{
		// message must be an integer string or int.Parse throws. E.g. "7" stores 7 and sets ready;
		// "0" or "-1" clears ready and keeps the old ID.
		if(int.Parse(message) > 0)
		{
			START_INTERSTITIAL_ID = int.Parse(message);
			startInterstitialReady = true;
		}
		else
		{
			startInterstitialReady = false;
		}
	}


	public void StartInterstitialBeforeSplashFinished()
	{
		try
		{
			using (AndroidJavaClass androidPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject ajo=androidPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					ajo.Call("StartInterstitialBeforeSplashFinished");
				}
			}					
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void DisableLog()
	{
		// Turns off Unity's default logger, so every Debug.Log here and elsewhere stops printing
		// until logEnabled is set back to true.
		Debug.logger.logEnabled = false;
	}

}
