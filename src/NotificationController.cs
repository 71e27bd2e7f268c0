using UnityEngine;
using System;
//This class provides core interface that allows Unity to 
//schedule and cancel local notifications on target device.
//This functionality is desgined to work both in Foreground &
//Background game states and when game is completely closed by user
public class NotificationController : MonoBehaviour
{
    //Name of class that is used as notification manager 
    //on Android side
    private const string CLASS_NAME = "com.magiclab.localnotifications.LocalNotificationManager";
    //Name of gameobject we use to handle messages from
    //Android
    private const string gameobjectName = "AndroidNotificationManager";

    private static AndroidJavaObject bridge;

    public static NotificationController instance;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Android sends its replies to a GameObject by name, so this object must carry exactly
        // this name.
        name = gameobjectName;
        RequestNotificationId();
        // Cancels every notification scheduled in earlier sessions as soon as the app starts.
        CancelAllNotifications();
    }

    //This methods allows you to cancel all scheduled notifications
    public void CancelAllNotifications()
    {
        // IDs are kept as one string joined by '-', for example "3-4-5". Ids are positive, so '-'
        // never appears inside an id.
        if (PlayerPrefs.HasKey("NotifIDs"))
        {
            string str = PlayerPrefs.GetString("NotifIDs", string.Empty);
            string[] IDs = str.Split('-');
            foreach (string id in IDs)
            {
                CallActivityFunction("cancelLocalNotification", new object[1] { id });
            }
            PlayerPrefs.DeleteKey("NotifIDs");
        }
    }

    #region Receiving
    //This is made for cases if application was killed by user, then
    //started using local notifications. In this case, we just pass notification 
    //data and show it
    private void RequestNotificationId()
    {
        CallActivityFunction("requestNotificationId");
    }

    /// <summary>
    /// The Android side reports the id of the notification that opened the app, or -1 if none did.
    /// Convert.ToInt32 throws on text that is not a number.
    /// </summary>
    void OnNotificationIdLoadedEvent(string data)
    {
        int id = Convert.ToInt32(data);
        if (id != -1)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("OpenWithNotification",1);
        }
    }
    #endregion

    #region Helpers
    //Helper method to pass function calls to Android
    void CallActivityFunction(string methodName, params object[] args)
    {
        // Created once and kept in a static field, so every call goes through the same Java
        // object.
        if (bridge == null)
        {
            bridge = new AndroidJavaObject(CLASS_NAME);
        }
        bridge.CallStatic(methodName, args);
    }

    //Directly sends notification data to Android side
    void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        // Eight values in a fixed order that must match the Android method's parameters. Numbers
        // and flags are sent as strings.
        CallActivityFunction("ScheduleLocalNotification",
            new object[8] {
                builder.Title,
                builder.Message,
                builder.Time.ToString(),
                builder.Id.ToString(),
                builder.Icon,
                string.Empty,
                builder.Vibration.ToString(),
                builder.ShowIfAppForeground.ToString()
            });
    }
    #endregion

    public void SetNotification(string title, string message, int time)
    {
        int id = GetNextNotificationID();
        AndroidNotificationBuilder builder = new AndroidNotificationBuilder(id, title, message, time);
        ScheduleLocalNotification(builder);
        SaveNotificationID(id);
    }


    /// <summary>
    /// Pre-increments, so the first id is 1. The counter persists in PlayerPrefs, so ids are never
    /// reused.
    /// </summary>
    private int GetNextNotificationID()
    {
        int currentID = PlayerPrefs.GetInt("currentNotificationID", 0);
        PlayerPrefs.SetInt("currentNotificationID", ++currentID);
        return currentID;
    }

    private int GetCurrentNotificationID()
    {
        return PlayerPrefs.GetInt("currentNotificationID", 0);
    }

    /// <summary>
    /// Adds the id to the '-' joined list that CancelAllNotifications reads.
    /// </summary>
    private void SaveNotificationID(int id)
    {
        if (PlayerPrefs.HasKey("NotifIDs"))
        {
            string str = PlayerPrefs.GetString("NotifIDs", string.Empty);
            str += "-" + id.ToString();
            PlayerPrefs.SetString("NotifIDs", str);
        }
        else
        {
            PlayerPrefs.SetString("NotifIDs", id.ToString());
        }
    }
}

/// <summary>
/// The data of one local notification as ScheduleLocalNotification hands it to Android; Time is in
/// seconds from now.
/// </summary>
public class AndroidNotificationBuilder
{
    public int Id;
    public string Title;
    public string Message;
    public int Time;
    public string Icon = "app_icon";
    public bool Vibration = true;
    public bool ShowIfAppForeground = true;

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }
}
