/*
 * Static properties keep progress, coins, skin choices, boosts, ad and notification settings in
 * PlayerPrefs. Each getter reads its key with a fallback default. Most setters write and then call
 * PlayerPrefs.Save at once. Booleans are stored as 1 or 0 and read as true for any nonzero value.
 * The coin setter also refreshes GUI labels, so it needs GameManager.instance and its guiManager.
 */
using UnityEngine;

public class Items {


    /// <summary>
    /// The skin index and skin type keys match their property names. lastSelectedSkinID reads and
    /// writes the key lastSelectedSkin. Renaming a key leaves the stored value behind and the
    /// getter returns its default.
    /// </summary>
    public static int lastSelectedSkinIndex {
        get{ return PlayerPrefs.GetInt("lastSelectedSkinIndex", 0); }
        set{
            PlayerPrefs.SetInt("lastSelectedSkinIndex", value);
            PlayerPrefs.Save();
        }
    }
    public static int lastSelectedSkinTypeIndex {
        get{ return PlayerPrefs.GetInt("lastSelectedSkinTypeIndex", 0); }
        set{
            PlayerPrefs.SetInt("lastSelectedSkinTypeIndex", value);
            PlayerPrefs.Save();
        }
    }
    public static int lastSelectedSkinID {
        get{ return PlayerPrefs.GetInt("lastSelectedSkin", 0); }
        set{
            PlayerPrefs.SetInt("lastSelectedSkin", value);
            PlayerPrefs.Save();
        }
    }

    
    /// <summary>
    /// The level defaults to 1 when nothing is stored. The in-level XP below defaults to 0.
    /// </summary>
    public static int currentXpLevel
    {
        get { return PlayerPrefs.GetInt("currentXpLevel", 1); }
        set
        { 
            PlayerPrefs.SetInt("currentXpLevel", value);
            PlayerPrefs.Save();    
        }
    }

    public static int currentInterXp
    {
        get { return PlayerPrefs.GetInt("currentInterXp", 0); }
        set
        { 
            PlayerPrefs.SetInt("currentInterXp", value);
            PlayerPrefs.Save();    
        }
    }
    
    /// <summary>
    /// Both unlocked-skin strings are stored exactly as given. They return "0_" when the key is
    /// absent.
    /// </summary>
    public static string unlockedExperienceSkins
    {
        get { return PlayerPrefs.GetString("unlockedExperienceSkins", "0_"); }
        set
        { 
            PlayerPrefs.SetString("unlockedExperienceSkins", value);
            PlayerPrefs.Save();    
        }
    }
    
    public static string unlockedPrimativeSkins
    {
        get { return PlayerPrefs.GetString("unlockedPrimativeSkins", "0_"); }
        set
        { 
            PlayerPrefs.SetString("unlockedPrimativeSkins", value);
            PlayerPrefs.Save();    
        }
    }

    public static int coinCountPlayerHas
	{
		// A new install starts with 50 coins.
		get { return PlayerPrefs.GetInt("coinCountPlayerHas", 50); }
		set
		{ 
			PlayerPrefs.SetInt("coinCountPlayerHas", value);
			// The value is saved before the labels are touched, so a failing label update does not
			// lose it.
			PlayerPrefs.Save();

			// Each label re-reads the stored value, so all seven show exactly what was saved.
			GameManager.instance.guiManager.coinCountOnShopPanel.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();
			GameManager.instance.guiManager.cointCountPlayerHasText.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();

			GameManager.instance.guiManager.coinCountOnRushModeStar.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();
			GameManager.instance.guiManager.coinCountOnSkinManagerText.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();

			GameManager.instance.guiManager.coinCountOnCoinPanelText.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();

			GameManager.instance.guiManager.coinCountOnXpBoosterText.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();
			GameManager.instance.guiManager.coinCountOnMassBoosterText.text = PlayerPrefs.GetInt("coinCountPlayerHas", 50).ToString();
		}
	}
    

    /// <summary>
    /// This counter defaults to 0 and is saved on every write.
    /// </summary>
    public static int watchFreeVideoShowCount
    {
        get { return PlayerPrefs.GetInt("watchFreeVideoShowCount", 0); }
        set
        { 
            PlayerPrefs.SetInt("watchFreeVideoShowCount", value);
            PlayerPrefs.Save();    
        }
    }

    public static int restoreIcloudWarning
    {
        get { return PlayerPrefs.GetInt("restoreIcloudWarning", 0); }
        set
        { 
            PlayerPrefs.SetInt("restoreIcloudWarning", value);
            PlayerPrefs.Save();    
        }
    }
    

    /// <summary>
    /// The dates are plain strings with fixed default strings. Any parsing happens in the callers.
    /// </summary>
    public static string lastHourlyBonusDate
    {
        get { return PlayerPrefs.GetString("lastHourlyBonusDate", "08/08/2016 14:02:32"); }
        set
        { 
            PlayerPrefs.SetString("lastHourlyBonusDate", value);
            PlayerPrefs.Save();    
        }
    }
    
