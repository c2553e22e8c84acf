using System.Collections.Generic;

/// <summary>
/// Keeps the stages of each level type and hands out the saved level's stages. Level N is a boss
/// level where N = FirstBossLevelIndex + k * BossLevelIndex, a bonus level where N =
/// FirstBonusLevelIndex + k * BonusLevelIndex, else simple. A level takes the next stagesPerLevel
/// stages of its type, starting again at the top when the list runs out.
/// </summary>
public class LevelController
{
    private Dictionary<LevelDataType, List<LevelModel>> m_LevelData;
    private List<LevelModel> m_CurrentStages;
    private int m_CurrentLevel;

    public LevelController()
    {
        m_LevelData = new Dictionary<LevelDataType, List<LevelModel>>();
        m_LevelData.Add(LevelDataType.Simple, new List<LevelModel>());
        m_LevelData.Add(LevelDataType.Boss, new List<LevelModel>());
        m_LevelData.Add(LevelDataType.Bonus, new List<LevelModel>());
        m_CurrentStages = new List<LevelModel>();
    }

    public LevelModel CurrentLevelModel
    {
        get { return m_CurrentStages[GamePlayData.CurrentStage - 1]; }
    }

    public void AddLevelData(LevelModel levelModel, LevelDataType dataType)
    {
        m_LevelData[dataType].Add(levelModel);
    }

    /// <summary>
    /// Makes stage 1 of the saved level current.
    /// </summary>
    public void LoadData()
    {
        m_CurrentLevel = DatabaseManager.GetInt(GameConstants.CurrentLevel, 1);
        LevelDataType dataType = GetLevelDataType(m_CurrentLevel);
        List<LevelModel> stages = m_LevelData[dataType];

        int levelsBefore = 0;
        for (int level = 1; level < m_CurrentLevel; level++)
        {
            if (GetLevelDataType(level) == dataType)
            {
                levelsBefore++;
            }
        }

        m_CurrentStages.Clear();
        for (int i = 0; i < GameConstants.stagesPerLevel; i++)
        {
            LevelModel stage = stages[(levelsBefore * GameConstants.stagesPerLevel + i) % stages.Count];
            stage.levelId = m_CurrentLevel;
            m_CurrentStages.Add(stage);
        }

        GamePlayData.CurrentStage = 1;
        GamePlayData.CurrenLevelModel = CurrentLevelModel;
    }

    /// <summary>
    /// Moves to the next stage and returns false, or after the last stage saves the next level and
    /// returns true.
    /// </summary>
    public bool LevelCompleted()
    {
        if (GamePlayData.CurrentStage < GameConstants.stagesPerLevel)
        {
            GamePlayData.CurrentStage++;
            GamePlayData.CurrenLevelModel = CurrentLevelModel;
            return false;
        }

        DatabaseManager.SetInt(GameConstants.CurrentLevel, m_CurrentLevel + 1);
        return true;
    }

    public static LevelDataType GetLevelDataType(int level)
    {
        if (level >= GameConstants.FirstBossLevelIndex && (level - GameConstants.FirstBossLevelIndex) % GameConstants.BossLevelIndex == 0)
        {
            return LevelDataType.Boss;
        }
        if (level >= GameConstants.FirstBonusLevelIndex && (level - GameConstants.FirstBonusLevelIndex) % GameConstants.BonusLevelIndex == 0)
        {
            return LevelDataType.Bonus;
        }
        return LevelDataType.Simple;
    }
}
