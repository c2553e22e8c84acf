/*
 * Runs the ball animations and ball bookkeeping for a grid-based pool puzzle. The current level's
 * cell indexes become table positions, and each ball's Transform and BallRefs are tracked under
 * the index of the cell it sits on. HitBall animates a shot as a chain of DOTween sequences,
 * re-keys the moved balls and pushes a BallStateTrackModel onto a stack. UndoLastMove pops that
 * stack and plays the shot backwards. poolState is written by the level setup, shot, wrong-hit and
 * undo paths, and CanShotBall and CanUndoLastMove read it to decide whether new input is accepted.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TapticPlugin;

public class BallController : GamePlayStateBaseController
{
    private Transform cueBall;

    /// <summary>
    /// Keys are cell indexes, read as row * columns + column. For example, with 5 columns cell 12
    /// sits at local (2, 0, -2), because x = 12 % 5 and z = -(12 / 5). Keys of 1000 or more hold
    /// balls parked by HitBall when two balls would share one key.
    /// </summary>
    private Dictionary<int, Transform> ballDict;
    /// <summary>
    /// Holds the same keys as ballDict, and the code updates both together, because UndoLastMove
    /// looks up a ball and its refs under one index.
    /// </summary>
    private Dictionary<int, BallRefs> ballRefsDict;

    private CueBallRefs cueBallRefs;

    private CueBallView m_CueBallView;

    private GameControllerRefs gameControllerRefs;
    /// <summary>
    /// Most recent shot on top. IsTrackableState keeps identical repeated shots from being pushed
    /// twice.
    /// </summary>
    private Stack<BallStateTrackModel> ballStateTracker;

    /// <summary>
    /// The spin given to the cue ball mesh is this value times the travel time in degrees. For
    /// example, a 0.12 s roll turns it 840 degrees.
    /// </summary>
    private int rotationMultiplier = 7000;

    private Sequence ballSequence, undoballSequence;

    /// <summary>
    /// Seconds per grid cell travelled. GetAnimationTime supplies the cell count, with a floor of
    /// 0.5.
    /// </summary>
    public float oneStepMoveTime = 0.04f;
    /// <summary>
    /// oneStepUnDoMoveTime is overwritten from the argument of each UndoLastMove call, so its
    /// starting value is only a default.
    /// </summary>
    private float wrongHitoneStepMoveTime = 0.025f, oneStepUnDoMoveTime = 0.035f;
    /// <summary>
    /// Created here so that ResetWrongHitSequence can Complete and Kill it before any WrongHit has
    /// run.
    /// </summary>
    Sequence wrongMoveSequence = DOTween.Sequence();

    /// <summary>
    /// CanShotBall and CanUndoLastMove read this state. CueBallMoving blocks both, and
    /// CreatingLevel blocks shooting.
    /// </summary>
    private PoolState poolState;

    /// <summary>
    /// Holds the one pending coroutine that sets CueBallStops after a pot. PotBallAnimation stops
    /// and restarts it each time another ball is potted.
    /// </summary>
    Coroutine changStateToCueBallStopCR;

    private Queue<Sequence> potSequencesQueue;
    private float ballPotAnimationTime = 0.7f;

    /// <summary>
    /// Set longer than the 0.3 s delay plus the 0.35 s move in SetUpLevel (0.65 s), so the new
    /// balls only appear once the cue ball has reached its new cell.
    /// </summary>
    private float nextStageDelay = 0.73f;
    private WaitForSeconds nextStageWait;
    private Sequence gemSequence;

    private Vector3 gemTargetPosition;

    /// <summary>
    /// Reads GameRefs when it is built, so that singleton and its cue ball must already exist. The
    /// gem handler's id is reset to -1.
    /// </summary>
    public BallController()
    {
        gameControllerRefs = Singleton<GameRefs>.Instance.gameControllerRefs;
        cueBall = gameControllerRefs.cueBall.transform;
        ballDict = new Dictionary<int, Transform>();
        ballRefsDict = new Dictionary<int, BallRefs>();
        potSequencesQueue = new Queue<Sequence>();
        ballStateTracker = new Stack<BallStateTrackModel>();
        ballSequence = DOTween.Sequence();
        gameControllerRefs.gemParent.GetComponent<GemEventHandler>().gemID = -1;
        nextStageWait = new WaitForSeconds(nextStageDelay);
    }

    /// <summary>
    /// Write-only. GemHit jumps the gem to this value, so it needs to be set before a gem is hit.
    /// </summary>
    public Vector3 GemTargetPosition
    {
        set => gemTargetPosition = value;
    }

    #region Event Methods

    /// <summary>
    /// Empties the undo history, so CanUndoLastMove and CanResetMove return false until the next
    /// tracked shot.
    /// </summary>
    public void StartGame()
    {
        ballStateTracker.Clear();
    }

    public void GameOver()
    {
        ballRefsDict.Clear();
    }

    /// <summary>
    /// Stage 1 places the cue ball and balls at once. Later stages first glide the cue ball from
    /// where it is to the level's cueBallIndex cell, then build the balls after nextStageWait. This
    /// path reuses the CueBallView made by an earlier SetUpCueBall call.
    /// </summary>
    public void SetUpLevel()
    {
        LevelModel levelModel = GamePlayData.CurrenLevelModel;

        ClearBalls();

        if (GamePlayData.CurrentStage == 1)
        {
            SetUpCueBall();
            SetUpBalls();
        }
        else
        {
            // After a 0.3 s pause the cue ball moves on both axes over 0.35 s. At the same time it
            // pulses to 1.75 scale and back over two 0.17 s yoyo loops, and its scale is forced to
            // one when the Z move ends.
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.3f)
                .Append(cueBall.DOLocalMoveX(levelModel.cueBallIndex % levelModel.columns, 0.35f)
                    .SetEase(Ease.Linear))
                .Join(cueBall.DOLocalMoveZ(-levelModel.cueBallIndex / GamePlayData.CurrenLevelModel.columns, 0.35f)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        m_CueBallView.MovementEnded();
                        cueBall.transform.localScale = Vector3.one;
                    }))
                .Join(cueBall.transform.DOScale(Vector3.one * 1.75f, 0.17f)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetEase(Ease.Linear));
            sequence.Play();

            m_CueBallView.MovementStarted(GetDirectionToVector3(Direction.Up), true);

            // Coroutines need a MonoBehaviour to run on, and this controller is not one, so the
            // GamePlayController singleton hosts the coroutine.
            Singleton<GamePlayController>.Instance.StartCoroutine(SetUpBallsCR());
        }
    }

    IEnumerator SetUpBallsCR()
    {
        yield return nextStageWait;
        SetUpCueBall();
        SetUpBalls();
    }

    /// <summary>
    /// Destroys every tracked ball GameObject, including any parked under keys of 1000 or more, and
    /// empties both lookups.
    /// </summary>
    private void ClearBalls()
    {
        foreach (KeyValuePair<int, Transform> item in ballDict)
        {
            GameObject.Destroy(item.Value.gameObject);
        }

        ballDict.Clear();
        ballRefsDict.Clear();
    }

    /// <summary>
    /// Snaps the cue ball to its cell with no rotation, and builds a new CueBallView around its
    /// CueBallRefs. HitBall, WrongHit and ResetCueBallRotation use the cueBallRefs and
    /// m_CueBallView set here.
    /// </summary>
    private void SetUpCueBall()
    {
        LevelModel levelModel = GamePlayData.CurrenLevelModel;
        cueBall.localEulerAngles = Vector3.zero;
        cueBall.localPosition = new Vector3(levelModel.cueBallIndex % levelModel.columns, 0,
            -levelModel.cueBallIndex / GamePlayData.CurrenLevelModel.columns);
        cueBallRefs = cueBall.GetComponent<CueBallRefs>();
        m_CueBallView = new CueBallView(cueBallRefs);
        m_CueBallView.SetBallTrailState(true);
    }

    /// <summary>
    /// poolState stays CreatingLevel, which blocks shots, until AnimateBalls finishes the pop-in.
    /// </summary>
    private void SetUpBalls()
    {
        LevelModel levelModel = GamePlayData.CurrenLevelModel;
        poolState = PoolState.CreatingLevel;

        Material[] listOfMaterials =
            Utility.Shuffle(new List<Material>(UIIconsData.Instance.ballsMaterials)).ToArray();

        // Each pattern entry becomes a key in both dictionaries, so a cell repeated in
        // levelPatternList makes Dictionary.Add throw ArgumentException.
        for (int i = 0; i < levelModel.numberOfBalls; i++)
        {
            Transform temp_ball = GameObject.Instantiate(gameControllerRefs.ballPrefab, gameControllerRefs.ballContrainer).transform;
            temp_ball.gameObject.SetActive(true);
            temp_ball.localEulerAngles = Vector3.zero;
            temp_ball.localPosition = new Vector3(levelModel.levelPatternList[i] % levelModel.columns, 0,
                -(levelModel.levelPatternList[i] / GamePlayData.CurrenLevelModel.columns));
            // Balls start at zero scale so that AnimateBalls can pop them in.
            temp_ball.localScale = Vector3.zero;
            ballDict.Add(levelModel.levelPatternList[i], temp_ball);

            BallRefs ballRefs = temp_ball.GetComponent<BallRefs>();
            // Materials come from a shuffled copy and are reused in turn once the balls outnumber
            // them. For example, with 4 materials, ball 5 gets material 1 again.
            ballRefs.ballMeshRenderer.material = listOfMaterials[i % listOfMaterials.Length];
            // Adds a random turn of 0 to 180 degrees about the vertical axis, so balls sharing a
            // material don't all face the same way.
            ballRefs.ballMeshRenderer.transform.localEulerAngles += Vector3.up * Random.value * 180;
            ballRefsDict.Add(levelModel.levelPatternList[i], ballRefs);

        }

        AnimateBalls();
    }

    /// <summary>
    /// Pops the balls in a random order, one every 0.1 s. Ball i grows to 1.3 from 0.1·i over 0.15
    /// s, then settles to 1 from 0.15 + 0.1·i over 0.05 s. With 10 balls the last tween ends at 1.1
    /// s.
    /// </summary>
    private void AnimateBalls()
    {
        List<int> ballKeys = Utility.Shuffle(new List<int>(ballDict.Keys));

        Sequence sequence = DOTween.Sequence();

        sequence.AppendInterval(0.1f);

        for (int i = 0; i < ballKeys.Count; i++)
        {
            Transform ball = Utility.GetValue(ballDict, ballKeys[i]);
            sequence.Insert(0.1f * (i),
                    ball.DOScale(Vector3.one * 1.3f, 0.15f))
                .Insert(0.15f + 0.1f * i,
                    ball.DOScale(Vector3.one, 0.05f));

        }

        // Shooting is enabled only once every pop-in has finished.
        sequence.OnComplete(() =>
        {
            poolState = PoolState.Ready;
        });
    }

    /// <summary>
    /// ballIndexesList holds the hit balls in the order they are struck. Entry 0 is the first ball
    /// the cue ball reaches. borderPoint is the cell where the last ball stops when nothing is
    /// potted. When isPocketAvailable is true, the last ball instead travels moveablePointsCount
    /// cells plus one past its own cell into the pocket.
    /// </summary>
    public void HitBall(int lastCueBallIndex, List<int> ballIndexesList, Direction direction, List<int> tableState, bool isVictoryShot, bool isPocketAvailable, int borderPoint, int moveablePointsCount)
    {
        poolState = PoolState.CueBallMoving;

        // revert moves 
        ballSequence.Complete();
        // The previous shot's sequence is completed before it is killed, so its balls sit on their
        // final cells before the new shot reads their positions.
        ballSequence.Kill();
        ballSequence = DOTween.Sequence();
        // The cue ball stops on the cell just before the first hit ball, on the side the shot
        // comes from.
        int cueBallUpdatedIndex = GetUpdatedBallIndex(direction, ballIndexesList[0]);
        float newPosX = cueBallUpdatedIndex % GamePlayData.CurrenLevelModel.columns;
        float newPosZ = -cueBallUpdatedIndex / GamePlayData.CurrenLevelModel.columns;

        List<int> trakingList = new List<int>();

        // Example: moving 3 cells to the right gives a time of 0.04 × 3 = 0.12 s. A distance under
        // half a cell is treated as 0.5, which gives 0.02 s.
        float animationTime = oneStepMoveTime * GetAnimationTime(direction, cueBall.localPosition, newPosX, newPosZ);
        Vector3 fromDirectionVector = GetDirectionToVector3(direction);


        // The extra 0.3 along the shot direction pushes the ball slightly into its target so it
        // visibly strikes it. The next step in the chain moves the ball back by that amount.
        ballSequence.Append(cueBall.DOLocalMove(new Vector3(newPosX, 0, newPosZ) + fromDirectionVector * 0.3f, animationTime)
            .SetEase(Ease.Linear)
            .OnComplete(m_CueBallView.MovementEnded));

        // Because of WorldAxisAdd, the spin is added on a world axis that lies perpendicular to
        // the travel, so the mesh appears to roll.
        ballSequence.Join(cueBallRefs.ballMeshRenderer.transform.DOLocalRotate(GetDirectionVector(direction) * rotationMultiplier * animationTime, animationTime, RotateMode.WorldAxisAdd)
            .SetEase(Ease.Linear)
            .OnComplete(() => { ResetCueBallRotation(); }));

        m_CueBallView.MovementStarted(fromDirectionVector, true);


        // lastBall and lastBallPosition let each later step pull the previous striker back from
        // its 0.3 overshoot onto its exact cell.
        Transform lastBall = cueBall;
        Vector3 lastBallPosition = new Vector3(newPosX, 0, newPosZ);
        for (int i = 0; i < ballIndexesList.Count; i++)
        {
            //pot ball
            if (i + 1 >= ballIndexesList.Count && isPocketAvailable)
            {
                // update Ball pos
                newPosX = ballIndexesList[i] % GamePlayData.CurrenLevelModel.columns;
                newPosZ = -ballIndexesList[i] / GamePlayData.CurrenLevelModel.columns;
                Vector3 temp_pos = new Vector3(newPosX, 0, newPosZ);

                // Example: a ball at (2, 0, -3) shot Up with moveablePointsCount 2 ends at z = -3
                // + 2 + 1 = 0.
                temp_pos = GetRespectivePocketPositionBasedOnMoveablePoints(temp_pos, direction, 1.0f, moveablePointsCount);
                Transform ball = Utility.GetValue(ballDict, ballIndexesList[i]);
                Transform innerBall = Utility.GetValue(ballRefsDict, ballIndexesList[i]).innerBall;
                BallRefs ballRefs = Utility.GetValue(ballRefsDict, ballIndexesList[i]);
                animationTime = oneStepMoveTime * GetAnimationTime(direction, ball.localPosition, temp_pos.x, temp_pos.z);

                // The potted ball keeps its original index both in the history and in ballDict.
                // UndoLastMove looks it up there to bring it back.
                trakingList.Add(ballIndexesList[i]);

                // The striker settles over 0.3 s while the potted ball rolls out. Once it arrives,
                // the pot animation, the coin reward (not given on Bonus levels), the particle
                // burst moved to the pot spot at a fixed height, the glow refresh and any
                // level-complete event run. poolState becomes BallHit, and PotBallAnimation's
                // coroutine later sets CueBallStops.
                ballSequence
                    .AppendCallback(() => PlayBallHitSound())
                    .Append(ball.DOLocalMove(temp_pos, animationTime)
                        .SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            PotBallAnimation(ball, direction, ballRefs);
                            if (GamePlayData.CurrenLevelModel.levelType != LevelType.Bonus)
                            {
                                Singleton<GamePlayController>.Instance.CollectPocketCoin(ball.position);
                            }
                            Vibration.Vibrate(ImpactFeedback.Medium);
                            gameControllerRefs.ballPotParticle.Stop();
                            gameControllerRefs.ballPotParticle.transform.position = ball.position;
                            Vector3 temp_Pos = gameControllerRefs.ballPotParticle.transform.localPosition;
                            temp_Pos.y = 3.96f;
                            gameControllerRefs.ballPotParticle.transform.localPosition = temp_Pos;
                            gameControllerRefs.ballPotParticle.Play();
                            Singleton<GamePlayController>.Instance.UpdateTileGlow();

                            if (isVictoryShot)
                            {
                                m_CueBallView.SetBallTrailState(false);
                                EventManager.DoFireLevelCompleteEvent();
                            }

                            ball.DOKill();
                            poolState = PoolState.BallHit;
                        }))
                    .Join(lastBall.DOLocalMove(lastBallPosition, 0.3f)
                        .SetEase(Ease.Linear))
                    .Join(innerBall.DOLocalRotate(GetDirectionVector(direction) * (1080 + Random.Range(-10f, 10f)), animationTime, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear)
                    )
                    .AppendCallback(() => PlayBallPotSound());
            }
            else
            {
                bool isLastBall = i + 1 >= ballIndexesList.Count;
                // A ball that is not last stops on the cell just before the next ball in the
                // chain. The last one stops at borderPoint.
                int nextBallIndex = isLastBall ? borderPoint : GetUpdatedBallIndex(direction, ballIndexesList[i + 1]);

                newPosX = nextBallIndex % GamePlayData.CurrenLevelModel.columns;
                newPosZ = -nextBallIndex / GamePlayData.CurrenLevelModel.columns;

                Transform ball = Utility.GetValue(ballDict, ballIndexesList[i]);
                Transform innerBall = Utility.GetValue(ballRefsDict, ballIndexesList[i]).innerBall;
                animationTime = oneStepMoveTime * GetAnimationTime(direction, ball.localPosition, newPosX, newPosZ);
                ballSequence
                    .AppendCallback(() => PlayBallHitSound())
                    .Append(lastBall.DOLocalMove(lastBallPosition, 0.05f)
                        .SetEase(Ease.Linear))
                    .Join(innerBall.DOLocalRotate(GetDirectionVector(direction) * (1080 + Random.Range(-10f, 10f)), animationTime, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear))
                    .Join(ball.DOLocalMove(new Vector3(newPosX, 0, newPosZ) + fromDirectionVector * 0.3f, animationTime)
                        .SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            //on last ball complete animation
                            if (isLastBall)
                            {
                                Singleton<GamePlayController>.Instance.UpdateTileGlow();
                                ball.DOKill();
                                poolState = PoolState.BallHit;
                                Vibration.Vibrate(ImpactFeedback.Heavy);
                            }
                        }));
                // The moved ball is taken out under its old key before it is added under
                // nextBallIndex. Without this the same Transform would sit under two keys.
                ballDict.Remove(ballIndexesList[i]);
                ballRefsDict.Remove(ballIndexesList[i]);

                //add/update index to hit ball dictionary
                int count = 1;
                // If another entry already holds nextBallIndex, that entry is parked at
                // nextBallIndex + 1000·n, using the first free n. For example, with 12 and 1012
                // both taken, it moves to 2012.
                int offset = 1000;
                int new_index = nextBallIndex + (offset * count);

                if (!ballDict.ContainsKey(nextBallIndex))
                {
                    ballDict.Add(nextBallIndex, ball);
                }
                else
                {
                    Transform tempBall = ballDict[nextBallIndex];
                    ballDict.Remove(nextBallIndex);
                    while (ballDict.ContainsKey(new_index))
                    {
                        count++;
                        new_index = nextBallIndex + (offset * count);
                    }

                    ballDict.Add(new_index, tempBall);
                    ballDict.Add(nextBallIndex, ball);
                }

                if (!ballRefsDict.ContainsKey(nextBallIndex))
                {
                    ballRefsDict.Add(nextBallIndex, ball.GetComponent<BallRefs>());
                }
                else
                {
                    // Parks the refs under the new_index found by the ballDict loop above, so both
                    // dictionaries file the parked ball under the same key.
                    BallRefs ballRefs = ballRefsDict[nextBallIndex];
                    ballRefsDict.Remove(nextBallIndex);
                    ballRefsDict.Add(new_index, ballRefs);
                    ballRefsDict.Add(nextBallIndex, ball.GetComponent<BallRefs>());
                }

                // track index for hit ball
                trakingList.Add(nextBallIndex);

                // assign current ball index to use it for backward motion
                lastBall = ball;
                // The next step, or the closing step below for the last ball, moves this ball back
                // onto this exact cell.
                lastBallPosition = new Vector3(newPosX, 0, newPosZ);
                if (isLastBall)
                {
                    // This OnComplete belongs to the whole shot sequence, so CueBallStops is set
                    // only after every tween in it has ended.
                    ballSequence.Append(lastBall.DOLocalMove(lastBallPosition, 0.15f).SetEase(Ease.Linear))
                        .OnComplete(() =>
                        {
                            Singleton<GamePlayController>.Instance.UpdateTileGlow();
                            poolState = PoolState.CueBallStops;
                        });
                }
            }

            ballSequence.Play();
        }

        // keep track on last hit state
        TrackBallState(lastCueBallIndex, ballIndexesList, direction, tableState, trakingList, isPocketAvailable);
    }

    /// <summary>
    /// Only stops ballSequence. Balls stay wherever the tweens left them.
    /// </summary>
    public void FastForwardAnimation()
    {
        ballSequence.Kill();
    }

    /// <summary>
    /// Each new pot restarts the state coroutine, so CueBallStops is set ballPotAnimationTime after
    /// the latest pot rather than the first.
    /// </summary>
    private void PotBallAnimation(Transform ball, Direction direction, BallRefs ballRefs)
    {
        if (changStateToCueBallStopCR != null)
        {
            Singleton<GamePlayController>.Instance.StopCoroutine(changStateToCueBallStopCR);
            changStateToCueBallStopCR = null;
        }

        Sequence tempsequence = DOTween.Sequence();

        potSequencesQueue.Enqueue(tempsequence);

        changStateToCueBallStopCR = Singleton<GamePlayController>.Instance.StartCoroutine(ChangStateToCueBallStopCR());
        // The ball drops 1.5 units and shrinks to 0.75 over 0.7 s. On Simple levels, while the
        // ball dispenser is not removed, it is then moved to the left pocket target for Left or Up
        // shots and to the right target otherwise, and physics takes over.
        tempsequence.Append(ball.DOLocalMoveY(-1.5f, ballPotAnimationTime)
                .SetEase(Ease.OutQuad))
            .Join(ball.DOScale(Vector3.one * 0.75f, ballPotAnimationTime))
            .OnComplete(() =>
            {
                if (!Singleton<MSPluginManager>.Instance.IsBallDispenserRemoved &&
                    GamePlayData.CurrenLevelModel.levelType == LevelType.Simple)
                {
                    if (direction == Direction.Left || direction == Direction.Up)
                    {
                        ball.position = GamePlayData.CurrentTableRefs.leftPocketPotPosition == null
                            ? Vector3.zero
                            : GamePlayData.CurrentTableRefs.leftPocketPotPosition.position;
                    }
                    else
                    {
                        ball.position = GamePlayData.CurrentTableRefs.leftPocketPotPosition == null
                            ? Vector3.zero
                            : GamePlayData.CurrentTableRefs.rightPocketPotPosition.position;
                    }

                    ball.localScale = Vector3.one;
                    ballRefs.ballRB.isKinematic = false;
                }

                DequeuePotSequences();
            });
    }

    /// <summary>
    /// Kills and removes the oldest queued pot sequence. Does nothing when the queue is empty.
    /// </summary>
    private void DequeuePotSequences()
    {
        if (potSequencesQueue.Count > 0)
        {
            potSequencesQueue.Peek().Kill();
            potSequencesQueue.Dequeue();
        }
    }

    private void ResetAnimations()
    {
        foreach (KeyValuePair<int, Transform> item in ballDict)
        {
            item.Value.DOKill();
        }
    }

    /// <summary>
    /// Stops the current shot and any wrong-hit bounce, snaps the cue ball to
    /// GamePlayData.CueBallIndex, and kills every queued pot sequence. The count is taken first
    /// because each DequeuePotSequences call shrinks the queue.
    /// </summary>
    public void ResetAllAnimationAndSequences()
    {
        ballSequence.Kill();
        ResetWrongHitSequence();
        ResetCueBallPosition();
        int _tempCount = potSequencesQueue.Count;
        for (int i = 0; i < _tempCount; i++)
        {
            DequeuePotSequences();
        }

        potSequencesQueue.Clear();
    }

    IEnumerator ChangStateToCueBallStopCR()
    {
        yield return new WaitForSeconds(ballPotAnimationTime);
        poolState = PoolState.CueBallStops;
    }

    private void ResetWrongHitSequence()
    {
        wrongMoveSequence.Complete();
        wrongMoveSequence.Kill();
    }

    /// <summary>
    /// Uses the same index-to-position mapping as the rest of the file, read from
    /// GamePlayData.CueBallIndex.
    /// </summary>
    private void ResetCueBallPosition()
    {
        Vector3 pos = Vector3.zero;
        pos.x = GamePlayData.CueBallIndex % GamePlayData.CurrenLevelModel.columns;
        pos.z = -GamePlayData.CueBallIndex / GamePlayData.CurrenLevelModel.columns;
        cueBall.localPosition = pos;
    }

    /// <summary>
    /// The cue ball moves out toward the pocket point and yoyos back, so it ends on its own cell.
    /// Example: moveablePointsCount 8 gives 8.1 cells × 0.025 = 0.2025 s each way. The sound fires
    /// 0.15 s before the outward move ends, at about 0.05 s.
    /// </summary>
    public void WrongHit(Direction direction, int moveablePointsCount)
    {
        ResetWrongHitSequence();
        ResetCueBallPosition();
        wrongMoveSequence = DOTween.Sequence();
        poolState = PoolState.CueBallMoving;
        Vector3 movePosition = GetRespectivePocketPositionBasedOnMoveablePoints(cueBall.localPosition, direction, 0.1f, moveablePointsCount);
        m_CueBallView.MovementStarted(GetDirectionToVector3(direction), false);
        float animationTime = wrongHitoneStepMoveTime * GetAnimationTime(direction, cueBall.localPosition, movePosition.x, movePosition.z);
        wrongMoveSequence.Append(cueBall.DOLocalMove(movePosition, animationTime)
                .SetEase(Ease.InSine)
                .SetLoops(2, LoopType.Yoyo))
            .Join(cueBallRefs.ballMeshRenderer.transform.DOLocalRotate(GetDirectionVector(direction) * rotationMultiplier * animationTime, animationTime, RotateMode.WorldAxisAdd)
                .SetEase(Ease.Linear)
                .SetLoops(2, LoopType.Yoyo))
            .OnComplete(() =>
            {
                poolState = PoolState.CueBallStops;
                m_CueBallView.MovementEnded();
                ResetCueBallRotation();
            });
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(animationTime - 0.15f).AppendCallback(() => PlayWrongMoveSound());
    }

    /// <summary>
    /// The running spin is killed and X is set to -30. The mesh then spins a further 540 degrees
    /// about Y, in a randomly chosen direction, over 0.4 s.
    /// </summary>
    private void ResetCueBallRotation()
    {
        cueBallRefs.ballMeshRenderer.transform.DOKill();
        Vector3 localEulerAngle = cueBallRefs.ballMeshRenderer.transform.localEulerAngles;
        localEulerAngle.x = -30;
        cueBallRefs.ballMeshRenderer.transform.localEulerAngles = localEulerAngle;
        cueBallRefs.ballMeshRenderer.transform.DOBlendableLocalRotateBy(new Vector3(-30, Mathf.Sign(Random.Range(-1f, 1f)) * 540f, 0), 0.4f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// Sets the coordinate on the shot's axis to a line just outside the grid. With rows 5 and
    /// offset 0.1, Down gives z = -4.9. Left gives x = -0.9, and any other direction is treated as
    /// Left.
    /// </summary>
    private Vector3 GetRespectivePocketPosition(Vector3 position, Direction direction, float pocketPotOffset)
    {
        switch (direction)
        {
            case Direction.Up:
                position.z = 1 - pocketPotOffset;
                break;
            case Direction.Down:
                position.z = -GamePlayData.CurrenLevelModel.rows + pocketPotOffset;
                break;
            case Direction.Right:
                position.x = GamePlayData.CurrenLevelModel.columns - pocketPotOffset;
                break;
            case Direction.Left:
            default:
                position.x = -1 + pocketPotOffset;
                break;
        }

        return position;
    }

    /// <summary>
    /// Moves the position moveablePointsCount plus pocketPotOffset units along the shot direction.
    /// Any unlisted direction is treated as Left.
    /// </summary>
    private Vector3 GetRespectivePocketPositionBasedOnMoveablePoints(Vector3 position, Direction direction, float pocketPotOffset, int moveablePointsCount)
    {
        switch (direction)
        {
            case Direction.Up:
                position.z = position.z + moveablePointsCount + pocketPotOffset;
                break;
            case Direction.Down:
                position.z = position.z - moveablePointsCount - pocketPotOffset;
                break;
            case Direction.Right:
                position.x = position.x + moveablePointsCount + pocketPotOffset;
                break;
            case Direction.Left:
            default:
                position.x = position.x - moveablePointsCount - pocketPotOffset;
                break;
        }

        return position;
    }
    /// <summary>
    /// Returns the rotation axis that makes a ball appear to roll in the given direction. Up spins
    /// about +X, Down about -X, Left about +Z, and anything else about -Z.
    /// </summary>
    private Vector3 GetDirectionVector(Direction direction)
    {
        return direction == Direction.Up ? Vector3.right : direction == Direction.Down ? Vector3.left : direction == Direction.Left ? Vector3.forward : Vector3.back;
    }

    /// <summary>
    /// Gives the distance travelled along the shot's axis, measured in cells, with 0.5 as the
    /// minimum. For example, moving z from -4 to -1 gives 3.
    /// </summary>
    private float GetAnimationTime(Direction direction, Vector3 firstPos, float xPos, float zPos)
    {
        return direction == Direction.Up || direction == Direction.Down
            ? Mathf.Max(0.5f, Mathf.Abs(firstPos.z - zPos))
            : Mathf.Max(0.5f, Mathf.Abs(firstPos.x - xPos));
    }

    /// <summary>
    /// Returns the neighbouring cell on the side the shot comes from. For Up that is the row below,
    /// so with 5 columns, ball 7 gives 12. For Right it is ball index minus one. Any unlisted
    /// direction falls back to minus one.
    /// </summary>
    private int GetUpdatedBallIndex(Direction direction, int ballIndex)
    {
        switch (direction)
        {
            case Direction.Up:
                return ballIndex + GamePlayData.CurrenLevelModel.columns;
            case Direction.Down:
                return ballIndex - GamePlayData.CurrenLevelModel.columns;
            case Direction.Right:
                return ballIndex - 1;
            case Direction.Left:
                return ballIndex + 1;
        }

        return ballIndex - 1;
    }

    /// <summary>
    /// Any unlisted direction returns Vector3.up.
    /// </summary>
    private Vector3 GetDirectionToVector3(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up: return Vector3.forward;
            case Direction.Down: return Vector3.back;
            case Direction.Right: return Vector3.right;
            case Direction.Left: return Vector3.left;

        }

        return Vector3.up;
    }

    /// <summary>
    /// HitBall passes isPocketAvailable as isValidMove, and UndoLastMove reads it to decide whether
    /// the last ball has to be respawned from the pocket.
    /// </summary>
    private void TrackBallState(int lastCueBallIndex, List<int> ballIndexesList, Direction direction, List<int> tableState,
        List<int> hitBallUpdatedIndex, bool isValidMove)
    {
        if (!IsTrackableState(hitBallUpdatedIndex))
        {
            return;
        }

        BallStateTrackModel temp = new BallStateTrackModel();
        temp.hitBallsIndexes = new List<int>();
        temp.tableState = new List<int>();
        temp.hitBallsUpdatedIndexes = new List<int>();

        temp.cueBallIndex = lastCueBallIndex;
        temp.directionOfHit = direction;
        temp.hitBallsCount = ballIndexesList.Count;
        temp.hitBallsIndexes.AddRange(ballIndexesList);
        temp.tableState.AddRange(tableState);
        temp.hitBallsUpdatedIndexes.AddRange(hitBallUpdatedIndex);
        temp.isValidMove = isValidMove;
        temp.currentCueBallIndex = GamePlayData.CueBallIndex;

        AddLastState(temp);
    }

    /// <summary>
    /// Returns false only when the cue ball index and the whole list of updated ball indexes, in
    /// the same order, match the top entry. That keeps a shot which changes nothing from filling
    /// the history.
    /// </summary>
    private bool IsTrackableState(List<int> hitBallUpdatedIndex)
    {
        if (ballStateTracker.Count == 0)
        {
            return true;
        }

        bool found = false;

        List<int> trackedUpdatedIndex = ballStateTracker.Peek().hitBallsUpdatedIndexes;

        if (GamePlayData.CueBallIndex == ballStateTracker.Peek().currentCueBallIndex
            && hitBallUpdatedIndex.Count == trackedUpdatedIndex.Count)
        {
            for (int i = 0; i < hitBallUpdatedIndex.Count; i++)
            {
                if (hitBallUpdatedIndex[i] != trackedUpdatedIndex[i])
                {
                    found = true;
                    break;
                }
            }
        }
        else
        {
            found = true;
        }


        return found;
    }

    private void AddLastState(BallStateTrackModel model)
    {
        ballStateTracker.Push(model);
    }
    /// <summary>
    /// Stack.Pop throws InvalidOperationException on an empty stack, so callers check
    /// CanUndoLastMove or CanResetMove first.
    /// </summary>
    private BallStateTrackModel RemoveLastState()
    {
        return ballStateTracker.Pop();
    }
    public bool CanShotBall()
    {
        return poolState != PoolState.CueBallMoving && poolState != PoolState.CreatingLevel;
    }

    /// <summary>
    /// Flips the direction. An unlisted direction gives Left.
    /// </summary>
    private Direction GetUndoDirection(Direction dir)
    {
        switch (dir)
        {
            case Direction.Down: return Direction.Up;
            case Direction.Up: return Direction.Down;
            case Direction.Left: return Direction.Right;
            case Direction.Right: return Direction.Left;
        }

        return Direction.Left;
    }
    public bool CanUndoLastMove()
    {
        return ballStateTracker.Count > 0 && poolState != PoolState.CueBallMoving;
    }

    public bool CanResetMove()
    {
        return ballStateTracker.Count > 0;
    }

    public void SetBallTrailState(bool state)
    {
        m_CueBallView.SetBallTrailState(state);
    }

    #endregion


    #region Undo

    /// <summary>
    /// Spends one gem, blocks input and replays the last tracked shot backwards, with animationTime
    /// as the per-cell time. The cue ball returns first, then each ball in hit order. The popped
    /// model is returned so the caller can restore other game state from it.
    /// </summary>
    public BallStateTrackModel UndoLastMove(float animationTime)
    {
        PlayerData.GemsCount--;
        poolState = PoolState.CueBallMoving;

        Vibration.Vibrate(ImpactFeedback.Medium);

        BallStateTrackModel stateModel = RemoveLastState();
        undoballSequence = DOTween.Sequence();
        int cueBallUpdateIndex = stateModel.cueBallIndex;
        float cueBallPosX = cueBallUpdateIndex % GamePlayData.CurrenLevelModel.columns;
        float cueBallPosZ = -cueBallUpdateIndex / GamePlayData.CurrenLevelModel.columns;

        // Reversing the direction makes the balls roll and spin the opposite way on the way back.
        Direction actionDir = GetUndoDirection(stateModel.directionOfHit);

        oneStepUnDoMoveTime = animationTime;
        oneStepUnDoMoveTime *= GetAnimationTime(actionDir, cueBall.localPosition, cueBallPosX, cueBallPosZ);
        undoballSequence.Append(cueBall.DOLocalMove(new Vector3(cueBallPosX, 0, cueBallPosZ), oneStepUnDoMoveTime)
            .SetEase(Ease.Linear));

        for (int i = 0; i < stateModel.hitBallsCount; i++)
        {
            // When the last ball was potted, it is not moved back along the table. It reappears on
            // its original cell, scaling up from zero, with physics turned off again.
            if (i + 1 >= stateModel.hitBallsCount && stateModel.isValidMove)
            {
                cueBallUpdateIndex = stateModel.hitBallsUpdatedIndexes[i];
                cueBallPosX = cueBallUpdateIndex % GamePlayData.CurrenLevelModel.columns;
                cueBallPosZ = -cueBallUpdateIndex / GamePlayData.CurrenLevelModel.columns;
                BallRefs ballRefs = Utility.GetValue(ballRefsDict, cueBallUpdateIndex);
                Transform ball = Utility.GetValue(ballDict, cueBallUpdateIndex);
                if (Utility.GetValue(ballRefsDict, cueBallUpdateIndex) != null)
                {
                    ballRefs = Utility.GetValue(ballRefsDict, cueBallUpdateIndex);
                    ball = Utility.GetValue(ballDict, cueBallUpdateIndex);
                }
                else
                {
                    // No entry sits at the pot index, so the entries parked at index + 1000, +
                    // 2000 and so on are each moved down by 1000. For example, 1012 becomes 12 and
                    // 2012 becomes 1012. ballRefs and ball end up holding the last entry moved.
                    int count = 1;
                    int offset = 1000;
                    int new_index = cueBallUpdateIndex + (offset * count);
                    while (ballRefsDict.ContainsKey(new_index))
                    {
                        count++;
                        ballRefs = Utility.GetValue(ballRefsDict, new_index);
                        ballRefsDict.Remove(new_index);
                        ballRefsDict.Add(new_index - offset, ballRefs);

                        ball = Utility.GetValue(ballDict, new_index);
                        ballDict.Remove(new_index);
                        ballDict.Add(new_index - offset, ball);

                        new_index = cueBallUpdateIndex + (offset * count);
                    }
                }

                // Kills any pot or physics-driven tweens left on the ball before it is reset. The
                // extra 0.2 s gives the pop-in a slightly longer scale-up than a normal step.
                ballRefs.innerBall.DOKill();
                ball.DOKill();
                oneStepUnDoMoveTime += 0.2f;
                ballRefs.innerBall.DOBlendableLocalRotateBy(Vector3.one * -90, 0.1f);
                ballRefs.ballRB.isKinematic = true;
                ball.localScale = Vector3.zero;
                ballRefs.innerBall.localPosition = Vector3.up * 0.25f;
                ball.localPosition = new Vector3(cueBallPosX, 0, cueBallPosZ);
                undoballSequence.Append(ball.DOScale(Vector3.one, oneStepUnDoMoveTime).SetEase(Ease.OutBack));
            }
            else
            {
                bool isLastBall = i + 1 >= stateModel.hitBallsCount;
                oneStepUnDoMoveTime = animationTime;
                int index = stateModel.hitBallsIndexes[i];
                int updatedBallIndexes = stateModel.hitBallsUpdatedIndexes[i];
                cueBallPosX = index % GamePlayData.CurrenLevelModel.columns;
                cueBallPosZ = -index / GamePlayData.CurrenLevelModel.columns;

                Transform ball = Utility.GetValue(ballDict, updatedBallIndexes);
                Transform innerBall = Utility.GetValue(ballRefsDict, updatedBallIndexes).innerBall;
                // The last ball returns in a fixed animationTime + 0.1 s. Earlier balls use the
                // per-cell time scaled by distance.
                oneStepUnDoMoveTime = isLastBall
                    ? oneStepUnDoMoveTime + 0.1f
                    : oneStepUnDoMoveTime * GetAnimationTime(actionDir, ball.localPosition, cueBallPosX, cueBallPosZ);
                undoballSequence.Append(ball.DOLocalMove(new Vector3(cueBallPosX, 0, cueBallPosZ), oneStepUnDoMoveTime)
                    .SetEase(Ease.Linear));

                undoballSequence.Join(innerBall.DOLocalRotate(GetDirectionVector(actionDir) * (1080 + Random.Range(-10f, 10f)), oneStepUnDoMoveTime, RotateMode.FastBeyond360)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        //undo innerball
                        innerBall.DOBlendableLocalRotateBy(Vector3.one * -90, 0.1f);
                    })
                );
                // The ball is re-keyed from its post-shot cell back to its original cell, so a
                // later shot or undo finds it where it is drawn.
                ballDict.Remove(updatedBallIndexes);
                ballRefsDict.Remove(updatedBallIndexes);
                ballDict.Add(index, ball);
                ballRefsDict.Add(index, ball.GetComponent<BallRefs>());
            }

            // This runs on every pass of the loop, but the sequence keeps only the latest
            // callback, so CueBallStops is set once the whole undo sequence has finished.
            undoballSequence.OnComplete(() =>
            {
                poolState = PoolState.CueBallStops;
            });
            undoballSequence.Play();
        }

        return stateModel;
    }

    /// <summary>
    /// Both the sound and a heavy haptic pulse fire for each collision in the hit chain.
    /// </summary>
    public void PlayBallHitSound()
    {
        Singleton<SoundController>.Instance.PlaySfx(Sfx.BallHit, 0.5f, 1f);
        Vibration.Vibrate(ImpactFeedback.Heavy);
    }

    public void PlayWrongMoveSound()
    {
        Vibration.Vibrate(ImpactFeedback.Heavy);
        Singleton<SoundController>.Instance.PlaySfx(Sfx.WrongMove, 0.3f, 1f);
    }

    public void PlayBallPotSound()
    {
        Singleton<SoundController>.Instance.PlaySfx(Sfx.BallPot, 0.2f, 1f);
    }
    #endregion

    #region Gem
    /// <summary>
    /// Puts the gem on its level cell at 0.8 scale, then starts two endless tweens. It bobs to y
    /// 0.5 and back every 0.8 s, and turns 180 degrees every 2 s. GemHit's DOKill stops both.
    /// </summary>
    private void SetUpGem(LevelModel currentlevelModel)
    {
        gameControllerRefs.gemParent.DOKill();
        gameControllerRefs.gemParent.localRotation = Quaternion.identity;
        gameControllerRefs.gemParent.localScale = Vector3.one * 0.8f;
        gameControllerRefs.gemObj.localRotation = Quaternion.Euler(Vector3.right * -90);
        Vector3 pos = new Vector3(currentlevelModel.gemIndex % currentlevelModel.columns, 0,
            -(currentlevelModel.gemIndex / GamePlayData.CurrenLevelModel.columns));
        gameControllerRefs.gemParent.localPosition = pos;
        gameControllerRefs.gemParent.DOLocalMoveY(0.5f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        gameControllerRefs.gemParent.DOLocalRotate(Vector3.up * 180, 2, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        gameControllerRefs.gemContainer.SetActive(true);
    }

    /// <summary>
    /// Stops the idle tweens, then sends the gem in a 0.6 s arc of height 1.5 to gemTargetPosition.
    /// When it lands, the container is hidden and callBack runs.
    /// </summary>
    public void GemHit(TweenCallback callBack)
    {
        gameControllerRefs.gemParent.DOKill();
        gameControllerRefs.gemParent.localRotation = Quaternion.identity;

        gameControllerRefs.gemParent.DOJump(gemTargetPosition, 1.5f, 1, 0.6f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                gameControllerRefs.gemContainer.SetActive(false);
                callBack.Invoke();
            });


        // Runs alongside the jump, starting 0.1 s in, and tilts the gem mesh to -35 degrees over
        // 0.3 s.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f)
            .Append(gameControllerRefs.gemParent.DOScale(Vector3.one * 0.8f, 0.3f).SetEase(Ease.Linear))
            .Join(gameControllerRefs.gemObj.DOLocalRotate(Vector3.right * -35, 0.3f).SetEase(Ease.Linear))
            .Play();

    }

    #endregion
}
