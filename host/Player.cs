// Plays the engine's part: runs frames, feeds touches, taps and keys as a player would, and reads
// back what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
    /// <summary>
    /// Length of one engine step in seconds; every input helper below advances one frame of this
    /// length.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public readonly Scene Scene;

    public Player(Scene scene)
    {
        Scene = scene;
    }

    /// <summary>
    /// Steps the engine in whole frames: seconds divided by FrameTime, rounded to the nearest
    /// count, so 1 s is 60 steps and anything under half a frame, or negative, runs none. The loop
    /// also ends early once a quit is requested.
    /// </summary>
    public void Wait(float seconds)
    {
        for (int frame = 0; frame < (int)Math.Round(seconds / FrameTime) && !Application.IsQuitRequested; frame++)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>
    /// A 200 px drag from the middle of the screen, one touch phase a frame.
    /// </summary>
    public void Swipe(Direction direction)
    {
        // Direction.None, like any value not matched above, falls through to a rightward drag.
        Vector2 step = direction == Direction.Up ? Vector2.up : direction == Direction.Down ? Vector2.down : direction == Direction.Left ? Vector2.left : Vector2.right;
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Touch(start, TouchPhase.Began);
        // Began, four Moved touches at 50, 100, 150 and 200 px, then Ended at 200 px: six frames
        // in all.
        for (int i = 1; i <= 4; i++)
        {
            Touch(start + step * (50f * i), TouchPhase.Moved);
        }
        Touch(start + step * 200f, TouchPhase.Ended);
    }

    public void Touch(Vector2 position, TouchPhase phase)
    {
        // One touch is handed to the engine and one frame is stepped, so each phase gets its own
        // frame.
        Input.SetTouches(new Touch { position = position, phase = phase });
        Engine.Step(FrameTime);
    }

    public void Back()
    {
        // The press is followed by one frame so the game sees it before the next command.
        Input.PressKey(KeyCode.Escape);
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// Clicks the shown button of that name ("card N" is the shop's N-th card); false when none is shown.
    /// </summary>
    public bool Tap(string name)
    {
        Button button = FindButton(name);
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// Returns the first Button the player could hit, or null; Tap relies on null to report that
    /// nothing is shown.
    /// </summary>
    public Button FindButton(string name)
    {
        if (name.StartsWith("card "))
        {
            CueBallSkinsViewRefs shop = UnityEngine.Object.FindObjectOfType<CueBallSkinsViewRefs>();
            // Cards are counted from 1, so "card 1" is child 0. Text after the prefix that is not
            // an integer makes int.Parse throw rather than return null.
            int index = int.Parse(name.Substring(5)) - 1;
            if (shop == null || index < 0 || index >= shop.m_CueBallCardsContainer.childCount)
            {
                return null;
            }
            return shop.m_CueBallCardsContainer.GetChild(index).GetComponent<Button>();
        }
        // Names are compared after dropping "(Clone)", so "continue(Clone)" answers to "continue";
        // buttons not active in hierarchy, such as templates under the inactive Prefabs root,
        // never match. When two shown buttons share a name, the first in Descendants order wins.
        return Descendants().Select(t => t.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy && b.name.Replace("(Clone)", "") == name);
    }

    public bool IsShown(GameObject obj)
    {
        return obj != null && obj.activeInHierarchy;
    }

    private IEnumerable<Transform> Descendants()
    {
        // Lazy depth-first walk, parents before children. The stack is filled in list order, so
        // the last root comes out first; children are pushed in reverse so siblings come out first
        // to last. Inactive objects are walked too.
        Stack<Transform> open = new Stack<Transform>(Scene.Roots);
        while (open.Count > 0)
        {
            Transform t = open.Pop();
            yield return t;
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                open.Push(t.GetChild(i));
            }
        }
    }

    /// <summary>
    /// The board as the scene's objects stand: C cue ball, o ball, # hurdle, * gem, + lit tile, . cell; the
    /// border shows open pockets as O.
    /// </summary>
    public char[,] Board()
    {
        LevelModel level = GamePlayData.CurrenLevelModel;
        char[,] board = new char[level.rows, level.columns];
        for (int r = 0; r < level.rows; r++)
        {
            for (int c = 0; c < level.columns; c++)
            {
                board[r, c] = '.';
            }
        }
        GameControllerRefs refs = Scene.GameRefs.gameControllerRefs;
        // Layers are written in this order and each overwrites the last, so a ball on a lit tile
        // shows o and the cue ball beats everything.
        Mark(board, refs.TilesContainer, '+', t => t.GetComponent<SpriteRenderer>().color.a > 0);
        Mark(board, refs.hurdlesContainer, '#', t => true);
        Mark(board, refs.bonusGemsContainer, '*', t => t.GetComponent<GemEventHandler>() != null);
        // A ball counts only while its x scale exceeds 0.5 and it sits above y = -0.5; a shrunk or
        // sunk ball leaves its cell as whatever was marked before.
        Mark(board, refs.ballContrainer, 'o', t => t.localScale.x > 0.5f && t.localPosition.y > -0.5f && t.gameObject != refs.cueBall);
        Mark(board, refs.ballContrainer, 'C', t => t.gameObject == refs.cueBall);
        return board;
    }

    private static void Mark(char[,] board, Transform container, char mark, Func<Transform, bool> counts)
    {
        for (int i = 0; i < container.childCount; i++)
        {
            Transform t = container.GetChild(i);
            // Cells are one unit apart: row is the negated z, column is x, both rounded, so a
            // child at local (3, 0, -2) lands in row 2, column 3. Positions off the board are
            // skipped rather than thrown on.
            int row = (int)Math.Round(-t.localPosition.z);
            int column = (int)Math.Round(t.localPosition.x);
            if (t.gameObject.activeSelf && counts(t) && row >= 0 && row < board.GetLength(0) && column >= 0 && column < board.GetLength(1))
            {
                board[row, column] = mark;
            }
        }
    }

    public string State()
    {
        StringBuilder text = new StringBuilder();
        GamePlayViewRefs hud = Scene.GameRefs.gamePlayViewRefs;
        ViewRefs views = Scene.GameRefs.viewRefs;

        List<string> open = new List<string>();
        // Only direct children of the view container are listed; the quit prompt sits outside it
        // and is added separately.
        for (int i = 0; i < views.viewContainer.childCount; i++)
        {
            GameObject view = views.viewContainer.GetChild(i).gameObject;
            if (view.activeSelf)
            {
                open.Add(view.name.Replace("(Clone)", ""));
            }
        }
        if (views.QuitViewController.IsOpen())
        {
            open.Add("quit prompt");
        }
        text.AppendLine("views: " + (open.Count == 0 ? "none" : string.Join(", ", open)));

        if (IsShown(hud.gameObject))
        {
            // One character per stage slot: x played, o current, . next, space when none is shown;
            // played wins over current, current over next.
            string dots = new string(Enumerable.Range(0, Scene.StagesShown).Select(i => IsShown(hud.playedStageState[i]) ? 'x' : IsShown(hud.currentStageState[i]) ? 'o' : IsShown(hud.nextStageState[i]) ? '.' : ' ').ToArray());
            text.AppendLine("hud: " + hud.m_LevelText.text + (IsShown(hud.levelProgressContainer.gameObject) ? " [" + dots + "]" : "") + "  gems " + hud.gemsText.text);
            string[] names = { "undo", "reset", "skip", "warning", "hand", "boss banner", "bonus banner" };
            // Paired with names by index, so both arrays must stay in step; the button printed as
            // reset is the HUD's m_RedoButton.
            GameObject[] objects = { hud.m_UndoButton, hud.m_RedoButton, hud.skipLevelParent, hud.warningContainer, hud.m_Hand, hud.bossLevelObject, hud.bonusLevelObject };
            text.AppendLine("shown: " + string.Join(" ", names.Where((n, i) => IsShown(objects[i]))));
        }
        else
        {
            text.AppendLine("hud: hidden  gems " + hud.gemsText.text);
        }

        if (GamePlayData.CurrenLevelModel != null)
        {
            LevelModel level = GamePlayData.CurrenLevelModel;
            // Balls left counts o cells, so two balls rounded into one cell count once and the cue
            // ball never counts.
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "level {0} stage {1} ({2}, table {3}), balls left {4}", level.levelId, GamePlayData.CurrentStage, level.levelType, level.tableId, Board().Cast<char>().Count(c => c == 'o')));
            text.Append(BoardText());
        }

        Color background = Scene.MainCamera.backgroundColor;
        Color turf = Scene.Zoning.m_TableTruffMaterials[0].GetColor("_Color");
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera fov {0:0.0} z {1:0.00}, ui fov {2:0.0}, background {3}, turf {4}", Scene.MainCamera.fieldOfView, Scene.MainCamera.transform.position.z, Scene.UICamera.fieldOfView, ColorText(background), ColorText(turf)));
        if (IsShown(Scene.Cursor.gameObject))
        {
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "cursor at ({0:0}, {1:0})", Scene.Cursor.transform.position.x, Scene.Cursor.transform.position.y));
        }
        AudioSource music = Scene.GameRefs.soundRefs.bgMusicAudioSource;
        text.AppendLine("music: " + (music.isPlaying ? "playing " + music.clip.name : "stopped") + ", bottom buttons lifted " + hud.bottomButtonContainer.offsetMin.y.ToString(CultureInfo.InvariantCulture) + ", cue ball " + Scene.CueBallMaterial.GetTexture("_MainTex").name);

        // The shop line appears only while a CueBallSkinsViewRefs object is found; buy, use and
        // close are listed only when FindButton finds them shown.
        CueBallSkinsViewRefs shop = UnityEngine.Object.FindObjectOfType<CueBallSkinsViewRefs>();
        if (shop != null)
        {
            text.AppendLine("shop: preview " + shop.m_ShowcaseBall.m_Materials[0].GetTexture("_MainTex").name + " " + shop.m_ShowcaseBall.m_Materials[0].shader.name + ", price " + shop.m_PriceText.text + ", buttons: " + string.Join(" ", new[] { "buy", "use", "close" }.Where(n => FindButton(n) != null)) + (IsShown(shop.m_UsingPanel.gameObject) ? ", in use" : "") + (IsShown(shop.m_FloaterText.gameObject) ? ", not enough gems" : ""));
            for (int i = 0; i < shop.m_CueBallCardsContainer.childCount; i++)
            {
                CueBallSkinsCardViewRefs card = shop.m_CueBallCardsContainer.GetChild(i).GetComponent<CueBallSkinsCardViewRefs>();
                text.AppendLine(string.Format("  card {0}: {1}{2}{3}", i + 1, card.m_LockedState.activeSelf ? "locked " + card.m_CostText.text : "owned", card.m_Tick.activeSelf ? ", in use" : "", card.m_SelectedState.activeSelf ? ", selected" : ""));
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// Each cell takes two characters and each row is led by a space, its left pocket and a space,
    /// so the top and bottom pocket lines start with three spaces to sit over their columns.
    /// </summary>
    private string BoardText()
    {
        char[,] board = Board();
        TableRefs table = GamePlayData.CurrentTableRefs;
        bool bonus = GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus;
        // A pocket prints as O only when its object is active and the level is not a bonus level;
        // bonus levels get a blank border.
        Func<GameObject[], int, char> pocket = (pockets, i) => !bonus && pockets[i].activeSelf ? 'O' : ' ';
        StringBuilder text = new StringBuilder();
        int rows = board.GetLength(0);
        int columns = board.GetLength(1);
        text.AppendLine("   " + string.Concat(Enumerable.Range(0, columns).Select(c => pocket(table.upPockets, c) + " ")));
        for (int r = 0; r < rows; r++)
        {
            text.Append(" " + pocket(table.leftPockets, r) + " ");
            for (int c = 0; c < columns; c++)
            {
                text.Append(board[r, c] + " ");
            }
            text.AppendLine(pocket(table.rightPockets, r).ToString());
        }
        text.AppendLine("   " + string.Concat(Enumerable.Range(0, columns).Select(c => pocket(table.downPockets, c) + " ")));
        return text.ToString();
    }

    private static string ColorText(Color color)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", color.r, color.g, color.b);
    }
}
