/*
 * Runs a ball-potting puzzle on a grid whose cells are numbered row by row (index = row * columns
 * + column), so a step up subtracts columns and a step right adds 1. Initialize builds the
 * sub-controllers and subscribes to EventManager. LoadLevel reads the current level, hurdles and
 * balls, then GameStart resets per-stage state, opens the view and sets the Start state, during
 * which Update reads input. A swipe event scans the cells in that direction, edits the shared
 * levelPattern list of ball cells and the cue index, and hands the pre-shot layout to
 * BallController to animate. A finished stage either ends the level or runs MoveToNextStage back
 * through LoadLevel and GameStart, while undo, reset and the rewarded-ad auto-play rewrite the
 * same shared state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayController : Singleton<GamePlayController>
{
    #region Variables
    /// <summary>
    /// Taken from the main camera in Initialize; SetCameraView searches the scene again if it is
    /// still null.
    /// </summary>
    VertMinusCameraFOV cameraSettings;

    public BallController ballController = null;

    InputController inputController = null;
    TableController tableController = null;
    GamePlayViewController gamePlayViewController = null;
    public LevelController levelController = null;
    AnalyticsController analyticsController = null;
    GemController gemController = null;
    HurdleController hurdleController = null;

    /// <summary>
    /// Start lets Update pass input and run the skip timer. End, set by GameOver, stops both, and
    /// so does AutoPlay, which also makes undo and reset ignore requests.
    /// </summary>
    public GameState gameState;
    bool giveReward;

    LevelModel currentLevelModel;

    /// <summary>
    /// Cells holding hurdles, taken from HurdleController in LoadLevel; every line walk below stops
    /// at the first of them.
    /// </summary>
    List<int> blockedIndexList;
    /// <summary>
    /// Cells that currently hold balls, the cue excluded. Shots remove and add entries in place,
    /// undo and reset replace the whole content, and an empty list means nothing is left to pot.
    /// </summary>
    List<int> levelPattern;

    GameRefs gameRefs;

    /// <summary>
    /// Nothing in this class assigns startIndex, so it stays 0, the first cell. endIndex is rows *
    /// columns, one past the last cell, so valid cells are 0 up to endIndex - 1.
    /// </summary>
    int startIndex;
    int endIndex;
    /// <summary>
    /// Copied into GamePlayData.CueBallIndex at every place it changes.
    /// </summary>
    int cueBallIndex;
    /// <summary>
    /// These flags and counts are outputs of the latest GetBallsInLine call.
    /// CheckAllPossibleDirections calls it too, so a tile-glow refresh overwrites them; PlayerSwipe
    /// reads them straight after its own call.
    /// </summary>
    bool isHurdleAhead;
    int moveablePointsCount = -1;
    int potPointsCount = -1;

    /// <summary>
    /// Filled by CheckAllPossibleDirections with the directions that can pot a ball; GameStart
    /// replaces it with a fresh instance each stage.
    /// </summary>
    BallMovementDirection possibleMoveDirection;

    /// <summary>
    /// True until the first shot that hits a ball; that shot reveals the state buttons.
    /// </summary>
    bool isFirstShot;
    #endregion

    #region Private Methods
    /// <summary>
    /// These WaitForSeconds objects are built once in Initialize and reused by the coroutines, so
    /// Initialize must run before any stage change, reset or auto-play.
    /// </summary>
    WaitForSeconds nextStageWait;
    float nextStageDelay = 0.05f;

    WaitForSeconds nextStageComingWait;
    float nextStageComingDelay = 0.73f;

    WaitForSeconds autoPlayMoveWait;
    float autoPlayMoveDelay = 0.3f;

    WaitForSeconds autoPlayResetWait;
    float autoPlayResetDelay = 0.2f;

    /// <summary>
    /// Handle of the running auto-play coroutine, kept so a second skip can stop the first before
    /// starting another.
    /// </summary>
    Coroutine autoPlayCR;

    /// <summary>
    /// Seconds spent in the Start state on this stage, reset in LoadLevel. Once canSkipLevel is
    /// true, because the button was shown or suppressed, the timer stops counting.
    /// </summary>
    float levelTimePassed = 0f;
    public bool canSkipLevel = false;

    /// <summary>
    /// Must run once before LoadData or LoadLevel, which use the controllers created here.
    /// UpdateGemTarget comes last because it reads the view controller and writes into the ball and
    /// gem controllers, so all three must exist by then.
    /// </summary>
    public void Initialize()
    {
        cameraSettings = Camera.main.GetComponent<VertMinusCameraFOV>();

        InitializeEvents();

        nextStageWait = new WaitForSeconds(nextStageDelay);
        nextStageComingWait = new WaitForSeconds(nextStageComingDelay);
        autoPlayMoveWait = new WaitForSeconds(autoPlayMoveDelay);
        autoPlayResetWait = new WaitForSeconds(autoPlayResetDelay);

        levelController = new LevelController();
        ballController = new BallController();
        tableController = new TableController();
        inputController = new InputController();
        gemController = new GemController();
        hurdleController = new HurdleController();
        analyticsController = new AnalyticsController();

        gamePlayViewController = new GamePlayViewController();

        levelPattern = new List<int>();

        gameRefs = Singleton<GameRefs>.Instance;

        UpdateGemTarget();
    }

    /// <summary>
    /// Every handler added here is removed by UnInitializeEvents; the two lists must match or a
    /// handler stays subscribed.
    /// </summary>
    void InitializeEvents()
    {
        EventManager.OnResumeGame += ResumeGame;
        EventManager.OnGameOver += GameOver;
        EventManager.OnPlayerSwipe += PlayerSwipe;
        EventManager.OnUndoLastMove += UndoLastMove;
        EventManager.OnResetMoves += ResetMoves;
        EventManager.OnLevelComplete += LevelComplete;
        EventManager.OnGemHit += GemHit;
        EventManager.OnSkipLevel += SkipLevelClicked;
        EventManager.OnBannerAdsShown += ManageBannerAds;
        EventManager.OnBannerAdsHide += HideBannerAds;
    }

    void UnInitializeEvents()
    {
        EventManager.OnResumeGame -= ResumeGame;
        EventManager.OnGameOver -= GameOver;
        EventManager.OnPlayerSwipe -= PlayerSwipe;
        EventManager.OnUndoLastMove -= UndoLastMove;
        EventManager.OnResetMoves -= ResetMoves;
        EventManager.OnLevelComplete -= LevelComplete;
        EventManager.OnGemHit -= GemHit;
        EventManager.OnSkipLevel -= SkipLevelClicked;
        EventManager.OnBannerAdsShown -= ManageBannerAds;
        EventManager.OnBannerAdsHide -= HideBannerAds;
    }

    /// <summary>
    /// Receives the banner height, reserves that much space in the view and reports an impression.
    /// </summary>
    void ManageBannerAds(float height)
    {
        HCAdjustController.Instance().SendAdjustEvent(HCAdjustController.AD_BANNER_IMPRESSION);
        gamePlayViewController.ManagerBannerAdSpace(true, height);
    }
    void HideBannerAds()
    {
        gamePlayViewController.ManagerBannerAdSpace(false, 0);
    }

    #endregion

    #region Primary Methods
    /// <summary>
    /// Prepares the table for the current level without starting play. Hurdles are set up first
    /// because the table setup and the gem spawn both need blockedIndexList. It also clears the
    /// skip timer. On bonus levels, gems go on the cells GetAllIndexesBetweenBalls computes from
    /// the starting cue cell and the ball list.
    /// </summary>
    public void LoadLevel()
    {
        ResetSkipLevelState();
        currentLevelModel = GamePlayData.CurrenLevelModel;

        hurdleController.SetupHurdles();
        blockedIndexList = hurdleController.BlockedIndexList;

        tableController.SetupTable(blockedIndexList);

        ballController.SetUpLevel();

        Singleton<ZoningController>.Instance.ApplyZoning();

        tableController.SetStageCompleteImpactColor();

        gamePlayViewController.UpdateLevelText();

        // Copies the model's list, so shots can edit levelPattern without changing the model.
        levelPattern.Clear();
        levelPattern.AddRange(currentLevelModel.levelPatternList);

        // For example, rows 6 and columns 5 give endIndex 30, covering cells 0 to 29.
        endIndex = currentLevelModel.rows * currentLevelModel.columns;
        cueBallIndex = currentLevelModel.cueBallIndex;
        GamePlayData.CueBallIndex = cueBallIndex;

        gemController.Reset();

        UpdatePockets();

        if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus)
        {
            gemController.SpawnGems(GetAllIndexesBetweenBalls(cueBallIndex, levelPattern));
        }
    }

    /// <summary>
    /// Expects LoadLevel to have set currentLevelModel for this stage. It rebuilds levelPattern as
    /// a new list, resets the cue and the per-stage flags, and starts the sub-controllers. Only
    /// then does it set the Start state, so Update begins passing input.
    /// </summary>
    public void GameStart()
    {
        isFirstShot = true;
        isHurdleAhead = false;

        levelPattern = new List<int>();
        possibleMoveDirection = new BallMovementDirection();

        levelPattern.AddRange(currentLevelModel.levelPatternList);

        endIndex = currentLevelModel.rows * currentLevelModel.columns;
        cueBallIndex = currentLevelModel.cueBallIndex;
        GamePlayData.CueBallIndex = cueBallIndex;

        inputController.StartGame();
        tableController.StartGame();
        ballController.StartGame();

        gameState = GameState.Start;

        gamePlayViewController.Open(null, null);
        gamePlayViewController.SetTutorial();

        // Relies on the fresh possibleMoveDirection and the cue index set above.
        UpdateTileGlow();

        analyticsController.GameStart();
        analyticsController.LevelStart();

        gamePlayViewController.HideStateButtons();

        if (currentLevelModel.levelType == LevelType.Bonus)
        {
            gamePlayViewController.ShowBonusLevelBanner();
        }
        else if (currentLevelModel.levelType == LevelType.Boss)
        {
            gamePlayViewController.ShowBossLevelBanner();
        }

        gameRefs.m_BackgroundView.LevelCompleted(currentLevelModel.levelId);

        AnalyticsController.SendFirebaseLevelStarted();
        HCAdjustController.Instance().SendAdjustEvent(HCAdjustController.PLAYSESSION_START);

        // The activated-user events fire only when the level id is 3.
        if (levelController.CurrentLevelModel.levelId == 3)
        {
            HCAdjustController.Instance().SendAdjustEvent(HCAdjustController.ACTIVATED_USER);
            AnalyticsController.SendFirebaseEvent("activated_user");
        }
    }

    void PauseGame()
    {

    }

    void ResumeGame()
    {

    }

    /// <summary>
    /// Setting End first makes Update stop passing input before the view closes.
    /// </summary>
    void GameOver()
    {
        gameState = GameState.End;

        gamePlayViewController.Close();

        inputController.GameOver();
        ballController.GameOver();
    }

    /// <summary>
    /// Handles a finished stage. When the stage number equals GameConstants.stagesPerLevel the
    /// whole level is done: a letter is collected (only for table ids below 10), gems are saved and
    /// the celebration plays. Otherwise only the stage sound plays.
    /// </summary>
    void LevelComplete()
    {
        Singleton<MSPluginManager>.Instance.ShowInterestitialAd();

        if (GamePlayData.CurrentStage == GameConstants.stagesPerLevel)
        {
            if (GamePlayData.CurrenLevelModel.tableId < 10)
            {
                GameData.CollectedLettersCount += 1;
                GameData.AddCollectedLetter(currentLevelModel.tableId);
            }

            PlayerData.SaveGems();

            gamePlayViewController.SetGemText(PlayerData.GemsCount);

            Singleton<SoundController>.Instance.PlaySfx(Sfx.LevelComplete, 0.3f, 1f);
            tableController.AnimationAllTiles();

            gameRefs.confetti.Play(true);
        }
        else
        {
            Singleton<SoundController>.Instance.PlaySfx(Sfx.StageComplete, 1f, 1f);
        }

        // The analytics id joins level and stage: level 7, stage 2 gives 7.2. It is read before
        // LevelCompleted is called.
        float id = currentLevelModel.levelId + (GamePlayData.CurrentStage / 10f);

        bool isLevelCompleted = levelController.LevelCompleted();

        // Stops input and closes the view before either the completed-stages display or the
        // next-stage coroutine runs.
        GameOver();


        if (isLevelCompleted)
        {
            gamePlayViewController.ActivateAllCompletedStages();
        }
        else
        {
            StartCoroutine(MoveToNextStage());
        }

        analyticsController.GameComplete(true, id);
        analyticsController.LevelComplete();

        HCAdjustController.Instance().SendAdjustEvent(HCAdjustController.PLAYSESSION_COMPLETE);
    }

    public void BackToHome()
    {
        gamePlayViewController.Close();
    }

    #endregion

    #region Coroutine Methods    
    /// <summary>
    /// Moves to the next stage in this order: impact effect, a 0.05 s pause, LoadLevel, a 0.73 s
    /// pause, the camera update for the new level type, then GameStart. The camera step must come
    /// after LoadLevel because it reads currentLevelModel.
    /// </summary>
    IEnumerator MoveToNextStage()
    {
        tableController.PlayStageCompleteImpact();

        yield return nextStageWait;

        LoadLevel();

        yield return nextStageComingWait;

        SetCameraView();

        GameStart();
    }

    public void SetCameraView()
    {
        if (cameraSettings == null)
        {
            cameraSettings = FindObjectOfType<VertMinusCameraFOV>();
        }
        cameraSettings.UpdateCameraFieldOfView(currentLevelModel.levelType);
    }
    #endregion

    #region Update Method
    /// <summary>
    /// Input and the skip timer run only in Start, so during AutoPlay the player's swipes are not
    /// read and only the auto-play events drive shots.
    /// </summary>
    void Update()
    {
        if (gameState == GameState.Start)
        {
            inputController.HandleInput();
            UpdateSkipLevelTimer();
        }
    }
    #endregion

    #region LevelData Methods
    public void AddLevelData(LevelModel levelModel, LevelDataType dataType)
    {
        levelController.AddLevelData(levelModel, dataType);
    }

    public void AddTableData(TableModel tableModel)
    {
        tableController.AddTableModel(tableModel);
    }

    public void AddHurdleModel(HurdleModel model)
    {
        hurdleController.AddHurdleModel(model);
    }

    /// <summary>
    /// Loads the level data, prepares the first stage and fills the background for its level id;
    /// GameStart is a separate call.
    /// </summary>
    public void LoadData()
    {
        levelController.LoadData();

        LoadLevel();

        gameRefs.m_BackgroundView.FillBackground(currentLevelModel.levelId);
    }
    #endregion

    #region Core Gameplay Methods

    /// <summary>
    /// Take player swipe user input
    /// </summary>
    void PlayerSwipe(Direction direction)
    {
        // Outside auto-play, a swipe is ignored when no balls remain or BallController refuses a
        // shot. Auto-play swipes pass this check, so queued moves run back to back.
        if (levelPattern.Count == 0 || !ballController.CanShotBall())
        {
            if (gameState != GameState.AutoPlay) return;
        }

        gemController.BallMove();

        List<int> availablePoints = new List<int>();
        List<int> ballsInLinePoints = new List<int>();

        int targetIndex = 0;

        // CanShootBall checks only that the neighbouring cell in that direction is on the board,
        // and in the same row for sideways moves.
        if (CanShootBall(direction))
        {
            // With startPoint 1 the list holds every cell from the neighbour to the board edge.
            // GetBallsInLine then keeps the balls up to the first hurdle and sets the counts used
            // below.
            availablePoints = GetAvailablePoints(direction, 1);
            ballsInLinePoints = GetBallsInLine(availablePoints);

            if (ballsInLinePoints.Count > 0)
            {
                // Bonus levels always pot. Other levels need an open pocket in that direction and
                // no hurdle before the edge.
                bool canPotTheBall = ((GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus) || (tableController.IsPocketAvailable(direction, cueBallIndex) && !isHurdleAhead));

                bool isLastBallToPot = (levelPattern.Count == 1 && canPotTheBall);
                int ballStartingIndex = cueBallIndex;

                // Snapshot of the balls taken before ShotHit edits levelPattern. BallController
                // gets it with the starting cue cell, so the animation starts from the pre-shot
                // layout.
                List<int> levelPatternTemp = new List<int>();

                levelPatternTemp.AddRange(levelPattern);

                if (canPotTheBall)
                {
                    targetIndex = ShotHit(direction, ballsInLinePoints);
                }
                else
                {
                    targetIndex = ShotHitWithoutPocketAhead(direction, ballsInLinePoints);
                }

                // The cue stops in the cell just before the first ball it hits. With columns 5,
                // shooting up at a ball in 12 leaves the cue in 17.
                cueBallIndex = GetUpdatedCueBallIndex(direction, ballsInLinePoints[0]);

                GamePlayData.CueBallIndex = cueBallIndex;

                ballController.HitBall(ballStartingIndex, ballsInLinePoints, direction, levelPatternTemp, isLastBallToPot, canPotTheBall, targetIndex, potPointsCount);

                tableController.ResetGlows();

                if (isFirstShot)
                {
                    isFirstShot = false;
                    gamePlayViewController.ShowStateButtons();
                }
            }
            else
            {
                // No ball in line, so BallController gets the number of free cells the cue can
                // travel before a hurdle or the edge.
                ballController.WrongHit(direction, moveablePointsCount);
            }

            availablePoints.Clear();
            ballsInLinePoints.Clear();
        }
        else
        {
            // Reached only when the neighbouring cell is off the board. The warning and vibration
            // follow only if IsMovementBlockedByBall finds a ball index at that neighbour.
            if (IsMovementBlockedByBall(direction))
            {
                gamePlayViewController.ShowWarning();
                Vibration.Vibrate( TapticPlugin.ImpactFeedback.Medium);
            }
        }
    }

    /// <summary>
    /// The default case returns the same as Right.
    /// </summary>
    int GetUpdatedCueBallIndex(Direction spawnDirection, int ballHitIndex)
    {
        switch (spawnDirection)
        {
            case Direction.Up:
                return (ballHitIndex + currentLevelModel.columns);
            case Direction.Down:
                return (ballHitIndex - currentLevelModel.columns);
            case Direction.Right:
                return (ballHitIndex - 1);
            case Direction.Left:
                return (ballHitIndex + 1);
            default:
                return (ballHitIndex - 1);
        }
    }

    void HitBallAnimationCompleted()
    {

    }

    bool CanShootBall(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return CanGoUp();
            case Direction.Down:
                return CanGoDown();
            case Direction.Left:
                return CanGoLeft();
            case Direction.Right:
                return CanGoRight();
            default:
                return false;
        }
    }

    /// <summary>
    /// For Left and Right, the neighbour must also be in the same row, checked with the cue index
    /// or the next index modulo columns.
    /// </summary>
    bool IsMovementBlockedByBall(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return levelPattern.Contains(cueBallIndex - currentLevelModel.columns);
            case Direction.Down:
                return levelPattern.Contains(cueBallIndex + currentLevelModel.columns);
            case Direction.Left:
                return levelPattern.Contains(cueBallIndex - 1) && cueBallIndex % currentLevelModel.columns != 0;
            case Direction.Right:
                return levelPattern.Contains(cueBallIndex + 1) && (cueBallIndex + 1) % currentLevelModel.columns != 0;
            default:
                return false;
        }
    }

    /// <summary>
    /// The top row cannot move up. For example, with columns 5 and the cue in 3, 3 - 5 = -2 is
    /// below startIndex, so this is false.
    /// </summary>
    bool CanGoUp()
    {
        return (cueBallIndex - currentLevelModel.columns >= startIndex);
    }

    bool CanGoDown()
    {
        return (cueBallIndex + currentLevelModel.columns < endIndex);
    }

    /// <summary>
    /// Row numbers come from integer division before FloorToInt, which leaves them unchanged. With
    /// columns 5 and the cue in 10 (row 2), cell 9 is in row 1, so Left is false.
    /// </summary>
    bool CanGoLeft()
    {
        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt((cueBallIndex - 1) / currentLevelModel.columns);

        return (cueBallIndex - 1 >= startIndex && pointRow == cueBallRow);
    }

    /// <summary>
    /// With columns 5 and the cue in 14 (row 2), cell 15 is in row 3, so Right is false.
    /// </summary>
    bool CanGoRight()
    {
        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt((cueBallIndex + 1) / currentLevelModel.columns);

        return (cueBallIndex + 1 < endIndex && pointRow == cueBallRow);
    }

    /// <summary>
    /// Rebuilds possibleMoveDirection for the tile glow. A direction counts only when the neighbour
    /// is on the board, a pocket is open that way and at least one ball lies before the first
    /// hurdle. The cells stored for it are all cells from the neighbour to the edge, not only the
    /// balls.
    /// </summary>
    void CheckAllPossibleDirections()
    {
        possibleMoveDirection.Reset();

        List<int> availablePoints = new List<int>();
        List<int> ballsInLinePoints = new List<int>();

        if (CanGoUp() && tableController.IsPocketAvailable(Direction.Up, cueBallIndex))
        {
            availablePoints = GetAvailablePoints(Direction.Up, 1);
            ballsInLinePoints = GetBallsInLine(availablePoints);

            if (ballsInLinePoints.Count > 0)
            {
                possibleMoveDirection.up = true;
                possibleMoveDirection.validMovesPointsUpList.AddRange(availablePoints);
            }

            // AddRange copies the elements, so clearing these temporary lists leaves the stored
            // ones intact.
            availablePoints.Clear();
            ballsInLinePoints.Clear();
        }

        if (CanGoDown() && tableController.IsPocketAvailable(Direction.Down, cueBallIndex))
        {
            availablePoints = GetAvailablePoints(Direction.Down, 1);
            ballsInLinePoints = GetBallsInLine(availablePoints);

            if (ballsInLinePoints.Count > 0)
            {
                possibleMoveDirection.down = true;
                possibleMoveDirection.validMovesPointsDownList.AddRange(availablePoints);
            }

            availablePoints.Clear();
            ballsInLinePoints.Clear();
        }

        if (CanGoLeft() && tableController.IsPocketAvailable(Direction.Left, cueBallIndex))
        {
            availablePoints = GetAvailablePoints(Direction.Left, 1);
            ballsInLinePoints = GetBallsInLine(availablePoints);

            if (ballsInLinePoints.Count > 0)
            {
                possibleMoveDirection.left = true;
                possibleMoveDirection.validMovesPointsLeftList.AddRange(availablePoints);
            }

            availablePoints.Clear();
            ballsInLinePoints.Clear();
        }

        if (CanGoRight() && tableController.IsPocketAvailable(Direction.Right, cueBallIndex))
        {
            availablePoints = GetAvailablePoints(Direction.Right, 1);
            ballsInLinePoints = GetBallsInLine(availablePoints);

            if (ballsInLinePoints.Count > 0)
            {
                possibleMoveDirection.right = true;
                possibleMoveDirection.validMovesPointsRightList.AddRange(availablePoints);
            }

            availablePoints.Clear();
            ballsInLinePoints.Clear();
        }
    }

    /// <summary>
    /// Pots the farthest ball and shifts the others. Each ball but the last moves to the cell just
    /// before the next ball on the cue side, which is the next ball's index plus
    /// GetMultipleBallHitImpact. With columns 5, shooting up at balls [12, 2]: 12 becomes 7, then 2
    /// is the target and is removed, leaving a ball at 7. Returns the potted cell; a single ball is
    /// removed and returned directly.
    /// </summary>
    int ShotHit(Direction direction, List<int> ballsInLineIndexList)
    {
        int multipleBallHitImpact = GetMultipleBallHitImpact(direction);

        int targetIndex = 0;

        for (int i = 0; i < ballsInLineIndexList.Count; i++)
        {
            if (i == ballsInLineIndexList.Count - 1)
            {
                targetIndex = ballsInLineIndexList[i];
                break;
            }
            levelPattern.Remove(ballsInLineIndexList[i]);
            levelPattern.Add((ballsInLineIndexList[i + 1] + multipleBallHitImpact));
        }

        levelPattern.Remove(targetIndex);
        return targetIndex;
    }

    /// <summary>
    /// Shifts the balls as ShotHit does, but the farthest ball is not potted. It moves to
    /// GetBorderPoint, the last free cell before a hurdle or the edge, and stays in levelPattern.
    /// With columns 5, the cue in 22, a ball in 12 and a hurdle in 2, the border point is 7, so 12
    /// becomes 7.
    /// </summary>
    int ShotHitWithoutPocketAhead(Direction direction, List<int> ballsInLineIndexList)
    {
        int multipleBallHitImpact = GetMultipleBallHitImpact(direction);
        int targetIndex = 0;

        for (int i = 0; i < ballsInLineIndexList.Count; i++)
        {
            if (i == ballsInLineIndexList.Count - 1)
            {
                targetIndex = GetBorderPoint(direction);
                levelPattern.Remove(ballsInLineIndexList[i]);
                levelPattern.Add(targetIndex);
                break;
            }

            levelPattern.Remove(ballsInLineIndexList[i]);
            levelPattern.Add((ballsInLineIndexList[i + 1] + multipleBallHitImpact));
        }

        return targetIndex;
    }

    /// <summary>
    /// Returns one step opposite to the shot, back toward the cue: up adds columns, right subtracts
    /// 1. The default equals Left.
    /// </summary>
    int GetMultipleBallHitImpact(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return currentLevelModel.columns;
            case Direction.Down:
                return -currentLevelModel.columns;
            case Direction.Left:
                return 1;
            case Direction.Right:
                return -1;
            default:
                return 1;
        }
    }

    /// <summary>
    /// startPoint is how many steps from the cue the list begins; the callers here pass 1, so the
    /// neighbour comes first. The list runs outward in shot order, which lets GetBallsInLine find
    /// the nearest ball first. An unknown direction gives an empty list.
    /// </summary>
    List<int> GetAvailablePoints(Direction spawnDirection, int startPoint = 2)
    {
        List<int> availablePoints = new List<int>();

        switch (spawnDirection)
        {
            case Direction.Up:
                GetUpwardAvailablePoints(availablePoints, startPoint);
                break;
            case Direction.Down:
                GetDownwardAvailablePoints(availablePoints, startPoint);
                break;
            case Direction.Right:
                GetRightAvailablePoints(availablePoints, startPoint);

                break;
            case Direction.Left:
                GetLeftAvailablePoints(availablePoints, startPoint);
                break;
            default:
                break;
        }
        return availablePoints;
    }

    /// <summary>
    /// Walks the cells in order and returns the balls found, nearest first, stopping at the first
    /// hurdle. moveablePointsCount counts the cells walked before the hurdle; potPointsCount counts
    /// the cells after the last ball. For cells [17, 12, 7, 2] with a ball in 12 and no hurdle,
    /// moveable is 4 and pot is 2. With a hurdle in 2, moveable is 3, pot is 1 and isHurdleAhead is
    /// true.
    /// </summary>
    List<int> GetBallsInLine(List<int> availablePoints)
    {
        List<int> ballIndexList = new List<int>();

        moveablePointsCount = 0;
        potPointsCount = 0;
        isHurdleAhead = false;

        for (int i = 0; i < availablePoints.Count; i++)
        {
            moveablePointsCount++;
            potPointsCount++;

            // A cell is tested as a ball before it is tested as a hurdle, so a cell listed in both
            // is collected and then ends the walk.
            if (levelPattern.Contains(availablePoints[i]))
            {
                ballIndexList.Add(availablePoints[i]);
                potPointsCount = 0;
            }

            if (blockedIndexList.Contains(availablePoints[i]))
            {
                moveablePointsCount--;
                potPointsCount--;
                isHurdleAhead = true;
                break;
            }
        }

        return ballIndexList;
    }

    /// <summary>
    /// Returns the column cells above the cue, nearest first, up to row 0.
    /// </summary>
    void GetUpwardAvailablePoints(List<int> availablePoints, int startPoint = 2)
    {
        int startingPoint = cueBallIndex - (currentLevelModel.columns * startPoint);

        while (startingPoint >= startIndex)
        {
            availablePoints.Add(startingPoint);
            startingPoint = startingPoint - currentLevelModel.columns;
        }
    }

    void GetDownwardAvailablePoints(List<int> availablePoints, int startPoint = 2)
    {
        int startingPoint = cueBallIndex + (currentLevelModel.columns * startPoint);

        while (startingPoint < endIndex)
        {
            availablePoints.Add(startingPoint);
            startingPoint = startingPoint + currentLevelModel.columns;
        }
    }

    /// <summary>
    /// With columns 5, the cue in 11 and startPoint 1, this gives 12, 13, 14; cell 15 is in the
    /// next row and ends the loop.
    /// </summary>
    void GetRightAvailablePoints(List<int> availablePoints, int startPoint = 2)
    {
        int startingPoint = cueBallIndex + startPoint;

        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);

        while (startingPoint < endIndex && cueBallRow == pointRow)
        {
            availablePoints.Add(startingPoint);
            startingPoint += 1;

            cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

            pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);
        }
    }

    /// <summary>
    /// With columns 5, the cue in 13 and startPoint 1, this gives 12, 11, 10; cell 9 is in the row
    /// above.
    /// </summary>
    void GetLeftAvailablePoints(List<int> availablePoints, int startPoint = 2)
    {
        int startingPoint = (cueBallIndex - startPoint);

        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);

        while (startingPoint >= startIndex && cueBallRow == pointRow)
        {
            availablePoints.Add(startingPoint);
            startingPoint -= 1;

            cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

            pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);
        }
    }

    /// <summary>
    /// Lists the cells for bonus-level gems. It follows the balls in list order, using the
    /// parameter cueBallIndex (which hides the field) as a moving start cell. For each ball it
    /// picks a branch by comparing indexes and rows, collects cells along that line, and moves the
    /// start to the cell beside the ball where the cue would stop. A ball equal to the start
    /// matches no branch and leaves the start unchanged.
    /// </summary>
    public List<int> GetAllIndexesBetweenBalls(int cueBallIndex, List<int> levelPattren)
    {
        List<int> indexList = new List<int>();

        int ballInitialIndex = cueBallIndex;
        int ballStartIndex = 0;
        int ballEndIndex = 0;

        for (int i = 0; i < levelPattren.Count; i++)
        {
            ballStartIndex = cueBallIndex;
            ballEndIndex = levelPattren[i];

            bool sameRow = ((ballStartIndex / GamePlayData.CurrenLevelModel.columns) == (ballEndIndex / GamePlayData.CurrenLevelModel.columns));


            // Ball to the left in the same row: the next start is the cell right of the ball, and
            // cells from there to the row's last cell are collected until a hurdle. With columns
            // 5, start 13 and ball 11, the remainder is 3 and rightEndIndex is 14, giving 12, 13,
            // 14.
            if (ballStartIndex > ballEndIndex && sameRow)
            {
                cueBallIndex = ballEndIndex + 1;
                int reminder = ballStartIndex % (GamePlayData.CurrenLevelModel.columns);
                int rightEndIndex = (ballStartIndex + GamePlayData.CurrenLevelModel.columns - reminder) - 1;
                for (int j = ballEndIndex + 1; j <= rightEndIndex; j++)
                {
                    if (blockedIndexList.Contains(j)) break;
                    if (!indexList.Contains(j)) indexList.Add(j);
                }
            }
            else if (ballStartIndex > ballEndIndex && !sameRow)
            {
                // Ball at a lower index in another row, treated as above the start: the next start
                // is one row below the ball, and cells down that column to the last row are
                // collected until a hurdle. With rows 6, columns 5, start 22 and ball 2,
                // upEndIndex is 22 + 5 * (6 - 4 - 1) = 27, giving 7, 12, 17, 22, 27.
                cueBallIndex = ballEndIndex + GamePlayData.CurrenLevelModel.columns;
                int numberOfRowPassed = ballStartIndex / GamePlayData.CurrenLevelModel.columns;
                int numberOfRowToPass = GamePlayData.CurrenLevelModel.rows - numberOfRowPassed;
                int upEndIndex = ballStartIndex + GamePlayData.CurrenLevelModel.columns * (numberOfRowToPass - 1);
                for (int k = ballEndIndex + GamePlayData.CurrenLevelModel.columns; k <= upEndIndex; k += GamePlayData.CurrenLevelModel.columns)
                {
                    if (blockedIndexList.Contains(k)) break;
                    if (!indexList.Contains(k)) indexList.Add(k);
                }
            }
            else if (ballStartIndex < ballEndIndex && sameRow)
            {
                // Ball to the right in the same row: the next start is left of the ball, and cells
                // back to the row's first cell are collected until a hurdle.
                cueBallIndex = ballEndIndex - 1;
                int reminder = ballStartIndex % (GamePlayData.CurrenLevelModel.columns);
                int leftEndIndex = ballStartIndex - reminder;
                for (int l = ballEndIndex - 1; l >= leftEndIndex; l--)
                {
                    if (blockedIndexList.Contains(l)) break;
                    if (!indexList.Contains(l)) indexList.Add(l);
                }
            }
            else if (ballStartIndex < ballEndIndex && !sameRow)
            {
                // Ball at a higher index in another row, treated as below: the next start is one
                // row above the ball, and cells are collected upward to row 0 until a hurdle.
                // downEndIndex is the start's column in row 0, so columns 5 and start 7 give 2.
                cueBallIndex = ballEndIndex - GamePlayData.CurrenLevelModel.columns;

                int rowIndex = (ballStartIndex / GamePlayData.CurrenLevelModel.columns);
                int downEndIndex = ballStartIndex - GamePlayData.CurrenLevelModel.columns * rowIndex;

                for (int m = ballEndIndex - GamePlayData.CurrenLevelModel.columns; m >= downEndIndex; m -= GamePlayData.CurrenLevelModel.columns)
                {
                    if (blockedIndexList.Contains(m)) break;
                    if (!indexList.Contains(m)) indexList.Add(m);
                }
            }
        }

        // Drops the cue's starting cell, which the walks can pass over.
        if (indexList.Contains(ballInitialIndex)) indexList.Remove(ballInitialIndex);

        // Ball cells are removed using the field levelPattern, not the parameter; LoadLevel fills
        // the field from the same model list before calling this.
        for (int j = 0; j < levelPattern.Count; j++)
        {
            if (indexList.Contains(levelPattern[j])) indexList.Remove(levelPattern[j]);
        }

        return indexList;
    }

    /// <summary>
    /// Walks like GetAllIndexesBetweenBalls but collects only the cells strictly between the start
    /// and each ball, with no hurdle check. For example, start 13 and ball 11 with columns 5 give
    /// only 12.
    /// </summary>
    public List<int> GetAllIndexesBetweenBallsOLD(int cueBallIndex, List<int> levelPattren)
    {
        List<int> indexList = new List<int>();

        int ballInitialIndex = cueBallIndex;
        int ballStartIndex = 0;
        int ballEndIndex = 0;

        for (int i = 0; i < levelPattren.Count; i++)
        {
            ballStartIndex = cueBallIndex;
            ballEndIndex = levelPattren[i];

            bool sameRow = ((ballStartIndex / GamePlayData.CurrenLevelModel.columns) == (ballEndIndex / GamePlayData.CurrenLevelModel.columns));


            if (ballStartIndex > ballEndIndex && sameRow)
            {
                cueBallIndex = ballEndIndex + 1;

                for (int j = ballEndIndex + 1; j < ballStartIndex; j++)
                {
                    if (!indexList.Contains(j)) indexList.Add(j);
                }
            }
            else if (ballStartIndex > ballEndIndex && !sameRow)
            {
                cueBallIndex = ballEndIndex + GamePlayData.CurrenLevelModel.columns;

                for (int j = ballEndIndex + GamePlayData.CurrenLevelModel.columns; j < ballStartIndex; j += GamePlayData.CurrenLevelModel.columns)
                {
                    if (!indexList.Contains(j)) indexList.Add(j);
                }
            }
            else if (ballStartIndex < ballEndIndex && sameRow)
            {
                cueBallIndex = ballEndIndex - 1;

                for (int j = ballStartIndex + 1; j < ballEndIndex; j++)
                {
                    if (!indexList.Contains(j)) indexList.Add(j);
                }
            }
            else if (ballStartIndex < ballEndIndex && !sameRow)
            {
                cueBallIndex = ballEndIndex - GamePlayData.CurrenLevelModel.columns;

                for (int j = ballStartIndex + GamePlayData.CurrenLevelModel.columns; j < ballEndIndex; j += GamePlayData.CurrenLevelModel.columns)
                {
                    if (!indexList.Contains(j)) indexList.Add(j);
                }
            }

        }

        if (indexList.Contains(ballInitialIndex)) indexList.Remove(ballInitialIndex);

        for (int j = 0; j < levelPattern.Count; j++)
        {
            if (indexList.Contains(levelPattern[j])) indexList.Remove(levelPattern[j]);
        }

        return indexList;
    }

    /// <summary>
    /// Returns -1 for an unknown direction.
    /// </summary>
    int GetBorderPoint(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return GetUpwardBorderPoint();
            case Direction.Down:
                return GetDownwardBorderPoint();
            case Direction.Left:
                return GetLeftBorderPoint();
            case Direction.Right:
                return GetRightBorderPoint();
            default:
                return -1;
        }
    }

    /// <summary>
    /// Walks outward from the neighbour until it leaves the board or meets a hurdle, then steps
    /// back one, giving the last free cell in that line; balls are not considered. If the neighbour
    /// is itself a hurdle, the result is the cue's own cell.
    /// </summary>
    int GetUpwardBorderPoint()
    {
        int startingPoint = cueBallIndex - currentLevelModel.columns;

        while (startingPoint >= startIndex && !blockedIndexList.Contains(startingPoint))
        {
            startingPoint = startingPoint - currentLevelModel.columns;
        }

        startingPoint = startingPoint + currentLevelModel.columns;

        return startingPoint;
    }

    int GetDownwardBorderPoint()
    {
        int startingPoint = cueBallIndex + currentLevelModel.columns;

        while (startingPoint < endIndex && !blockedIndexList.Contains(startingPoint))
        {
            startingPoint = startingPoint + currentLevelModel.columns;
        }

        startingPoint = startingPoint - currentLevelModel.columns;

        return startingPoint;
    }

    /// <summary>
    /// With columns 5, the cue in 11 and a hurdle in 14, cells 12 and 13 pass, 14 stops the loop
    /// and the result is 13. With no hurdle, the walk ends at 15 in the next row and returns 14.
    /// </summary>
    int GetRightBorderPoint()
    {
        int startingPoint = cueBallIndex + 1;

        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);

        while (startingPoint < endIndex && (pointRow == cueBallRow && !blockedIndexList.Contains(startingPoint)))
        {
            startingPoint += 1;
            cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);
            pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);
        }

        startingPoint -= 1;

        return startingPoint;
    }

    int GetLeftBorderPoint()
    {
        int startingPoint = cueBallIndex - 1;

        int cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);

        int pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);

        while (startingPoint >= startIndex && (pointRow == cueBallRow && !blockedIndexList.Contains(startingPoint)))
        {
            startingPoint -= 1;
            cueBallRow = Mathf.FloorToInt(cueBallIndex / currentLevelModel.columns);
            pointRow = Mathf.FloorToInt(startingPoint / currentLevelModel.columns);
        }

        startingPoint += 1;

        return startingPoint;
    }

    /// <summary>
    /// Ignored during auto-play or when BallController has nothing to undo. Running animations are
    /// stopped first. levelPattern and the cue are then replaced from the returned move, and the
    /// glow is recomputed.
    /// </summary>
    void UndoLastMove()
    {
        if (!ballController.CanUndoLastMove() || gameState == GameState.AutoPlay)
        {
            return;
        }

        ballController.ResetAllAnimationAndSequences();

        var lastMoveModel = ballController.UndoLastMove(0.035f);
        levelPattern.Clear();
        levelPattern.AddRange(lastMoveModel.tableState);

        cueBallIndex = lastMoveModel.cueBallIndex;
        GamePlayData.CueBallIndex = cueBallIndex;

        UpdateTileGlow();

        // The shown gem count is the stored count plus the balls missing from the table: 10 gems,
        // 5 balls in the level and 3 left shows 12.
        int gems = PlayerData.GemsCount + currentLevelModel.numberOfBalls - levelPattern.Count;

        gamePlayViewController.SetGemText(gems);
    }

    /// <summary>
    /// Uses the same guard as UndoLastMove; the rewinding itself runs in ResetMovesCR.
    /// </summary>
    void ResetMoves()
    {
        if (!ballController.CanUndoLastMove() || gameState == GameState.AutoPlay)
        {
            return;
        }

        ballController.ResetAllAnimationAndSequences();

        StartCoroutine(ResetMovesCR());
    }

    /// <summary>
    /// Undoes one move per frame with a very short duration until BallController reports nothing
    /// left to reset, with ball trails off meanwhile. It then shows the gem count with the same
    /// formula as UndoLastMove.
    /// </summary>
    IEnumerator ResetMovesCR()
    {
        ballController.SetBallTrailState(false);
        while (ballController.CanResetMove())
        {
            var lastMoveModel = ballController.UndoLastMove(0.001f);
            levelPattern.Clear();
            levelPattern.AddRange(lastMoveModel.tableState);

            cueBallIndex = lastMoveModel.cueBallIndex;
            GamePlayData.CueBallIndex = cueBallIndex;

            UpdateTileGlow();
            yield return null;
        }
        ballController.SetBallTrailState(true);
        int gems = PlayerData.GemsCount + currentLevelModel.numberOfBalls - levelPattern.Count;

        gamePlayViewController.SetGemText(gems);
    }

    public void UpdatePockets()
    {
        tableController.UpdatePockets(cueBallIndex, possibleMoveDirection);
    }

    public void ResetOpenedPocket()
    {
        tableController.ResetOpenedPocket();
    }

    /// <summary>
    /// Recomputes possibleMoveDirection before passing it on, so the glow matches the current cue
    /// and ball cells. This also overwrites the GetBallsInLine outputs.
    /// </summary>
    public void UpdateTileGlow()
    {
        CheckAllPossibleDirections();

        tableController.UpdateTileGlow(cueBallIndex, possibleMoveDirection);
    }

    /// <summary>
    /// Every gem hit adds one gem at once. An id of -1 updates the text through BallController's
    /// gem animation callback; any other id updates it immediately.
    /// </summary>
    void GemHit(int id)
    {
        PlayerData.GemsCount += 1;

        Vibration.Vibrate(TapticPlugin.ImpactFeedback.Heavy);

        if (id == -1)
        {
            ballController.GemHit(GemAnimationComplete);
        }
        else
        {
            gamePlayViewController.SetGemText(PlayerData.GemsCount);
        }
    }

    void GemAnimationComplete()
    {
        UpdateGemText(PlayerData.GemsCount);
    }

    public void UpdateGemText(int gemAmount)
    {
        gamePlayViewController.SetGemText(gemAmount);
        gamePlayViewController.PopUpHudCoin();        
    }

    public void CollectPocketCoin(Vector3 ballPosition)
    {
        gemController.CollectPocketCoin(ballPosition);
    }

    /// <summary>
    /// Adds one gem per coin collected from a pocket and shows it with the HUD pop-up.
    /// </summary>
    public void PocketCoinCollected()
    {
        PlayerData.GemsCount += 1;

        UpdateGemText(PlayerData.GemsCount);
    }

    /// <summary>
    /// Both controllers receive the same screen position from the view.
    /// </summary>
    public void UpdateGemTarget()
    {
        ballController.GemTargetPosition = gamePlayViewController.GetGemTargetPosition();
        gemController.GemTargetPosition = gamePlayViewController.GetGemTargetPosition();
    }

    /// <summary>
    /// Reports the impression and shows the rewarded ad; SkipLevel receives the ad's completion
    /// flag.
    /// </summary>
    void SkipLevelClicked()
    {
        HCAdjustController.Instance().SendAdjustEvent(HCAdjustController.AD_REWARDED_IMPRESSION);
        Singleton<MSPluginManager>.Instance.ShowRewardedVideoAd((b) => SkipLevel(b));

        AnalyticsController.SendFirebaseEvent("rewarded_video_ads");
    }

    /// <summary>
    /// Does nothing unless the video finished and auto-play is not already running. Any earlier
    /// auto-play coroutine is stopped before a new one starts.
    /// </summary>
    void SkipLevel(bool isVideoComplete)
    {
        if (gameState == GameState.AutoPlay || !isVideoComplete) return;

        gamePlayViewController.HideSkipLevel();

        if (autoPlayCR != null)
        {
            StopCoroutine(autoPlayCR);
            autoPlayCR = null;
        }

        autoPlayCR = StartCoroutine(AutoPlayLevelCR());
    }

    /// <summary>
    /// ResetMoves is called before the state becomes AutoPlay, because ResetMoves ignores requests
    /// in that state. The loop waits for the rewind to finish, pauses 0.2 s, then fires the level's
    /// stored directions as swipe events 0.3 s apart. PlayerSwipe accepts them because of the
    /// AutoPlay state.
    /// </summary>
    IEnumerator AutoPlayLevelCR()
    {
        ResetMoves();
        gameState = GameState.AutoPlay;
        while (ballController.CanResetMove())
        {
            yield return null;
        }

        yield return autoPlayResetWait;

        // Each entry is cast to Direction and fired as one swipe, in list order.
        int totalMoves = currentLevelModel.ballPotDirectionList.Count;

        for (int i = 0; i < totalMoves; i++)
        {
            EventManager.DoFirePlayerSwipeEvent((Direction)currentLevelModel.ballPotDirectionList[i]);
            yield return autoPlayMoveWait;

        }

    }

    /// <summary>
    /// Runs each frame in Start. It does nothing once canSkipLevel is true, on bonus levels, or
    /// when skipping is switched off. The button appears only when the time has passed and a
    /// rewarded video is available; otherwise the check repeats next frame.
    /// </summary>
    void UpdateSkipLevelTimer()
    {
        if (canSkipLevel || currentLevelModel.levelType == LevelType.Bonus || !Singleton<MSPluginManager>.Instance.IsSkipLevelOn) return;

        levelTimePassed += Time.deltaTime;

        if (levelTimePassed >= GameConstants.SkipLevelTimer && Singleton<MSPluginManager>.Instance.IsRewardedVideoAvailable())
        {
            canSkipLevel = true;
            gamePlayViewController.ShowSkipLevel();
        }
    }

    /// <summary>
    /// Called from LoadLevel, so each stage starts with a fresh timer and a hidden button.
    /// </summary>
    void ResetSkipLevelState()
    {
        levelTimePassed = 0;
        canSkipLevel = false;
        gamePlayViewController.HideSkipLevel();
    }

    /// <summary>
    /// Unlike ResetSkipLevelState, this sets canSkipLevel true, which stops the timer from showing
    /// the button until the next LoadLevel.
    /// </summary>
    public void HideSkipLevelState()
    {
        levelTimePassed = 0;
        canSkipLevel = true;
        gamePlayViewController.HideSkipLevel();
    }

    public void ShowDispenser(bool status)
    {
        tableController.ShowDispenser(status);
    }
    #endregion
}
