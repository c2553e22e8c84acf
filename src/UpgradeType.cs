/// <summary>
/// Lists three upgrade kinds, each pinned to an explicit integer value.
/// </summary>
public enum UpgradeType
{
    Strength = 0,
    FirstThrow = 1,
    OfflineEarning = 2
}
