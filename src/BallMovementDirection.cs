/*
 * Tracks, per direction, whether a ball may move that way and which integer points count as valid
 * moves. Reset sets every flag back to false and empties all four lists, so one instance can be
 * reused between checks.
 */
using System.Collections.Generic;
public class BallMovementDirection
{
    public bool up;
    public bool down;
    public bool left;
    public bool right;

    public List<int> validMovesPointsUpList;
    public List<int> validMovesPointsDownList;
    public List<int> validMovesPointsLeftList;
    public List<int> validMovesPointsRightList;

    public BallMovementDirection()
    {
        validMovesPointsUpList = new List<int>();
        validMovesPointsDownList = new List<int>();
        validMovesPointsLeftList = new List<int>();
        validMovesPointsRightList = new List<int>();
    }

    public void Reset()
    {
        up = false;
        down = false;
        left = false;
        right = false;

        validMovesPointsUpList.Clear();
        validMovesPointsDownList.Clear();
        validMovesPointsLeftList.Clear();
        validMovesPointsRightList.Clear();
    }
}
