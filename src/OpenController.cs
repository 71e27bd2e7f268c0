/*
 * Counts app launches in PlayerPrefs and asks for a store rating after the first game over of a
 * session, from the third launch on, until the player rates or declines.
 */
using UnityEngine;

public class OpenController : MonoBehaviour {

    
    private int openCount;
    private int gameOverCount=0;
    public static OpenController instance;
    private void Awake()
    {
        instance = this;
    }
    void Start() { 
        gameOverCount = 0;
        openCount = PlayerPrefs.GetInt("gameOpenCount", 0);
        openCount++;
        PlayerPrefs.SetInt("gameOpenCount", openCount);
    }

    /// <summary>
    /// Only the first game over since Start can show the popup; openCount above 2 means the third
    /// launch or later, and isRate 1 stops it for good.
    /// </summary>
    public void GameOver()
    {
        gameOverCount++;
        if (gameOverCount > 1)
            return;
        if (openCount > 2 && PlayerPrefs.GetInt("isRate", 0) == 0)
        {
            MobileNativeRateUs popup = new MobileNativeRateUs("Like this game?",
              "Please rate to support future updates!",
              "Yes",
              "Later",
              "No");

            popup.SetAndroidAppUrl("market://details?id=com.example.app");

            popup.OnComplete += OnRatePopUpClose;
            popup.Start();
        }
    }

    /// <summary>
    /// Rating or declining stores isRate 1; choosing later stores nothing, so the popup can return
    /// in a later session.
    /// </summary>
    void OnRatePopUpClose(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.RATED:
                PlayerPrefs.SetInt("isRate", 1);
                break;
            case MNDialogResult.REMIND:
                break;
            case MNDialogResult.DECLINED:
                PlayerPrefs.SetInt("isRate", 1);
                break;
        }
    }


    /// <summary>
    /// Maps iOS dialog results the same way as the handler above, also logging which button was
    /// pressed.
    /// </summary>
    void onRatePopUpClose(IOSDialogResult result)
    {
        switch (result)
        {
            case IOSDialogResult.RATED:
                PlayerPrefs.SetInt("isRate", 1);
                Debug.Log("Rate button pressed");
                break;

            case IOSDialogResult.REMIND:
                Debug.Log("Remind button pressed");
                break;

            case IOSDialogResult.DECLINED:
                PlayerPrefs.SetInt("isRate", 1);
                Debug.Log("Decline button pressed");
                break;
        }
    }
}
