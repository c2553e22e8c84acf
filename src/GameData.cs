/// <summary>
/// Collected letters, saved as they change.
/// </summary>
public static class GameData
{
    /// <summary>
    /// Every get and set goes straight to DatabaseManager, with nothing cached here; a get gives 0
    /// when nothing is saved.
    /// </summary>
    public static int CollectedLettersCount
    {
        get { return DatabaseManager.GetInt(GameConstants.CollectedLettersCount, 0); }
        set { DatabaseManager.SetInt(GameConstants.CollectedLettersCount, value); }
    }

    public static void AddCollectedLetter(int tableId)
    {
        // The key joins letterCollected with the table id, so each table keeps its own flag;
        // CollectedLettersCount is not changed by this call.
        DatabaseManager.SetBool(GameConstants.letterCollected + tableId, true);
    }
}
