/*
 * Holds a list of mission rewards as an asset and picks one by index.
 */
using UnityEngine;
using System.Collections.Generic;

public enum RewardTypes
{
    AddCoin,
    RemoveAds,
    AddStar,
    Gold,
    HourlyMass,
    HourlyXp,
    DailyMass,
    DailyXp
}
[CreateAssetMenu(menuName = "MissionRewards")]
public class MissionRewards : ScriptableObject {
    public List<Rewards> rewards;

    /// <summary>
    /// An index inside the list returns that entry; a larger index picks a random entry on each
    /// call.
    /// </summary>
    public Rewards GetCurrentReward(int index)
    {
        if (index < rewards.Count)
            return rewards[index];
        return rewards[Random.Range(0, rewards.Count)];
    }
}

[System.Serializable]
public class Rewards
{
    public RewardTypes rewardType;
    public int value;
}
