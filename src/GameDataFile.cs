/*
 * GameFlowController.Start fills this with JsonUtility from the GameData text asset, matching each
 * list to the JSON field of the same name.
 */
using System.Collections.Generic;

/// <summary>
/// The contents of Resources/GameData.json.
/// </summary>
public class GameDataFile
{
    public List<TableModel> tables;
    public List<LevelModel> simpleLevels;
    public List<LevelModel> bossLevels;
    public List<LevelModel> bonusLevels;
    public List<HurdleModel> hurdles;
    public List<ZoningData> zones;
    public List<CueBallSkinData> skins;
}
