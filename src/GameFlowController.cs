/*
 * Start runs the boot sequence once. It parses the JSON data, restores the saved gems and sound
 * state, and feeds zones, skins, tables, hurdles and the three level lists into their singleton
 * controllers. Each controller is opened or initialized before its data is added, and is finished
 * (LoadingCompleted, LoadData) only after all of it is in. Only then is the main menu opened.
 */
using UnityEngine;

/// <summary>
/// Starts the game: loads the saved state and the data, sets the controllers going and opens the
/// main menu. The back key is turned into the back button event here.
/// </summary>
public class GameFlowController : Singleton<GameFlowController>
{
    public ViewController ViewController { get; private set; }

    void Start()
    {
        // Resources.Load returns null when there is no GameData text asset; reading .text then
        // throws and stops the rest of Start.
        GameDataFile data = JsonUtility.FromJson<GameDataFile>(Resources.Load<TextAsset>("GameData").text);

        // Setting GemsCount fires the gem count event, so listeners that are already subscribed
        // receive the saved value, or 0 when nothing is saved.
        PlayerData.GemsCount = DatabaseManager.GetInt(GameConstants.GemsCount, 0);
        Singleton<SoundController>.Instance.Initialize();
        Singleton<SoundController>.Instance.LoadState();

        Singleton<ZoningController>.Instance.Open();
        foreach (ZoningData zone in data.zones)
        {
            Singleton<ZoningController>.Instance.AddZoningData(zone);
        }

        Singleton<CueBallSkins>.Instance.Open();
        foreach (CueBallSkinData skin in data.skins)
        {
            Singleton<CueBallSkins>.Instance.AddData(skin);
        }
        Singleton<CueBallSkins>.Instance.LoadingCompleted();

        GamePlayController gamePlayController = Singleton<GamePlayController>.Instance;
        gamePlayController.Initialize();
        data.tables.ForEach(gamePlayController.AddTableData);
        data.hurdles.ForEach(gamePlayController.AddHurdleModel);
        data.simpleLevels.ForEach(level => gamePlayController.AddLevelData(level, LevelDataType.Simple));
        data.bossLevels.ForEach(level => gamePlayController.AddLevelData(level, LevelDataType.Boss));
        data.bonusLevels.ForEach(level => gamePlayController.AddLevelData(level, LevelDataType.Bonus));
        gamePlayController.LoadData();

        // ViewController is created only after all data is loaded, so any caller that reads it
        // before this Start has run sees null.
        ViewController = new ViewController();
        ViewController.OpenView(Views.MainMenu);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EventManager.DoFireBackButtonPressedEvent();
        }
    }
}
