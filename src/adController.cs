/*
 * Controls interstitial and rewarded video ads. Interstitials show only after a cooldown, which
 * timeCheckStart sets through a delayed Invoke, and never while Items.IsNoAds holds. Rewarded
 * videos keep one pending success callback and one failure callback: each ShowIncentivizedAdFor
 * method sets them, the listener added in Start routes the result to onIncentivizedAdSuccess or
 * onIncentivizedAdFailed, and each of those runs its callback once and clears it. PlayerPrefs
 * counters decide when the free-gold confirmation panel appears before a video.
 */
using UnityEngine;
using Heyzap;
using System;

public class adController : MonoBehaviour
{

    public static adController instance;

    private int gameStartCounter;

    /// <summary>
    /// These delays are in seconds, since they are passed to Invoke.
    /// </summary>
    private int startGameDelayTime = 90;
    private int ad2adDelayTime = 90;
    private int afterIncentivizedDelay = 90;
    private int afterIncentivizedDelayForIncentivized = 90;

    [HideInInspector]
    public bool timeCheck = false;

    [HideInInspector]
    public bool timeCheckForIncentivized = true;

    private Action adSuccess;
    private Action adFailed;

    [HideInInspector]
    public bool showAds = true;

	public GameObject getFreeGoldPanel;
	public GameObject wantMoreVideoPanel;
	public GameObject watchVideoPanel;
    public GameObject videoButton;


	bool videoFromAlert;


    private static Action onBannerPreloaded;
    private static Action onBannerShown;
    private static Action onBannerNotPreloaded;
    private static Action onBannerClosed;

#region AWake
	private void Awake()
	{
        instance = this;
    }
#endregion

	#region Start
	private void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

