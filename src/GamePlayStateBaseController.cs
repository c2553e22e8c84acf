using UnityEngine;

/// <summary>
/// Gives the game play controllers the engine's Instantiate and Destroy.
/// </summary>
public class GamePlayStateBaseController
{
    protected static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return Object.Instantiate(original, parent);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
