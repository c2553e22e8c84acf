using UnityEngine;

/// <summary>
/// The backdrop behind the table, filled for the level in play.
/// </summary>
public class BackgroundView : MonoBehaviour
{
    public int LevelId { get; private set; }

    public void FillBackground(int levelId)
    {
        LevelId = levelId;
    }

    public void LevelCompleted(int levelId)
    {
        LevelId = levelId;
    }
}
