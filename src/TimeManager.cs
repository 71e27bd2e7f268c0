/*
 * Keeps an estimate of the current time taken from a web server. A fetch in Awake, and another
 * after each resume, sets a base clock; Update counts the seconds since then; GetServerDate
 * returns the base plus the elapsed time. DateTime.MinValue means "no time" in every callback, and
 * onTimeSet listeners hear each base reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public delegate void OnTimeSet(DateTime time);
    public static event OnTimeSet onTimeSet;

    public static TimeManager instance;
    public string serverUrl = "http://timeserver.example/time.php";
    private DateTime clock;
    private float secondSinceOpen;
    private bool isStarted;
    private bool noConnection;

    private void Awake()
    {
        instance = this;
        // Starting as disconnected makes GetServerDate answer MinValue until the first fetch
        // succeeds.
        noConnection = true;
        StartCoroutine(_GetServerDate((d) =>
        {
            // The elapsed counter restarts with each new base, so 30 s after fetching 12:00:00 the
            // estimate reads 12:00:30.
            secondSinceOpen = 0;
            clock = d;
            if (onTimeSet != null) onTimeSet(d);
        }));
    }
    void Start()
    {
        isStarted = true;
    }
    void Update()
    {
        secondSinceOpen += Time.deltaTime;
    }

    public void GetServerDate(Action<DateTime> callback)
    {
        if (noConnection)
        {
            if (callback != null) callback(DateTime.MinValue);
            return;
        }
        if (clock != DateTime.MinValue)
        {
            DateTime d = clock.AddSeconds(secondSinceOpen);
            if (callback != null) callback(d);
        }
        else
        {
            // Reached when connected but no base is stored; this fetch hands its result to the
            // caller without storing it as the base.
            StartCoroutine(_GetServerDate(callback));
        }
    }
    private IEnumerator _GetServerDate(Action<DateTime> callback)
    {
        WWW www = new WWW(Uri.EscapeUriString(serverUrl));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
            noConnection = true;
            if (callback != null) callback(DateTime.MinValue);
        }
        else
        {
            noConnection = false;
            DateTime d;
            if (DateTime.TryParse(www.text, out d))
            {
                if (callback != null) callback(d);
            }
            else
            {
                Debug.Log("server time try parse error");
                if (callback != null) callback(DateTime.MinValue);
            }
        }
        www.Dispose();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Skips resumes that happen before Start has run.
        if (!isStarted) return;
        if (!pauseStatus)
        {
            StartCoroutine(_GetServerDate((d) =>
            {
                secondSinceOpen = 0;
                clock = d;
                if (onTimeSet != null) onTimeSet(d);
            }));
        }
    }
}
