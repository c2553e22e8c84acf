public enum Direction
{
    Up,
    Down,
    Left,
    Right,
    None
}

/// <summary>
/// LevelType and TableType share their numbering: TableController casts one to the other.
/// </summary>
public enum LevelType
{
    Simple,
    Boss,
    Bonus
}

public enum TableType
{
    Simple,
    Boss,
    Bonus
}

public enum LevelDataType
{
    Simple,
    Boss,
    Bonus
}

/// <summary>
/// None comes first, so the default is not Start: Update reads the state before Initialize.
/// </summary>
public enum GameState
{
    None,
    Start,
    End,
    AutoPlay
}

public enum PoolState
{
    CreatingLevel,
    Ready,
    CueBallMoving,
    BallHit,
    CueBallStops
}

public enum Sfx
{
    BallHit,
    BallPot,
    Coin,
    WrongMove,
    LevelComplete,
    StageComplete
}

public enum Music
{
    Up
}

public enum CueBallSkinCostType
{
    Free,
    Gems
}
