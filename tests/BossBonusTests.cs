/*
 * Boss and bonus play is checked at levels 4 and 5, reached through StartAtLevel. Two tests swipe
 * through Player and read board rows and gem counts, and two call GamePlayController.Instance
 * directly. One of these reaches the private GetBallsInLine method and the fields it sets by
 * reflection, so renaming any of them breaks that test at run time.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossBonusTests : SceneTest
{
    [Fact]
    public void HurdleStopsBallOnLastFreeCellBeforeIt()
    {
        StartAtLevel(4);
        Assert.Equal("Co.#..", Row(1));

        // From "Co.#.." a right swipe moves the 'o' from column 1 to column 2, where it stops
        // against the '#' at column 3; three balls remaining means nothing was potted.
        Player.Swipe(Direction.Right);
        Player.Wait(1f);

        Assert.Equal("C.o#..", Row(1));
        Assert.Equal(3, CountBalls());
    }

    [Fact]
    public void BonusShotCollectsGemsOnCellsCueBallCrosses()
    {
        StartAtLevel(5);
        Assert.Equal("o*...", Row(3));
        Assert.Equal("**...", Row(4));
        int gems = PlayerData.GemsCount;

        // Column 1 holds '*' in rows 4 and 3. After the upward swipe the C sits at row 3, column 1
        // and both stars are gone, which is why the gem count rises by exactly 2.
        Player.Swipe(Direction.Up);
        Player.Wait(1f);

        Assert.Equal(gems + 2, PlayerData.GemsCount);
        Assert.Equal("oC...", Row(3));
        Assert.Equal("*....", Row(4));

        Player.Swipe(Direction.Left);
        Player.Wait(2f);
        PlayToStage(4);
        Transform gemsContainer = Player.Scene.GameRefs.gameControllerRefs.bonusGemsContainer;
        for (int i = 0; i < gemsContainer.childCount; i++)
        {
            Transform gem = gemsContainer.GetChild(i);
            if (gem.gameObject.activeSelf)
            {
                Assert.Equal(Vector3.one, gem.localScale);
            }
        }
    }

    [Fact]
    public void IndexesBetweenBallsCoverEachBranchAndStopAtHurdle()
    {
        StartAtLevel(4);

        // Assert.Equal on lists compares element by element, so these asserts check the order of
        // the returned cells as well as which cells come back.
        List<int> cells = GamePlayController.Instance.GetAllIndexesBetweenBalls(35, new List<int> { 33, 4, 11, 28 });

        Assert.Equal(new List<int> { 34, 10, 16, 22, 28, 4 }, cells);
        Assert.Equal(new List<int> { 28 }, GamePlayController.Instance.GetAllIndexesBetweenBalls(27, new List<int> { 29 }));
        Assert.Equal(new List<int> { 27, 21 }, GamePlayController.Instance.GetAllIndexesBetweenBalls(15, new List<int> { 33 }));
    }

    [Fact]
    public void BallsInLineCountFreeCellsUpToHurdle()
    {
        StartAtLevel(4);
        GamePlayController controller = GamePlayController.Instance;
        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;

        object balls = typeof(GamePlayController).GetMethod("GetBallsInLine", flags).Invoke(controller, new object[] { new List<int> { 8, 14, 20, 26, 32 } });

        Assert.Equal(new List<int> { 14 }, balls);
        // GetValue returns a boxed value that is compared with object equality, so these asserts
        // pass only while the fields stay int and bool.
        Assert.Equal(3, typeof(GamePlayController).GetField("moveablePointsCount", flags).GetValue(controller));
        Assert.Equal(1, typeof(GamePlayController).GetField("potPointsCount", flags).GetValue(controller));
        Assert.Equal(true, typeof(GamePlayController).GetField("isHurdleAhead", flags).GetValue(controller));
    }

    private int CountBalls()
    {
        int count = 0;
        foreach (char cell in Player.Board())
        {
            count += cell == 'o' ? 1 : 0;
        }
        return count;
    }
}
