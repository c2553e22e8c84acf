/// <summary>
/// A plain class with no state or behavior of its own.
/// </summary>
public class SettingsController
{
}
