using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkipLevelTests : SceneTest
{
    [Fact]
    public void SkipButtonAfterTimerPlaysStageSolution()
    {
        StartPlay();
        SolveStage();
        // The skip button is hidden until SkipLevelTimer has run. Tapping it solves stage 2, so
        // stage 3 is current.
        Assert.Null(Player.FindButton("skip"));

        Player.Wait(GameConstants.SkipLevelTimer);
        Assert.True(Player.Tap("skip"));
        Player.Wait(3f);

        Assert.Equal(3, GamePlayData.CurrentStage);
    }

    [Fact]
    public void NoSkipButtonWhileSkipSwitchIsOff()
    {
        // With the switch off, the button must not appear even after the timer has run out.
        MSPluginManager.Instance.IsSkipLevelOn = false;
        StartPlay();

        Player.Wait(GameConstants.SkipLevelTimer + 1f);

        Assert.Null(Player.FindButton("skip"));
    }

    [Fact]
    public void EveryShippedStageIsSolvedByItsOwnDirections()
    {
        GameDataFile data = JsonUtility.FromJson<GameDataFile>(Resources.Load<TextAsset>("GameData").text);
        Dictionary<LevelDataType, int> left = new Dictionary<LevelDataType, int>
        {
            { LevelDataType.Simple, data.simpleLevels.Count },
            { LevelDataType.Boss, data.bossLevels.Count },
            { LevelDataType.Bonus, data.bonusLevels.Count }
        };

        // Levels are walked from 1 upward. A level is played only while its type has stages left
        // in its list, and each level uses stagesPerLevel entries. The loop ends when all three
        // lists are used up.
        for (int level = 1; left[LevelDataType.Simple] > 0 || left[LevelDataType.Boss] > 0 || left[LevelDataType.Bonus] > 0; level++)
        {
            LevelDataType type = LevelController.GetLevelDataType(level);
            if (left[type] <= 0)
            {
                continue;
            }
            StartAtLevel(level);
            for (int stage = 1; stage <= GameConstants.stagesPerLevel; stage++)
            {
                Assert.Equal(stage, GamePlayData.CurrentStage);
                SolveStage();
            }
            Assert.Equal(level + 1, DatabaseManager.GetInt(GameConstants.CurrentLevel, 1));
            left[type] -= GameConstants.stagesPerLevel;
        }
    }
}
