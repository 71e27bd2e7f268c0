/*
 * Asset holding the mission list; the current and last completed indexes live in PlayerPrefs, not
 * in the asset, so progress survives restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Mission")]
public class Missions : ScriptableObject
{
    private int currentMissionIndex;
    public List<Mission> missions;

    #region PUBLIC METHODS

    public void SetCurrentMissionIndex(int index)
    {
        currentMissionIndex = index;
        PlayerPrefs.SetInt("currentMissionIndex", index);
    }

    public int GetCurrentMissionIndex()
    {
        return PlayerPrefs.GetInt("currentMissionIndex", 0);
    }

    public void AddOneToIndex()
    {
        PlayerPrefs.SetInt("currentMissionIndex", GetCurrentMissionIndex() + 1);
    }

    /// <summary>
    /// Returns null when the current index is the one last marked completed, so a finished mission
    /// is not offered again that day.
    /// </summary>
    public Mission GetCurrentMission()
    {
        if (GetCurrentMissionIndex() == GetLastCompletedIndex())
            return null;
        int index = GetCurrentMissionIndex();
        if (index >= missions.Count)
        {
            // Seeded by the index, so the pick stays the same for the whole day.
            index = new System.Random(index).Next(missions.Count);
            return missions[index];
        }
        return missions[index];
    }

    public void MarkMissionCompleted()
    {
        AnalyticLogManager.CompleteMission(GetCurrentMissionIndex());
        PlayerPrefs.SetInt("lastCompletedIndex", GetCurrentMissionIndex());
    }

    private int GetLastCompletedIndex()
    {
        // The default -1 means nothing is completed yet, so index 0 is not taken as finished.
        return PlayerPrefs.GetInt("lastCompletedIndex", -1);
    }

    public void MarkAsPassedMission()
    {
        
    }

    #endregion
}

[System.Serializable]
public class Mission
{
    public MissionTypes missionType;
    public int value;
    public bool isCompleted;
}
