/*
 * Forwards UI button clicks to EventManager events for undo, reset and skip, and opens the cue
 * ball skins view.
 */
using UnityEngine;

public class GamePlayEventHandler : MonoBehaviour
{
	public void UndoClicked ()
	{
		EventManager.DoFireUndoLastMoveEvent ();
	}

	public void ResetMovesClicked ()
	{
		EventManager.DoFireResetMovesEvent ();
	}

	#region Shop
	public void CueBallSkinsButtonClicked ()
	{
		Singleton<CueBallSkins>.Instance.ShowView ();
	}

	public void SkipLevel ()
	{
		EventManager.DoFireSkipLevelEvent ();
	}
	#endregion

}
