/// <summary>
/// The player's gems, in memory until SaveGems.
/// </summary>
public static class PlayerData
{
    private static int m_GemsCount;

    public static int GemsCount
    {
        get { return m_GemsCount; }
        // Every set fires the gem count event, even when the value is unchanged. The value is
        // stored only when SaveGems runs, so unsaved changes are lost on quit.
        set
        {
            m_GemsCount = value;
            EventManager.DoFireGemCountChangeEvent(m_GemsCount);
        }
    }

    public static int UnlockableBallsCount { get; set; }

    public static void SaveGems()
    {
        DatabaseManager.SetInt(GameConstants.GemsCount, m_GemsCount);
    }
}