        timeCheckStart(startGameDelayTime);
		Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            // The listener compares the SDK's state strings; an available video turns the video
            // button on.
            if (adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                onIncentivizedAdFailed();
            }
            if (adState.Equals("available"))
            {

                videoButton.SetActive(true);
            }
        };

        timeCheckForIncentivized = true;
        HZIncentivizedAd.SetDisplayListener( listener );
        fetchIncentivizedAd();

    }
    #endregion


	#region timeCheckStart
	public void timeCheckStart(int delayTime)
    {
        timeCheck = false;
        // Cancelling any pending activation first keeps an older, shorter timer from ending the
        // new cooldown early.
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }
    #endregion

    #region timeCheckActivate
    void timeCheckActivate()
    {
        timeCheck = true;
    }
    #endregion

    #region ShowAd
    public void ShowAd()
    {
        if (timeCheck && !Items.IsNoAds)
        {
            Heyzap.HZInterstitialAd.Show();

            // Each shown interstitial restarts the cooldown, so two interstitials are at least 90
            // seconds apart.
            timeCheckStart(ad2adDelayTime);
        }
    }
    #endregion

    #region  fetchIncentivizedAd
    public void fetchIncentivizedAd()
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }


    }

    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();

    }
    #endregion


    #region ShowIncentivizedAd
    void ShowIncentivizedAd()
    {
        // The request is counted before availability is checked, and an unavailable video runs the
        // failure callback at once.
        AnalyticLogManager.VideoRequestTotal();
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        else
        {
            onIncentivizedAdFailed();
        }

    }
    #endregion

    #region onIncentivizedAdSuccess
    public void onIncentivizedAdSuccess()
    {
		watchVideoPanel.SetActive (false);
        timeCheckStart(afterIncentivizedDelay);
        // Dropping the failure callback keeps an OnStart request from starting the match a second
        // time after its reward already did.
        adFailed = null;
        // Doubles with each completed video: 90, 180, 360.
        afterIncentivizedDelayForIncentivized *= 2;
        if (adSuccess != null)
        {
            adSuccess();
            adSuccess = null;
        }
        if (isIncentivizedAvailable())
        {
            videoButton.SetActive(true);
        }
        else
        {
            videoButton.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// A video that could not be shown or was closed early grants nothing, but what waits on it
    /// still runs.
    /// </summary>
    void onIncentivizedAdFailed()
    {
        if (adFailed != null)
        {
            adFailed();
            adFailed = null;
        }
    }

    public void FreeVideoButtonClick() {
		// ShowVideo stays 0 until the user confirms from this button; after that, clicks play the
		// video without the panel.
		if (PlayerPrefs.GetInt ("ShowVideo", 0) == 0) {
			videoFromAlert = false;
			watchVideoPanel.SetActive (true);
		} else {
			ShowIncentivizedAdForGold ();
		}
	}

	public void CheckAnyWatchedVideoForGold () {
		// An alertVideoCount of 0 only records the first call. Counts 1 and 2 show the panel and
		// count up, so it appears on at most two calls and never once the count reaches 3.
		if (PlayerPrefs.GetInt ("ShowVideo", 0) == 0 && isIncentivizedAvailable() && PlayerPrefs.GetInt( "alertVideoCount", 0 ) < 3) {
			if (PlayerPrefs.GetInt ("alertVideoCount", 0) == 0) {
				PlayerPrefs.SetInt ("alertVideoCount", 1);
			} else {
				watchVideoPanel.SetActive (true);
				videoFromAlert = true;
				PlayerPrefs.SetInt ("alertVideoCount", PlayerPrefs.GetInt ("alertVideoCount", 0) + 1);
			}
		}
	}

	public void AnsweredYes() {
		watchVideoPanel.SetActive (false);
		// A yes given from the alert leaves ShowVideo at 0, so button clicks still ask first.
		if (!videoFromAlert) {
			PlayerPrefs.SetInt ("ShowVideo", 1);
		}
	
		ShowIncentivizedAdForGold ();
	}
		


	public void ShowIncentivizedAdForGold(){
		adSuccess = () => {

            Debug.Log("gold ekle");
            // Adds 15 coins, then offers another video if one is ready, or the free gold panel
            // otherwise.
            Items.coinCountPlayerHas += 15;
            
            if (isIncentivizedAvailable())
            {
                wantMoreVideoPanel.SetActive(true);
            }
            else
            {
                getFreeGoldPanel.SetActive(true);
            }
			AnalyticLogManager.VideoForCoin();
         
		};

		ShowIncentivizedAd ();
	}

	public void ShowIncentivizedAdForDoubleMass(){
		adSuccess = () => {
            Debug.Log("double mass ekle");
			BoostControl.instance.SetMassOneShot (false);
			AnalyticLogManager.VideoForMassBosster ();
		};

		ShowIncentivizedAd ();
	}

	public void ShowIncentivizedAdForDoubleExperience(){
		adSuccess = () => {
            Debug.Log("double experience ekle");
			BoostControl.instance.SetXpOneShot (false);
			AnalyticLogManager.VideoForXPbooster ();
		};

		ShowIncentivizedAd ();
	}

	public void ShowIncentivizedAdForDoubleMassOnStart(){
		// The boost timer closes before the video; the match starts in the reward, or without the
		// boost when the video fails.
		GameManager.instance.CloseClassicModeBoostTimer ();
		adFailed = GameManager.instance.StartGame;
		adSuccess = () => {
            Debug.Log("double mass ekle");
			BoostControl.instance.SetMassOneShot (false);
			AnalyticLogManager.VideoForMassBosster ();
			GameManager.instance.StartGame ();
		};

		ShowIncentivizedAd ();
	}

	public void ShowIncentivizedAdForDoubleExperienceOnStart(){
		GameManager.instance.CloseClassicModeBoostTimer ();
		// As in the mass variant, both outcomes start the match: success starts it inside the
		// reward, failure through adFailed.
		adFailed = GameManager.instance.StartGame;
		adSuccess = () => {
            Debug.Log("double experience ekle");
			BoostControl.instance.SetXpOneShot (false);
			AnalyticLogManager.VideoForXPbooster ();
			GameManager.instance.StartGame ();
		};

		ShowIncentivizedAd ();
	}






}
