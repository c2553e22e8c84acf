using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh scene with no saved prefs and no listeners left from the last one.
/// </summary>
public abstract class SceneTest
{
    protected Player Player;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "pool-tests-playerprefs.json"));
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        StartScene();
    }

    /// <summary>
    /// Builds the scene again, as a restart of the game, keeping the saved prefs.
    /// </summary>
    protected void StartScene(int width = 1080, int height = 1920)
    {
        Engine.Reset();
        Screen.SetResolution(width, height, true);
        foreach (FieldInfo field in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(null, null);
            }
        }
        Player = new Player(Scene.Build());
        Player.Wait(0.5f);
    }

    protected void StartPlay()
    {
        Assert.True(Player.Tap("start"));
        Player.Wait(1f);
    }

    protected void StartAtLevel(int level)
    {
        DatabaseManager.SetInt(GameConstants.CurrentLevel, level);
        StartScene();
        StartPlay();
    }

    /// <summary>
    /// Solves the stages before the given one.
    /// </summary>
    protected void PlayToStage(int stage)
    {
        while (GamePlayData.CurrentStage < stage)
        {
            SolveStage();
        }
    }

    /// <summary>
    /// Plays the stage's own solution, a swipe a second, and waits for the next stage to come in.
    /// </summary>
    protected void SolveStage()
    {
        foreach (int direction in GamePlayData.CurrenLevelModel.ballPotDirectionList)
        {
            Player.Swipe((Direction)direction);
            Player.Wait(1f);
        }
        Player.Wait(1f);
    }

    protected string Row(int row)
    {
        char[,] board = Player.Board();
        char[] cells = new char[board.GetLength(1)];
        for (int c = 0; c < cells.Length; c++)
        {
            cells[c] = board[row, c];
        }
        return new string(cells);
    }
}
