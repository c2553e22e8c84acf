/*
 * Plain data holder for one hit: its direction, the cue ball indices, the balls hit, whether the
 * move is valid, and the table state lists.
 */
using System.Collections.Generic;

public class BallStateTrackModel
{
    
    public Direction directionOfHit;
    public int cueBallIndex;
    public int hitBallsCount; 
    public int currentCueBallIndex; 
    public bool isValidMove;

    public List<int> hitBallsIndexes;
    public List<int> tableState;
    public List<int> hitBallsUpdatedIndexes;


}
