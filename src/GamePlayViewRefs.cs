/*
 * Scene references for the gameplay HUD, assigned in the Inspector and read by
 * GamePlayViewController.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayViewRefs : MonoBehaviour
{
	public Text m_LevelText;
	public Text m_WarningText;
	public Image m_WarningBG;
	public GameObject m_Hand;
	public GameObject warningContainer;
	public GameObject m_UndoButton;
	public GameObject m_RedoButton;
	public Text gemsText;
	public Transform gemTransform;
	public RectTransform movingGemPosition;
	public Transform bonusLevelBanner;
	public GameObject bonusLevelObject;
	public Transform bossLevelBanner;
	public GameObject bossLevelObject;
	public Transform levelProgressContainer;
	/// <summary>
	/// The three stage-state arrays are indexed in parallel and need entries for every stage up to
	/// stagesPerLevel.
	/// </summary>
	public GameObject[] currentStageState;
	public GameObject[] nextStageState;
	public GameObject[] playedStageState;
	public GameObject skipLevelParent;
	public GameObject skipLevelObj;
	public RectTransform bottomButtonContainer;
}
