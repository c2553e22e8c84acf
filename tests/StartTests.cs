using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void StartOpensMainMenuAndTapLaysOutLevelOne()
    {
        // The game must open on the start view and then lay out level 1, stage 1, with the hand
        // hint showing.
        Assert.StartsWith("views: start", Player.State());

        StartPlay();

        Assert.Null(Player.FindButton("start"));
        Assert.Equal(1, GamePlayData.CurrenLevelModel.levelId);
        Assert.Equal(1, GamePlayData.CurrentStage);
        Assert.Equal("..o..", Row(2));
        Assert.Equal("..C..", Row(4));
        Assert.Equal("LEVEL 1", Player.Scene.GameRefs.gamePlayViewRefs.m_LevelText.text);
        Assert.True(Player.Scene.GameRefs.gamePlayViewRefs.gameObject.activeSelf);
        Assert.True(Player.Scene.GameRefs.gamePlayViewRefs.m_Hand.activeInHierarchy);
    }
}
