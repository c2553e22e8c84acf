#region UIController Enums
/// <summary>
/// Enum to store all the Views that define what UI is shown
/// </summary>
public enum Views {
    /// <summary>
    /// Numbered from zero by order; inserting a member shifts every later number.
    /// </summary>
    MainMenu,
    LevelComplete,
    Settings,
    QuitMenu
}

/// <summary>
/// Type of Warning to be shown
/// </summary>
public enum WarningType {
    NoVideoAvailable,
    InAppPurchaseFailed,
    NotEnoughCash
}
#endregion
