using System.Collections.Generic;

/// <summary>
/// The cells a boss table blocks.
/// </summary>
public class HurdleModel
{
    public int tableId;
    public List<int> blockedIndexes;
}