    public static string nextHourlyBonusDate
    {
        get { return PlayerPrefs.GetString("nextHourlyBonusDate", "08/08/2016 15:02:00"); }
        set
        { 
            PlayerPrefs.SetString("nextHourlyBonusDate", value);
            PlayerPrefs.Save();    
        }
    }


	/// <summary>
	/// The has and isUsed flags of each boost are separate keys. Setting one never changes the
	/// other.
	/// </summary>
	public static bool hasXp1Boost
	{
		get { return PlayerPrefs.GetInt("hasXp1Boost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasXp1Boost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool isXp1BoostUsed
	{
		get { return PlayerPrefs.GetInt("isXp1BoostUsed", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("isXp1BoostUsed", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool hasXp2Boost
	{
		get { return PlayerPrefs.GetInt("hasXp2Boost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasXp2Boost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool isXp2BoostUsed
	{
		get { return PlayerPrefs.GetInt("isXp2BoostUsed", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("isXp2BoostUsed", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}
    
    /// <summary>
    /// The boost end dates are stored as strings, just like the hourly bonus dates.
    /// </summary>
    public static string endOfXp1BoostDate
    {
        get { return PlayerPrefs.GetString("endOfXp1BoostDate", "08/08/2016 15:02:00"); }
        set
        { 
            PlayerPrefs.SetString("endOfXp1BoostDate", value);
            PlayerPrefs.Save();    
        }
    }

    public static string endOfXp2BoostDate
    {
		get { return PlayerPrefs.GetString("endOfXp2BoostDate", "08/08/2016 15:02:00"); }
        set
        { 
            PlayerPrefs.SetString("endOfXp2BoostDate", value);
            PlayerPrefs.Save();    
        }
    }

	/// <summary>
	/// A single flag, saved immediately, with no matching used flag or end date.
	/// </summary>
	public static bool hasXpOneShotBoost
	{
		get { return PlayerPrefs.GetInt("hasXpOneShotBoost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasXpOneShotBoost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	/// <summary>
	/// The mass boosts follow the same has, isUsed and end-date pattern as the XP boosts.
	/// </summary>
	public static bool hasMass1Boost
	{
		get { return PlayerPrefs.GetInt("hasMass1Boost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasMass1Boost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool isMass1BoostUsed
	{
		get { return PlayerPrefs.GetInt("isMass1BoostUsed", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("isMass1BoostUsed", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool hasMass2Boost
	{
		get { return PlayerPrefs.GetInt("hasMass2Boost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasMass2Boost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool isMass2BoostUsed
	{
		get { return PlayerPrefs.GetInt("isMass2BoostUsed", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("isMass2BoostUsed", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static string endOfMass1BoostDate
	{
		get { return PlayerPrefs.GetString("endOfMass1BoostDate", "08/08/2016 15:02:00"); }
		set
		{ 
			PlayerPrefs.SetString("endOfMass1BoostDate", value);
			PlayerPrefs.Save();    
		}
	}

	public static string endOfMass2BoostDate
	{
		get { return PlayerPrefs.GetString("endOfMass2BoostDate", "08/08/2016 15:02:00"); }
		set
		{ 
			PlayerPrefs.SetString("endOfMass2BoostDate", value);
			PlayerPrefs.Save();    
		}
	}

	public static bool hasMassOneShotBoost
	{
		get { return PlayerPrefs.GetInt("hasMassOneShotBoost", (0)) != 0; }
		set
		{ 
			PlayerPrefs.SetInt("hasMassOneShotBoost", (value) ? 1 : 0);
			PlayerPrefs.Save();    
		}
	}

	public static bool IsNoAds
	{
		get {
			// This uses the same rule as the other flags: stored 0 means false, anything else
			// means true.
			if (PlayerPrefs.GetInt ("isnoads", 0) == 0)
				return false;
			else
				return true;
		}

		set {
			PlayerPrefs.SetInt ("isnoads", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

    #region NOTIFICATION

    /// <summary>
    /// Each notification-asked flag defaults to false until set.
    /// </summary>
    public static bool NotificationPermitionAskedForHour
    {
        get
        {
            if (PlayerPrefs.GetInt("notificationPermitionAskedForHour", 0) == 0)
                return false;
            else
                return true;
        }

        set
        {
            PlayerPrefs.SetInt("notificationPermitionAskedForHour", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool NotificationPermitionAskedForDay
    {
        get
        {
            if (PlayerPrefs.GetInt("notificationPermitionAskedForDay", 0) == 0)
                return false;
            else
                return true;
        }

        set
        {
            PlayerPrefs.SetInt("notificationPermitionAskedForDay", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// These counters are written without calling Save. They reach disk only when PlayerPrefs is
    /// next saved.
    /// </summary>
    public static int NoCountForHourlyNotification
    {
        get
        {
            return PlayerPrefs.GetInt("NoCountForHourlyNotification", 0);
        }
        set
        {
            PlayerPrefs.SetInt("NoCountForHourlyNotification", value);
        }
    }

    public static int NoCountForDailyNotification
    {
        get
        {
            return PlayerPrefs.GetInt("NoCountForDailyNotification", 0);
        }
        set
        {
            PlayerPrefs.SetInt("NoCountForDailyNotification", value);
        }
    }

    #endregion
}
