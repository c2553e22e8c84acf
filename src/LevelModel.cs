using System.Collections.Generic;

/// <summary>
/// One stage. Entry i of pocketIndex opens the pocket for entry i of ballPotDirectionList, whose
/// ints are Direction values.
/// </summary>
public class LevelModel
{
    public int levelId;
    public int tableId;
    public LevelType levelType;
    public int rows;
    public int columns;
    public int cueBallIndex;
    public List<int> levelPatternList;
    public int numberOfBalls;
    public List<int> ballPotDirectionList;
    public List<int> pocketIndex;
    public int gemIndex;
    public int zoneID;
}
