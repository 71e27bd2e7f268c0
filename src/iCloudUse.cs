/*
 * Keeps three values in step with the iCloud key-value store: the primitive skin unlock string,
 * the experience skin unlock string and the no-ads flag. Start subscribes to the cloud manager's
 * events and calls init. A successful init sets isLogin and requests all three keys; their answers
 * reach OnCloudDataReceivedAction, while changes made elsewhere reach
 * HandleOnStoreDidChangeExternally. Both handlers merge by the same rules. The Set methods push
 * local values, GetString asks for them again for a restore, and OnDestroy removes the
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class iCloudUse : BaseIOSFeaturePreview {

	/// <summary>
	/// Set only by a successful init; every write and every restore request checks it first.
	/// </summary>
	bool isLogin;

	public static iCloudUse instance;
		
	string premiumSkins01Key = "pre_miumS_kins01";
	string veterabSkins01Key = "vet_erabS_kins01";
    string noAdsKey = "noa_ds";

    private float v = 1.1f;

    private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {


		iCloudManager.OnCloudInitAction += OnCloundInitAction;
		iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedAction;
        iCloudManager.OnStoreDidChangeExternally += HandleOnStoreDidChangeExternally;

        iCloudManager.Instance.init ();
		
	}

    void HandleOnStoreDidChangeExternally(List<iCloudData> changedData)
    {
        foreach (iCloudData data in changedData)
        {
            // A differing unlock string is settled by length. A longer local string is pushed;
            // otherwise a cloud string starting with "0_" replaces the local one and each grid
            // item redraws, and any other cloud string is overwritten with the local one. For
            // example, local "0_1_" against cloud "0_1_3_" takes the cloud value.
            if(!data.IsEmpty && data.key == premiumSkins01Key)
            {
                if(data.stringValue != Items.unlockedPrimativeSkins)
                {
                    if(Items.unlockedPrimativeSkins.Length > data.stringValue.Length)
                    {
                        // Pushing the longer local string keeps the cloud from replacing more
                        // unlocks with fewer.
                        iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);
                    }
                    else
                    {
                        if(data.stringValue.Substring(0, 2) == "0_")
                        {
                            Items.unlockedPrimativeSkins = data.stringValue;


                            for (int i = 0; i < GameManager.instance.skinManager.prSkinItems.Count; i++)
                            {
                                // Each primitive grid item redraws its buttons from the new
                                // string, including the cancel button on the selected skin.
                                GameManager.instance.skinManager.prSkinItems[i].CheckAfterIcloud();
                            }



                        }
                        else
                        {
                            iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);
                        }
                    }
                }
            }
			// Experience skins follow the same rule, redrawing the veteran grid items instead.
			if (!data.IsEmpty && data.key == veterabSkins01Key)
			{
				if(data.stringValue != Items.unlockedExperienceSkins)
				{
					if (Items.unlockedExperienceSkins.Length > data.stringValue.Length)
					{
						iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
					}
					else
					{
						if (data.stringValue.Substring(0, 2) == "0_")
						{

                            Items.unlockedExperienceSkins = data.stringValue;
							for (int i = 0; i < GameManager.instance.skinManager.xpSkinItems.Count; i++)
							{
								GameManager.instance.skinManager.xpSkinItems[i].CheckAfterIcloud();
							}
						}
						else
						{
							iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
						}
					}
				}
			}

            if (!data.IsEmpty && data.key == noAdsKey)
            {

                // No-ads only ever turns on: a cloud "1" sets it locally, and a cloud "0" while it
                // is on locally is overwritten with "1".
                if(data.stringValue == "1" && !Items.IsNoAds)
                {
                    Items.IsNoAds = true;
                }
                else if (data.stringValue == "0" && Items.IsNoAds)
                {
                    iCloudManager.Instance.setString(noAdsKey, "1");
                }

            }



        }


    }

    public void SetPremium01()
	{
        if (isLogin)
        {
            iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);
        }
        else
        {
            // The counter is shared by SetPremium01, SetVeterans01 and SetNoAds, so two warnings
            // from any of them use it up.
            if(Items.restoreIcloudWarning < 2)
            {
            	Items.restoreIcloudWarning += 1;
                IOSNativePopUpManager.showMessage("RESTORE", "Login to iCloud on settings app if you wish to access this content in the future or from other devices");
            }

        }
	}

	public void SetVeterans01()
	{
		if (isLogin)
		{
			iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
		}
		else
		{
            if (Items.restoreIcloudWarning < 2)
            {
                Items.restoreIcloudWarning += 1;
                IOSNativePopUpManager.showMessage("RESTORE", "Login to iCloud on settings app if you wish to access this content in the future or from other devices");
            }
		}
	}

    public void SetNoAds()
    {
        if (isLogin)
        {
            // The flag is stored as the string "1" or "0", which is the form the merge handlers
            // compare.
            iCloudManager.Instance.setString(noAdsKey, Items.IsNoAds ? "1" : "0");
        }
        else
        {
            if (Items.restoreIcloudWarning < 2)
            {
                Items.restoreIcloudWarning += 1;
                IOSNativePopUpManager.showMessage("RESTORE", "Login to iCloud on settings app if you wish to access this content in the future or from other devices");
            }
        }
    }
	
    #region RESTORE
    public void GetString()
	{

		if (isLogin) {
			iCloudManager.Instance.requestDataForKey (premiumSkins01Key);
			iCloudManager.Instance.requestDataForKey (veterabSkins01Key);
            iCloudManager.Instance.requestDataForKey (noAdsKey);
		} else {
            // Unlike the Set methods, this message is not counted and appears on every call made
            // without login.
            IOSNativePopUpManager.showMessage("RESTORE", "Login to iCloud on settings app if you wish to restore skins that are unlocked before.");
        }
	}
    #endregion


    private void OnCloundInitAction (SA.Common.Models.Result result) {
		if(result.IsSucceeded) {
			isLogin = true;

            // Requesting all three keys right after login lets OnCloudDataReceivedAction merge the
            // cloud and local state at startup.
            iCloudManager.Instance.requestDataForKey (premiumSkins01Key);
			iCloudManager.Instance.requestDataForKey (veterabSkins01Key);
            iCloudManager.Instance.requestDataForKey (noAdsKey);
		} else {
			Debug.Log("icloud Initialization Failed!");
		}
	}

	private void OnCloudDataReceivedAction (iCloudData data) {
        // An empty cloud value is seeded from the local one, so the first device uploads its
        // unlocks and its flag.
        if (data.IsEmpty)
        {
            Debug.Log("data is empty");
			if(data.key == premiumSkins01Key) {

				iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);

			}
			if(data.key == veterabSkins01Key) {

				iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
			
			}

            if(data.key == noAdsKey)
            {
				iCloudManager.Instance.setString(noAdsKey, Items.IsNoAds ? "1" : "0");
            }

        }
		else
		{

            if (!data.IsEmpty && data.key == premiumSkins01Key)
            {

                if(data.stringValue != Items.unlockedPrimativeSkins)
                {
                    // Same merge as for changes made elsewhere. Strings of equal length but
                    // different content still take a cloud string starting with "0_", so local
                    // "0_2_" becomes cloud "0_3_".
                    if (Items.unlockedPrimativeSkins.Length > data.stringValue.Length)
                    {
                        iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);
                    }
                    else
                    {
                        if (data.stringValue.Substring(0, 2) == "0_")
                        {

                            Items.unlockedPrimativeSkins = data.stringValue;


                            for (int i = 0; i < GameManager.instance.skinManager.prSkinItems.Count; i++)
                            {
                                GameManager.instance.skinManager.prSkinItems[i].CheckAfterIcloud();
                            }
                        }
                        else
                        {
                            iCloudManager.Instance.setString(premiumSkins01Key, Items.unlockedPrimativeSkins);
                        }
                    }
                }

            }

			if (!data.IsEmpty && data.key == veterabSkins01Key)
			{

				if (data.stringValue != Items.unlockedExperienceSkins)
				{
					// Experience skins use the identical length-then-prefix rule.
					if (Items.unlockedExperienceSkins.Length > data.stringValue.Length)
					{
						iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
					}
					else
					{
						if (data.stringValue.Substring(0, 2) == "0_")
						{
							
                            Items.unlockedExperienceSkins = data.stringValue;
							for (int i = 0; i < GameManager.instance.skinManager.xpSkinItems.Count; i++)
							{
								GameManager.instance.skinManager.xpSkinItems[i].CheckAfterIcloud();
							}
						}
						else
						{
							iCloudManager.Instance.setString(veterabSkins01Key, Items.unlockedExperienceSkins);
						}
					}
				}

			}

            if (!data.IsEmpty && data.key == noAdsKey)
            {

                // These two separate checks act like the else-if in the external-change handler,
                // since the value cannot be both "1" and "0".
                if (data.stringValue == "1" && !Items.IsNoAds)
                {
                    Items.IsNoAds = true;
                }

                if (data.stringValue == "0" && Items.IsNoAds)
                {
                    iCloudManager.Instance.setString(noAdsKey, "1");
                }

            }

        }

	}

    /// <summary>
    /// A restore only requests the keys again; the merge happens when the answers arrive.
    /// </summary>
    public void RestoreSkins()
    {
        GetString();
    }



    /// <summary>
    /// Unsubscribes so events do not reach a destroyed object.
    /// </summary>
    void OnDestroy() {
		iCloudManager.OnCloudInitAction -= OnCloundInitAction;
		iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedAction;
		iCloudManager.OnStoreDidChangeExternally -= HandleOnStoreDidChangeExternally;
	}



}
