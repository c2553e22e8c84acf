using UnityEngine;

/// <summary>
/// Settings and saved-data key names. Renaming a key string loses any value already saved under the
/// old name.
/// </summary>
public class GameConstants
{
    public const string BundleIdentifier = "com.alvezo.diggydiggyminer";
    public const string CompanyName = "Velvomex Studios";
    public const string ProductName = "Diggy Diggy Miner";
    public const string RateUSUrl = "https://play.google.com/store/apps/details?id=com.alvezo.flick.pool";

    public const string GameSceneName = "Gameplay";
    /// <summary>
    /// These are static rather than const, so they can be changed at run time.
    /// </summary>
    public static int RateUsInitialSession = 5;
    public static int InterstitialSession = 3;
    public static int FirstBonusLevelIndex = 5;



    public static int BossLevelIndex = 5;
    public static int stagesPerLevel = 5;
    public static int BonusLevelIndex = 5;

    public const int localNotificationTimeInHours = 24;

    public const string kUserStateSaveKey = "USERSTATE";
    public const int kEncyptionStringKey = 910867680;

    /// <summary>
    /// Keys For player prefs data.
    /// </summary>   
    /// <param name="gemsCount">Total gems of the user.</param>
    /// <param name="RateUsSession">Diffrenciate different rate us session.</param>
    /// <param name="RateUsCount">Count of Rate us session the user has been imposed with.</param>
    /// <param name="isVibrationOn">Vibration status.</param>
    /// <param name="isNotificationsOn">Notifications status.</param>
    /// <param name="IsRateUsClicked>Check if user has clicked on rateus button or not.</param>
    /// <param name="noAdsPurchased">Check if user has activated no ads or not.</param>
    /// <param name="CoinsCollected">Number of coins the user has.</param>
    /// <param name="UserState"> State of the user.</param>
    /// <param name="HighScore"> Highscore of the player.</param>
    /// <param name="MusicState"> Music (Audio + Background) of the game.</param>
    /// <param name="SoundState"> Sound (FX) of the game.</param>
    /// <param name="ApplicationPauseTime"> LBA pause time.</param>
    /// <param name="CurrentLevel"> The current level .</param>
    /// <param name="LettersCollected"> Count of letters collected. </param>

    public const string GemsCount = "GemsCount";
    public const string RateUsSession = "RateUsSession";
    public const string RateUsCount = "RateUsCount";
    public const string isVibrationOn = "isVibrationOn";
    public const string isNotificationsOn = "isNotificationsOn";
    public const string IsRateUsClicked = "IsRateUsClicked";
    public const string noAdsPurchased = "noAdsPurchased";
    public const string playerCash = "playerCash";
    public const string currentLevel = "currentLevel";
    public const string UserState = "UserState";
    public const string HighScore = "HighScore";
    public const string MusicState = "MusicState";
    public const string SoundState = "SoundState";
    public const string ApplicationPauseTime = "ApplicationPauseTime";
    public const string CurrentLevel = "CurrentLevel";
    public const string CurrentBunchedLevel = "CurrentBunchedLevel";
    public const string CollectedLettersCount = "CollectedLettersCount";
    public const string letterCollected = "letterCollected";

    /// <summary>
    /// The first two keys are prefixes: CueBallSkins appends the skin ID, so skin 3's ownership is
    /// saved under "CueBallSkinOwned3".
    /// </summary>
    public const string CueBallSkinOwned = "CueBallSkinOwned";
    public const string CueBallSkinCostCurrentValue = "CueBallSkinCostCurrentValue";
    /// <summary>
    /// Holds the selected skin ID, which is 1-based. CueBallSkins reads 1 when nothing has been
    /// saved.
    /// </summary>
    public const string CurrentCueBallSkin = "CurrentCueBallSkin";

    public const string SkipLevelTimerKey = "SkipLevelTimerKey";

    public const int canvasWidth = 640;
    public const double initialPlayerCash = 1000;

    public const int MaxLevels = 150;

    public const int FirstBossLevelIndex = 4;
    public const int HurdleBossLevelIndex = 3;

    public const int maxGems = 20;

    public const int maxHurdles = 20;

    /// <summary>
    /// Reads through DatabaseManager on every access and falls back to 15 when nothing is saved.
    /// The setter saves immediately.
    /// </summary>
    public static float SkipLevelTimer
    {
        get
        {
            return DatabaseManager.GetFloat(SkipLevelTimerKey, 15f);
        }
        set
        {
            DatabaseManager.SetFloat(SkipLevelTimerKey, value);
        }
    }

    /// <summary>
    /// One shared WaitForSeconds, so coroutines can yield it repeatedly without allocating a new
    /// one each time.
    /// </summary>
    public static WaitForSeconds GemActiveWait = new WaitForSeconds(0.5f);
}
