/*
 * Level 1 is played end to end: each test taps start, reaches a stage through SolveStage or
 * PlayToStage, swipes, and waits for the animation to finish. It then checks board rows, the gem
 * count and its text, the last one-shot sound, stage indicators, released balls, or the
 * level-complete flow. The last test also rebuilds the scene with StartScene to confirm that the
 * level and gems saved in prefs are reloaded.
 */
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
        // The starting gem count is read after stage 1 is solved, so only the stage 2 swipe is
        // measured.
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
        PlayToStage(3);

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
        PlayToStage(4);
        Assert.Equal("..Co.", Row(0));

        // The 'o' at column 3 slides one cell to the edge at column 4, and the stage stays at 4,
        // so nothing was potted.
        Player.Swipe(Direction.Right);
        Player.Wait(1f);

        Assert.Equal("..C.o", Row(0));
        Assert.Equal(4, GamePlayData.CurrentStage);
    }

    [Fact]
    public void NoBallInLineBouncesCueBallBack()
    {
        StartPlay();
        PlayToStage(4);

        Player.Swipe(Direction.Left);
        Player.Wait(1f);

        // Nothing lies to the left of the C, so the row is unchanged and WrongMove is the last
        // sound played.
        Assert.Equal("..Co.", Row(0));
        Assert.Equal("WrongMove", Sfx.LastOneShot.name);
    }

    [Fact]
    public void PottedBallGoesToDispenserUntilItIsHidden()
    {
        StartPlay();
        PlayToStage(2);
        Player.Swipe(Direction.Up);
        Player.Wait(1f);

        // Exactly one ball is released after the pot, and it is placed at the left pocket's pot
        // position.
        BallRefs released = Assert.Single(ReleasedBalls());
        Assert.Equal(GamePlayData.CurrentTableRefs.leftPocketPotPosition.position, released.transform.position);

        Player.Swipe(Direction.Left);
        Player.Wait(2f);
        // With the rods hidden by ShowDispenser(false), the next pot must leave no ball released.
        GamePlayController.Instance.ShowDispenser(false);
        Assert.False(GamePlayData.CurrentTableRefs.rods.activeSelf);
        Player.Swipe(Direction.Up);
        Player.Wait(1f);

        Assert.Empty(ReleasedBalls());
    }

    /// <summary>
    /// The iterator runs lazily, so each call rechecks the container; a ball counts as released
    /// when its Rigidbody is not kinematic.
    /// </summary>
    private System.Collections.Generic.IEnumerable<BallRefs> ReleasedBalls()
    {
        Transform balls = Player.Scene.GameRefs.gameControllerRefs.ballContrainer;
        for (int i = 0; i < balls.childCount; i++)
        {
            BallRefs ball = balls.GetChild(i).GetComponent<BallRefs>();
            if (!ball.ballRB.isKinematic)
            {
                yield return ball;
            }
        }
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
        Assert.False(Player.Scene.GameRefs.gamePlayViewRefs.m_Hand.activeInHierarchy);

        // StartScene keeps the prefs, so the second start must come back at level 2 with the gems
        // saved at the end of level 1.
        StartScene();
        StartPlay();
        Assert.Equal(2, GamePlayData.CurrenLevelModel.levelId);
        Assert.Equal(savedGems, PlayerData.GemsCount);
    }
}
