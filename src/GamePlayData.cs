/*
 * Holds static state for the level in play, including its model, table refs, cue ball index and
 * current stage. The view and gem code read these values to lay out gems and stages.
 */
using UnityEngine;

public class GamePlayData {
   
	private static LevelModel currenLevelModel;
	private static TableRefs currentTableRefs;
	private static int cueBallIndex;
	/// <summary>
	/// Used as a 1-based stage number: the progress display indexes its arrays with CurrentStage -
	/// 1.
	/// </summary>
	private static int currentStage;

	#region Properties
	public static LevelModel CurrenLevelModel { get { return currenLevelModel; } set { currenLevelModel = value; } }
	public static TableRefs CurrentTableRefs { get { return currentTableRefs; } set { currentTableRefs = value; } }
	public static int CueBallIndex { get { return cueBallIndex; } set { cueBallIndex = value; } }
	public static int CurrentStage { get { return currentStage; } set { currentStage = value; } }
	#endregion
}
