/*
 * LevelController is checked in two ways: the static mapping from level number to level type, and
 * a controller filled by hand with seven boss models. That controller loads the saved current
 * level and steps through the models as LevelCompleted is called.
 */
using System.Collections.Generic;
using Xunit;

public class LevelControllerTests : SceneTest
{
    [Theory]
    [InlineData(1, LevelDataType.Simple)]
    [InlineData(4, LevelDataType.Boss)]
    [InlineData(5, LevelDataType.Bonus)]
    public void BossAndBonusLevelsFollowTheirIndexes(int level, LevelDataType type)
    {
        Assert.Equal(type, LevelController.GetLevelDataType(level));
    }

    [Fact]
    public void StagesOfATypeStartAgainAtTopOfTheirList()
    {
        LevelController controller = new LevelController();
        List<LevelModel> boss = new List<LevelModel>();
        for (int i = 0; i < 7; i++)
        {
            boss.Add(new LevelModel { tableId = i });
            controller.AddLevelData(boss[i], LevelDataType.Boss);
        }
        DatabaseManager.SetInt(GameConstants.CurrentLevel, 9);

        // With saved level 9 the load picks boss[5]. Two LevelCompleted calls step to boss[6] and
        // then wrap to boss[0], and only the fifth call returns true and raises the saved level to
        // 10.
        controller.LoadData();

        Assert.Same(boss[5], GamePlayData.CurrenLevelModel);
        Assert.Equal(9, GamePlayData.CurrenLevelModel.levelId);
        Assert.False(controller.LevelCompleted());
        Assert.Same(boss[6], controller.CurrentLevelModel);
        Assert.False(controller.LevelCompleted());
        Assert.Same(boss[0], GamePlayData.CurrenLevelModel);
        controller.LevelCompleted();
        controller.LevelCompleted();
        Assert.True(controller.LevelCompleted());
        Assert.Equal(10, DatabaseManager.GetInt(GameConstants.CurrentLevel, 1));
    }
}
