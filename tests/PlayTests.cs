using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
    private AudioSource Sfx
    {
        get { return Player.Scene.GameRefs.soundRefs.sfxAudioSource; }
    }

    [Fact]
    public void SwipeAtOpenPocketPotsFarthestBallAndCoinRaisesGems()
    {
        StartPlay();
        SolveStage();
        int gems = PlayerData.GemsCount;

        Player.Swipe(Direction.Up);
        Player.Wait(1.5f);

        Assert.Equal(".....", Row(2));
        Assert.Equal("o+C..", Row(3));
        Assert.Equal(gems + 1, PlayerData.GemsCount);
        Assert.Equal((gems + 1).ToString(), Player.Scene.GameRefs.gamePlayViewRefs.gemsText.text);
        Assert.Equal("BallPot", Sfx.LastOneShot.name);
    }

    [Fact]
    public void BallsInLineShiftAsChain()
    {
        StartPlay();
        SolveStage();
        SolveStage();

        Player.Swipe(Direction.Up);
        Player.Wait(1f);

        Assert.Equal("+....", Row(0));
        Assert.Equal("o....", Row(1));
        Assert.Equal("C....", Row(3));
    }

    [Fact]
    public void ClosedPocketSlidesFarthestBallToEdge()
    {
        StartPlay();
        for (int stage = 1; stage < 4; stage++)
        {
            SolveStage();
        }
        Assert.Equal("..Co.", Row(0));

        Player.Swipe(Direction.Right);
        Player.Wait(1f);

        Assert.Equal("..C.o", Row(0));
        Assert.Equal(4, GamePlayData.CurrentStage);
    }

    [Fact]
    public void NoBallInLineBouncesCueBallBack()
    {
        StartPlay();
        for (int stage = 1; stage < 4; stage++)
        {
            SolveStage();
        }

        Player.Swipe(Direction.Left);
        Player.Wait(1f);

        Assert.Equal("..Co.", Row(0));
        Assert.Equal("WrongMove", Sfx.LastOneShot.name);
    }

    [Fact]
    public void LastBallPottedBringsInNextStage()
    {
        StartPlay();

        Player.Swipe(Direction.Up);
        Player.Wait(2f);

        Assert.Equal(2, GamePlayData.CurrentStage);
        Assert.True(Player.Scene.GameRefs.gamePlayViewRefs.currentStageState[1].activeInHierarchy);
        Assert.True(Player.Scene.GameRefs.gamePlayViewRefs.playedStageState[0].activeInHierarchy);
        Assert.Equal("..o..", Row(2));
        Assert.Equal("o.+..", Row(3));
        Assert.Equal("..C..", Row(4));
    }

    [Fact]
    public void LevelCompleteOpensViewAndContinueStartsNextLevelThatSurvivesRestart()
    {
        StartPlay();
        for (int stage = 1; stage <= GameConstants.stagesPerLevel; stage++)
        {
            SolveStage();
        }
        Player.Wait(2f);

        Assert.True(Player.Scene.GameRefs.confetti.isPlaying);
        Assert.Equal(1, GameData.CollectedLettersCount);
        Assert.Equal(2, DatabaseManager.GetInt(GameConstants.CurrentLevel, 1));
        int savedGems = DatabaseManager.GetInt(GameConstants.GemsCount, 0);
        Assert.True(savedGems > 0);

        Assert.True(Player.Tap("continue"));
        Player.Wait(1f);
        Assert.Equal(2, GamePlayData.CurrenLevelModel.levelId);
        Assert.Equal(1, GamePlayData.CurrentStage);
        Assert.Equal("LEVEL 2", Player.Scene.GameRefs.gamePlayViewRefs.m_LevelText.text);

        StartScene();
        StartPlay();
        Assert.Equal(2, GamePlayData.CurrenLevelModel.levelId);
        Assert.Equal(savedGems, PlayerData.GemsCount);
    }
}
