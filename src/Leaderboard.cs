/*
 * Builds a ranked text leaderboard once per second while the game is in play. Start allocates one
 * reusable PlayerInfo per player, the enemies plus the local player. MyUpdate must be called from
 * outside each frame; it copies names and truncated body mass from GameManager's player list into
 * those slots, sorts them by descending score, records the local player's rank and writes the top
 * nine rows into one Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class PlayerInfo : System.IComparable<PlayerInfo>{
    public string username;
    public int score;
    public bool isPlayer;

    public PlayerInfo()
    {
        
    }

    public PlayerInfo(string username, int score, bool isPlayer)
    {
        this.username = username;
        this.score = score;
        this.isPlayer = isPlayer;
    }

    /// <summary>
    /// Compares the other score against this one, which reverses the usual order so List.Sort puts
    /// the highest score first; comparing 5 with 9 gives 1, so 9 sorts ahead.
    /// </summary>
    public int CompareTo(PlayerInfo other)
    {
        return (other.score.CompareTo(score));
    }
}



public class LeaderboardManager : MonoBehaviour {

    public Text leaderList;
    private List<PlayerInfo> playerList;
    private StringBuilder sb;
    /// <summary>
    /// Countdown in seconds; MyUpdate subtracts frame time, rebuilds the list when it reaches zero,
    /// then sets it back to 1.
    /// </summary>
    private float updateTime = 1; //update time in seconds
    public int playerRank;
    private void Start()
    {
        playerList = new List<PlayerInfo>();
        for (int i = 0; i < GameManager.enemyCount + 1; i++)
        {
            playerList.Add(new PlayerInfo());
        }
        sb = new StringBuilder();
        playerRank = GameManager.enemyCount + 1;
    }
    public void MyUpdate () {
        if (GameManager.instance.gameState != GameState.InGame)
            return;
        updateTime -= Time.deltaTime;
        if (updateTime <= 0)
        {
            updateTime = 1;
            List<Player> allPlayers = GameManager.instance.allPlayers;
            // Empties the builder so each rebuild starts blank while reusing the same buffer.
            sb.Remove(0, sb.Length);
            for (int i = 0; i < allPlayers.Count; i++)
            {
                playerList[i].username = allPlayers[i].Name;
                playerList[i].score = (int)allPlayers[i].bodyMass;
                if (allPlayers[i].IsPlayer())
                {
                    playerList[i].isPlayer = true;
                }
                else
                {
                    playerList[i].isPlayer = false;
                }
            }
            playerList.Sort();
            // The rank counts beyond the 9 lines shown.
            playerRank = playerList.FindIndex(p => p.isPlayer) + 1;
            for (int i = 0; i < 9; i++)
            {
                    if (playerList[i].isPlayer)
                    {
                        // The local player's row is tinted with a rich-text colour tag and shows
                        // no score.
                        sb.AppendLine("<color=#DE4D4EFF>" + playerList[i].username + "</color>");
                        playerRank = i + 1;
                    }
                    else
                    {
                    sb.AppendLine(playerList[i].username + " " + playerList[i].score);
                    }
            }
            leaderList.text = sb.ToString();
        }

	}

}
