// Stand-ins for the analytics services (Adjust and Firebase): each call logs its event.
using UnityEngine;

public class HCAdjustController
{
    public const string ACTIVATED_USER = "activated_user";
    public const string AD_BANNER_IMPRESSION = "ad_banner_impression";
    public const string AD_REWARDED_IMPRESSION = "ad_rewarded_impression";
    public const string PLAYSESSION_START = "playsession_start";
    public const string PLAYSESSION_COMPLETE = "playsession_complete";
    public const string TUTORIAL_COMPLETE = "tutorial_complete";

    private static HCAdjustController m_Instance;

    public static HCAdjustController Instance()
    {
        if (m_Instance == null)
        {
            m_Instance = new HCAdjustController();
        }
        return m_Instance;
    }

    public void SendAdjustEvent(string eventName)
    {
        Debug.Log("adjust: " + eventName);
    }
}

public class AnalyticsController
{
    public void GameStart()
    {
        Debug.Log("analytics: game start");
    }

    public void LevelStart()
    {
        Debug.Log("analytics: level start");
    }

    public void GameComplete(bool isWin, float levelId)
    {
        Debug.Log("analytics: game complete " + levelId + (isWin ? " won" : " lost"));
    }

    public void LevelComplete()
    {
        Debug.Log("analytics: level complete");
    }

    public static void SendFirebaseLevelStarted()
    {
        Debug.Log("firebase: level started");
    }

    public static void SendFirebaseEvent(string eventName)
    {
        Debug.Log("firebase: " + eventName);
    }
}
