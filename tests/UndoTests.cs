using UnityEngine;
using Xunit;

public class UndoTests : SceneTest
{
    [Fact]
    public void UndoRebuildsPottedBallOnItsCell()
    {
        StartPlay();
        SolveStage();
        Player.Swipe(Direction.Up);
        Player.Wait(1f);
        // '+' is read as '.' so that only the ball on the cell is compared.
        Assert.Equal(".....", Row(2).Replace('+', '.'));

        Assert.True(Player.Tap("undo"));
        Player.Wait(1f);

        Assert.Equal("..o..", Row(2).Replace('+', '.'));
        Assert.Equal("..C..", Row(4));
    }

    [Fact]
    public void ResetRewindsEveryMoveOfTheStage()
    {
        StartPlay();
        PlayToStage(4);
        string[] start = { Row(0), Row(2), Row(3) };
        Player.Swipe(Direction.Right);
        Player.Wait(1f);
        Player.Swipe(Direction.Down);
        Player.Wait(1f);

        // Reset must rewind both moves of this stage, leaving nothing to reset.
        Assert.True(Player.Tap("reset"));
        Player.Wait(1f);

        Assert.Equal(start, new[] { Row(0), Row(2), Row(3) });
        Assert.False(GamePlayController.Instance.ballController.CanResetMove());
    }

    [Fact]
    public void BackOnMainMenuOpensQuitPromptThenClosesIt()
    {
        QuitViewController quit = Player.Scene.GameRefs.viewRefs.QuitViewController;

        // Back toggles the quit prompt on the main menu; closing it leaves the start button in
        // place. Yes on the prompt must request quit.
        Player.Back();
        Assert.True(quit.IsOpen());
        Player.Back();
        Assert.False(quit.IsOpen());
        Assert.NotNull(Player.FindButton("start"));

        Player.Back();
        Assert.True(Player.Tap("quit yes"));
        Assert.True(Application.IsQuitRequested);
    }

    [Fact]
    public void BackInPlayUndoesLastMove()
    {
        StartPlay();
        SolveStage();
        Player.Swipe(Direction.Up);
        Player.Wait(1f);

        // Back during play acts as undo.
        Player.Back();
        Player.Wait(1f);

        Assert.Equal("..o..", Row(2).Replace('+', '.'));
    }

    [Fact]
    public void BackWithLevelCompleteOpenStartsNextLevel()
    {
        StartPlay();
        for (int stage = 1; stage <= GameConstants.stagesPerLevel; stage++)
        {
            SolveStage();
        }
        Player.Wait(2f);
        Assert.NotNull(Player.FindButton("continue"));

        // With the level-complete view open, Back acts as Continue and must not open the quit
        // prompt.
        Player.Back();
        Player.Wait(1f);

        Assert.Null(Player.FindButton("continue"));
        Assert.False(Player.Scene.GameRefs.viewRefs.QuitViewController.IsOpen());
        Assert.Equal(2, GamePlayData.CurrenLevelModel.levelId);
        Assert.Equal(1, GamePlayData.CurrentStage);
    }
}
