/*
 * Runs a daily mission cycle keyed to server time. When TimeManager raises onTimeSet, CheckMission
 * fetches the server date, compares it with the mission start date kept in PlayerPrefs, advances
 * the Missions index once a full day has passed, and shows the mission through SetMission. Update
 * counts remainingSecond down to the next daily boundary and checks again when it runs out.
 * GetMissionStatus lets callers wait for a finished check, and NotificationManager reads the
 * static countdown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum MissionTypes
{
    Null,
    [Tooltip("Value: kill count")] KillEnemy,
    [Tooltip("Value: seconds to stay in game")] Lifetime,
    [Tooltip("Value: target score")] Score,
    [Tooltip("Value: target food count")] EatableCount,
    [Tooltip("Value: target rank")] LeaderboardInGame,
    [Tooltip("Value: target rank")] LeaderboardOnFinish
}

public enum MissionStatus
{
    NotConnected,
    Available,
    Completed,
    Error
}

public class MissionControl : MonoBehaviour
{
    #region FIELDS

    private DateTime lastDate;
    private TimeSpan remainingTime;
    private bool requestCompleted;
    /// <summary>
    /// Seconds until the next daily boundary; it is static so other classes can read it, and it is
    /// set only by a check that reached the server.
    /// </summary>
    public static double remainingSecond;
    private const string MissionKey = "LastMissionDate";
    private const string MissionIndex = "MissionIndex";
    public Text timeText;
    public Text description;
    private bool inShow;
    private float tickSecond;
    public MissionTypes currentMissionType;
    public int missionTargetValue;
    private int missionIndex;
    public Missions missions;
    private bool isStarted;
    private bool noConnection;
    public GameObject normalPlayButton;
    public GameObject rushPlayButton;
    public GameObject missionReadyText;

    #endregion

    #region PUBLIC METHODS

    
    /// <summary>
    /// Answers through the callback because it may have to wait: if no check has finished, it
    /// starts a coroutine that polls until one has and then calls back in here. A null callback is
    /// skipped.
    /// </summary>
    public void GetMissionStatus(Action<MissionStatus> callback)
    {
        if (requestCompleted == false)
        {
            //request not completed, still trying to make connection
            StartCoroutine(WaitForWebResponse(callback));
        }
        else
        {
            //no connection
            if (noConnection)
            {
                if (callback != null) { callback(MissionStatus.NotConnected); }
            }

            //mission not completed yet
            else if (!IsCompleted)
            {
                if (callback != null) { callback(MissionStatus.Available); }
            }

            //mission completed
            else if (IsCompleted)
            {
                if (callback != null) { callback(MissionStatus.Completed); }
            }

            //something went wrong
            else
            {
                if (callback != null) { callback(MissionStatus.Error); }
            }
        }
    }

    private IEnumerator WaitForWebResponse(Action<MissionStatus> callback)
    {
        while (requestCompleted == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        GetMissionStatus(callback);
    }

    #endregion

    #region PUBLIC GETTER - SETTERS

    /// <summary>
    /// Kept in PlayerPrefs as 1 or 0 so completion survives restarts; any nonzero value reads as
    /// true.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            int value = PlayerPrefs.GetInt("isCompleted", 0);

            if (value == 0)
                return false;
            return true;
        }

        private set
        {
            PlayerPrefs.SetInt("isCompleted", (value == true) ? 1 : 0);
        }
    }

    #endregion

    #region PRIVATE METHODS

    private void Start()
    {
        noConnection = true;
        isStarted = true;
        currentMissionType = MissionTypes.Null;
        // A missing or unparsable stored date becomes DateTime.MinValue, so the next check begins
        // a new mission.
        if (DateTime.TryParse(PlayerPrefs.GetString(MissionKey, string.Empty), out lastDate) == false)
            lastDate = DateTime.MinValue;
        missionIndex = missions.GetCurrentMissionIndex();
        // No mission is checked until TimeManager raises this event; OnDestroy removes the handler
        // so the static event does not reach a destroyed object.
        TimeManager.onTimeSet += TimeManager_onTimeSet;
    }

    private void OnDestroy()
    {
        TimeManager.onTimeSet -= TimeManager_onTimeSet;
    }

    private void TimeManager_onTimeSet(DateTime time)
    {
        CheckMission();
    }

    private void Update()
    {
        if (requestCompleted == false)
            return;
        remainingSecond -= Time.deltaTime;
        // Clearing requestCompleted makes Update return early until the new check's callback sets
        // it again, so CheckMission is not started every frame.
        if (remainingSecond <= 0)
        {
            requestCompleted = false;
            CheckMission();
        }

        if (inShow)
        {
            timeText.text = "Remaining time for " + ((IsCompleted) ? "new mission" : "current mission") + ": " + SecondToText();
        }
    }

    /// <summary>
    /// With isNew the completion flag is reset and the current mission loaded; otherwise a finished
    /// mission, or a null from Missions for an already completed index, leaves the type Null. The
    /// switch then writes the description and hides the ready marker for Null.
    /// </summary>
    private void SetMission(bool isNew)
    {
        if (isNew)
        {
            IsCompleted = false;
            Mission mission = missions.GetCurrentMission();
            currentMissionType = mission.missionType;
            missionTargetValue = mission.value;
        }
        else
        {
            if (IsCompleted)
            {
                currentMissionType = MissionTypes.Null;
            }
            else
            {
                currentMissionType = MissionTypes.Null;
                Mission mission = missions.GetCurrentMission();
                if (mission != null)
                {
                    currentMissionType = mission.missionType;
                    missionTargetValue = mission.value;
                }
                else
                {
                    Debug.Log("mission completed");
                }
            }
        }
        missionReadyText.SetActive(true);
        switch (currentMissionType)
        {
            case MissionTypes.Null:
                missionReadyText.SetActive(false);
                description.text = string.Empty;
                break;
            case MissionTypes.KillEnemy:
                description.text = "Kill " + missionTargetValue + " enemies";
                break;
            case MissionTypes.Lifetime:
                description.text = "Live for " + missionTargetValue + " seconds";
                break;
            case MissionTypes.Score:
                description.text = "Make your score " + missionTargetValue + "";
                break;
            case MissionTypes.EatableCount:
                description.text = "Eat " + missionTargetValue + " food on land";
                break;
            case MissionTypes.LeaderboardOnFinish:
                description.text = "Reach " + missionTargetValue + ". rank at the end of rush mode";
                break;
            case MissionTypes.LeaderboardInGame:
                description.text = "Reach " + missionTargetValue + ". rank in game of any mode";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Completion is stored both here and in Missions, so after a restart no mission is shown until
    /// the day rolls over.
    /// </summary>
    public void MissionCompleted()
    {
        IsCompleted = true;
        missions.MarkMissionCompleted();
        description.text = string.Empty;
        currentMissionType = MissionTypes.Null;
        missionReadyText.SetActive(false);
    }

    public void OpenPanel()
    {
        inShow = true;
        if (currentMissionType == MissionTypes.LeaderboardOnFinish)
        {
            rushPlayButton.SetActive(true);
            normalPlayButton.SetActive(false);
        }
        else
        {
            rushPlayButton.SetActive(false);
            normalPlayButton.SetActive(true);
        }

        if(missionReadyText.activeSelf)
        {
            AnalyticLogManager.ShowDailyMissionPanel(true);
        }
        else
        {
            AnalyticLogManager.ShowDailyMissionPanel(false);
        }
    }

    public void ClosePanel()
    {
        inShow = false;
    }

    private void SetNoConnectionTitles()
    {
        timeText.text = "Loading...";
    }

    /// <summary>
    /// A MinValue reply means no connection: the date and countdown stay unchanged, but the request
    /// is still marked complete so waiting callers receive NotConnected.
    /// </summary>
    private void CheckMission()
    {
        TimeManager.instance.GetServerDate(currentServerTime =>
        {
            if (currentServerTime == DateTime.MinValue)
            {
                noConnection = true;
            }
            else
            {
                noConnection = false;
                TimeSpan timeSpan = currentServerTime.Subtract(lastDate);
                if (lastDate == DateTime.MinValue)
                {
                    lastDate = currentServerTime;
                    PlayerPrefs.SetString(MissionKey, lastDate.ToString());
                    SetMission(true);
                }
                else if (timeSpan.Days >= 1)
                {
                    missions.AddOneToIndex();
                    missionIndex = missions.GetCurrentMissionIndex();

                    // Moves the start forward by whole days and keeps its time of day; a start at
                    // 10:00 with server time 2 days 5 hours later gives a start 2 days on at 10:00
                    // and 19 hours remaining. The index grows by one however many days passed.
                    lastDate = lastDate.AddDays(timeSpan.Days);
                    PlayerPrefs.SetString(MissionKey, lastDate.ToString());
                    SetMission(true);
                }
                else
                {
                    //date is ok, waiting to daily mission take place
                    SetMission(false);
                }
                remainingTime = lastDate.AddDays(1).Subtract(currentServerTime);
                remainingSecond = remainingTime.TotalSeconds;
            }
            requestCompleted = true;
        });

    }

    /// <summary>
    /// Formats remainingSecond as zero-padded hh:mm:ss; 3725 seconds gives 1 hour, 2 minutes and 5
    /// seconds, shown as "01:02:05".
    /// </summary>
    private string SecondToText()
    {
        int hour = (int)remainingSecond / 3600;
        int minute = (int)(remainingSecond - 3600 * hour) / 60;
        int second = (int)(remainingSecond - 3600 * hour - 60 * minute);
        return ((hour > 9) ? hour.ToString() : "0" + hour.ToString()) + ":" + ((minute > 9) ? minute.ToString() : "0" + minute.ToString()) + ":" + ((second > 9) ? second.ToString() : "0" + second.ToString());
    }

    #endregion


    /// <summary>
    /// Update overwrites this label once a check is complete and the panel is open.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SetNoConnectionTitles();
        }
    }
}
