// Stand-ins for the native iOS/Android plug-ins (namespaces SA.Common.Pattern, SA.Common.Models,
// SA.iOS.Social and the global types), written from src/iCloudUse.cs,
// src/OpenController.cs and src/ShareManager.cs. Only the members the game calls.
// - iCloudManager: the iCloud key-value store, kept in memory.
// - IOSNativePopUpManager, IOSSocialManager: log what they would show or share.
// - MobileNativeRateUs: logs the rate dialog and answers with the button chosen beforehand.
// Host/test hooks:
//   iCloudManager.signedIn = false                      init() reports not signed in
//   iCloudManager.ChangeFromOtherDevice(key, value)     another device writes a key
//   iCloudManager.GetStored(key)                        the stored value, null when none
//   iCloudManager.Relaunch()                            a new launch: no handlers; data and sign-in stay
//   iCloudManager.Reset()                               empty store, no handlers, signed in
//   MobileNativeRateUs.answer = MNDialogResult.RATED    button the dialog answers (REMIND by default)
//   MobileNativeRateUs.Reset()                          back to REMIND
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Models
{
    public class Result
    {
        public readonly bool IsSucceeded;

        public Result(bool isSucceeded) { IsSucceeded = isSucceeded; }
    }
}

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new T();
                return instance;
            }
        }
    }
}

namespace SA.iOS.Social
{
    public class IOSSocialManager
    {
        public void ShareMedia(string text, Texture2D image)
        {
            Debug.Log("Share: " + text + (image != null ? " (with image)" : ""));
        }
    }
}

public class BaseIOSFeaturePreview : MonoBehaviour { }

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("Popup: " + title + ": " + message);
    }
}

public class iCloudData
{
    public readonly string key;
    public readonly string stringValue;

    public iCloudData(string key, string stringValue)
    {
        this.key = key;
        this.stringValue = stringValue;
    }

    public bool IsEmpty { get { return stringValue == null; } }
}

public class iCloudManager
{
    public static event Action<SA.Common.Models.Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;
    public static event Action<List<iCloudData>> OnStoreDidChangeExternally;

    // Host/test hook: see the top of this file.
    public static bool signedIn = true;

    private static iCloudManager instance;
    private readonly Dictionary<string, string> store = new Dictionary<string, string>();

    public static iCloudManager Instance
    {
        get
        {
            if (instance == null) instance = new iCloudManager();
            return instance;
        }
    }

    public void init()
    {
        if (OnCloudInitAction != null) OnCloudInitAction(new SA.Common.Models.Result(signedIn));
    }

    public void setString(string key, string value)
    {
        store[key] = value;
    }

    public void requestDataForKey(string key)
    {
        string value;
        store.TryGetValue(key, out value);
        if (OnCloudDataReceivedAction != null) OnCloudDataReceivedAction(new iCloudData(key, value));
    }

    public static void ChangeFromOtherDevice(string key, string value)
    {
        Instance.store[key] = value;
        if (OnStoreDidChangeExternally != null)
            OnStoreDidChangeExternally(new List<iCloudData> { new iCloudData(key, value) });
    }

    public static string GetStored(string key)
    {
        string value;
        Instance.store.TryGetValue(key, out value);
        return value;
    }

    /// <summary>A new launch: the app's listeners go; the cloud's data and the sign-in stay.</summary>
    public static void Relaunch()
    {
        OnCloudInitAction = null;
        OnCloudDataReceivedAction = null;
        OnStoreDidChangeExternally = null;
    }

    /// <summary>A new device: no listeners, no data, signed in.</summary>
    public static void Reset()
    {
        Relaunch();
        instance = null;
        signedIn = true;
    }
}

public enum MNDialogResult { RATED, REMIND, DECLINED }

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
    // Host/test hook: see the top of this file.
    public static MNDialogResult answer = MNDialogResult.REMIND;

    public event Action<MNDialogResult> OnComplete;

    private readonly string title;
    private readonly string message;
    private readonly string yes;
    private readonly string later;
    private readonly string no;
    private string appUrl;

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        this.title = title;
        this.message = message;
        this.yes = yes;
        this.later = later;
        this.no = no;
    }

    public void SetAndroidAppUrl(string url) { appUrl = url; }

    public void Start()
    {
        Debug.Log("Rate dialog: " + title + ": " + message + " [" + yes + " | " + later + " | " + no + "] "
            + appUrl + " -> " + answer);
        if (OnComplete != null) OnComplete(answer);
    }

    public static void Reset() { answer = MNDialogResult.REMIND; }
}
