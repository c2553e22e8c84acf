/*
 * Drives the gameplay HUD through the scene objects held in GamePlayViewRefs: level and stage
 * markers, undo/redo buttons, tutorial hand, warning popup, gem counter, bonus and boss banners,
 * skip-level button and the bottom button offset for banner ads. The constructor fetches the refs
 * and sets the layout, warning text, gem count and ad space once, and Open and Close then toggle
 * the root object. Level, tutorial and button logic read GamePlayData, so its level model and
 * stage must be set before those methods run. Tween sequences kept in fields are killed before
 * they are rebuilt, so repeated calls do not stack animations.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class GamePlayViewController : BaseController
{
	GamePlayViewRefs refs;

	private float screenSize;
	private float bannerShowSpeed = 0.25f;
	private Sequence warningSeq;
	private GameObject[] dividorBar;
	private float fillBarProgressionValue;

	private Sequence skipLevelSeq;
	private Sequence gemHitSeq;

	public GamePlayViewController ()
	{
		screenSize = Utility.DeviceAspectRatio () * GameConstants.canvasWidth;
		// Width over height sets the layout: a 1536x2048 screen gives 0.75 and a 1080x1920 screen
		// gives 0.5625, so both move the progress container up 50, while 1125x2436 gives about
		// 0.46 and leaves it in place.
		float phoneOrIpad = (float)Screen.width / Screen.height;
		refs = Singleton<GameRefs>.Instance.gamePlayViewRefs;
		if (phoneOrIpad > 0.55f) {
			Vector3 refVector = refs.levelProgressContainer.localPosition;
			refVector.y += 50;
			refs.levelProgressContainer.localPosition = refVector;
		}
		SetWarningText ();
		SetGemText (PlayerData.GemsCount);
		ManagerBannerAdSpace (Singleton<MSPluginManager>.Instance.IsBannerAdsShowing, Singleton<MSPluginManager>.Instance.BannerAdHeight);
	}

	public void Open (GameObject obj = null, object viewModel = null)
	{
		SetLevelTextState (true);
		SetState (true);
	}

	public void Close ()
	{
		SetState (false);
	}

	#region State manager methods
	void SetState (bool state)
	{
		// Every open or close hides the warning popup first, so one left mid-animation is not
		// visible when the view comes back.
		SetWarningContainerState (false);
		refs.gameObject.SetActive (state);
	}

	void SetWarningContainerState (bool state)
	{
		refs.warningContainer.SetActive (state);
	}

	void SetTutorialState (bool state)
	{
		refs.m_Hand.SetActive (state);
	}

	void SetLevelTextState (bool state)
	{
		refs.levelProgressContainer.gameObject.SetActive (state);
	}
	#endregion

	public void SetWarningText ()
	{
		refs.m_WarningText.text = TextConstants.WarningText.ToUpper ();
	}

	public void SetTutorial ()
	{
	    // The hand shows only on level 1 while CurrentStage is 1 or 2.
	    SetTutorialState(GamePlayData.CurrenLevelModel.levelId == 1 && !(GamePlayData.CurrentStage > 2));
    }

	public void UpdateLevelText ()
	{
		// The progress container is hidden on stage 1 and shown from stage 2 onward, even though
		// Open has just switched it on.
		SetLevelTextState (GamePlayData.CurrentStage > 1);
		refs.m_LevelText.text = "LEVEL " + GamePlayData.CurrenLevelModel.levelId;
		UpdateLevelProgressionState ();
	}

	public void ShowStateButtons ()
	{
		// Bonus levels and the first stage of level 1 return early, so the buttons stay as they
		// were and the tutorial hand is not hidden.
		if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus || (GamePlayData.CurrenLevelModel.levelId == 1 && GamePlayData.CurrentStage == 1)) {
			return;
		}
		// The punch plays only when the button is newly shown, so calling again on later moves
		// does not re-animate it.
		if (!refs.m_RedoButton.activeSelf) {
			refs.m_RedoButton.SetActive (true);
			refs.m_RedoButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10, 1f);
		}

		// The plugin manager's flag can hide the undo button even while redo is showing.
		if (!Singleton<MSPluginManager>.Instance.ShowUndoBtn) {
			refs.m_UndoButton.SetActive (false);
		} else if (!refs.m_UndoButton.activeSelf) {
			refs.m_UndoButton.SetActive (true);
			refs.m_UndoButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10, 1f);
		}

		SetTutorialState (false);

		// This event is sent on every call that gets past the early return.
		HCAdjustController.Instance ().SendAdjustEvent (HCAdjustController.TUTORIAL_COMPLETE);
	}

	public void HideStateButtons ()
	{
		refs.m_RedoButton.SetActive (false);
		refs.m_UndoButton.SetActive (false);
	}

	#region Warning Text
	public void ShowWarning ()
	{
		warningSeq.Kill ();
		warningSeq = DOTween.Sequence ();
		// Both alphas are set to zero and the container is put back at the origin, so each showing
		// fades in from clear and rises the same 120 units.
		Color warningColor = refs.m_WarningBG.color;
		warningColor.a = 0f;
		refs.m_WarningBG.color = warningColor;
		warningColor = refs.m_WarningText.color;
		warningColor.a = 0f;
		refs.m_WarningText.color = warningColor;
		refs.warningContainer.transform.localPosition = Vector3.zero;
		SetWarningContainerState (true);
		// Timeline: the rise runs 0–0.5s with the fade-ins overlapping it, the hold runs 0.5–0.9s,
		// the fade-out runs 0.9–1.1s, and then the container is hidden.
		warningSeq.Append (refs.warningContainer.transform.DOLocalMoveY (120f, 0.5f).SetEase (Ease.OutExpo))
			.Join (refs.m_WarningBG.DOFade (1, 0.2f).SetEase (Ease.Linear))
			.Join (refs.m_WarningText.DOFade (1, 0.3f).SetEase (Ease.Linear))
			.AppendInterval (0.4f)
			.Append (refs.m_WarningBG.DOFade (0, 0.2f).SetEase (Ease.Linear))
			.Join (refs.m_WarningText.DOFade (0, 0.2f).SetEase (Ease.Linear))
			.OnComplete (() => {
				SetWarningContainerState (false);
			})
			.Play ();
	}
	#endregion
	#region Gem Functionality
	public void SetGemText (int gemsCount)
	{
		refs.gemsText.text = gemsCount.ToString ();
	}
	public void GemHit (int gemCount)
	{
		// Complete jumps the previous pulse to its end before it is killed, so a quick second hit
		// starts from a finished pulse.
		gemHitSeq.Complete ();
		gemHitSeq.Kill ();
		gemHitSeq = DOTween.Sequence ();
		refs.gemTransform.localScale = Vector3.one * 0.3f;
		// The scale goes from 0.3 to 0.5 and back over 0.1s, and the count text changes at the
		// peak.
		gemHitSeq.Append (refs.gemTransform.DOScale (Vector3.one * 0.5f, 0.05f).SetEase (Ease.Linear).OnComplete (() => {
			SetGemText (gemCount);
		}))
		.Append (refs.gemTransform.DOScale (Vector3.one * 0.3f, 0.05f).SetEase (Ease.Linear))
		.Play ();
	}

	public Vector3 GetGemTargetPosition ()
	{
		return refs.movingGemPosition.position;
	}
	public void PopUpHudCoin ()
	{
		refs.gemTransform.DOKill ();
		refs.gemTransform.localScale = Vector3.one * 0.3f;
		// The target is 0.3 * 0.5 = 0.15, and the two yoyo loops shrink to 0.15 and return to 0.3.
		refs.gemTransform.DOScale (refs.gemTransform.localScale * 0.5f, 0.05f).SetLoops (2, LoopType.Yoyo);
	}
	#endregion

	#region Bonus Banner
	public void ShowBonusLevelBanner ()
	{
		// The banner starts off-screen at x -2000, slides to the centre in 0.25s, waits 0.5s,
		// exits to x 2000 and is then hidden. The boss banner below does the same with a 0.75s
		// wait.
		Vector3 locPos = refs.bonusLevelBanner.localPosition;
		locPos.x = -2000f;
		refs.bonusLevelBanner.localPosition = locPos;
		refs.bonusLevelObject.SetActive (true);
		DOTween.Sequence ()
		.Append (refs.bonusLevelBanner.DOLocalMoveX (0, bannerShowSpeed))
		.AppendInterval(0.5f)
		.Append (refs.bonusLevelBanner.DOLocalMoveX (2000, bannerShowSpeed))
		.OnComplete (() => {
			refs.bonusLevelObject.SetActive (false);
		});
	}

	public void ShowBossLevelBanner ()
	{
		Vector3 locPos = refs.bossLevelBanner.localPosition;
		locPos.x = -2000f;
		refs.bossLevelBanner.localPosition = locPos;
		refs.bossLevelObject.SetActive (true);
		DOTween.Sequence ()
		.Append (refs.bossLevelBanner.DOLocalMoveX (0, bannerShowSpeed))
		.AppendInterval(0.75f)
		.Append (refs.bossLevelBanner.DOLocalMoveX (2000, bannerShowSpeed))
		.OnComplete (() => {
			refs.bossLevelObject.SetActive (false);
		});
	}
	#endregion
	void UpdateLevelProgressionState ()
	{
		// This is the zero-based index of the current stage. For CurrentStage 3, indices 0–1 show
		// as played, 2 as current, and 3 up to stagesPerLevel - 1 as next. A stage outside
		// 1..stagesPerLevel indexes past the arrays.
		int stageValue = GamePlayData.CurrentStage - 1;
		ResetStagePoints ();
		for (int i = 0; i < stageValue; i++) {
			refs.playedStageState [i].transform.parent.gameObject.SetActive (true);
			refs.playedStageState [i].SetActive (true);
		}
		refs.currentStageState [stageValue].SetActive (true);
		refs.currentStageState [stageValue].transform.parent.gameObject.SetActive (true);
		for (int i = (stageValue + 1); i < GameConstants.stagesPerLevel; i++) {
			refs.nextStageState [i].transform.parent.gameObject.SetActive (true);
			refs.nextStageState [i].SetActive (true);
		}
	}

	public void ActivateAllCompletedStages ()
	{
		// Marks every stage of the level as played and shows no current or next markers.
		ResetStagePoints ();
		for (int i = 0; i < GameConstants.stagesPerLevel; i++) {
			refs.playedStageState [i].transform.parent.gameObject.SetActive (true);
			refs.playedStageState [i].SetActive (true);
		}
	}

	void ResetStagePoints ()
	{
		// The loop length comes from currentStageState, but the same index is used on the other
		// two arrays, so they need at least as many entries.
		for (int i = 0; i < refs.currentStageState.Length; i++) {
			refs.playedStageState [i].transform.parent.gameObject.SetActive (false);
			refs.currentStageState [i].SetActive (false);
			refs.nextStageState [i].SetActive (false);
			refs.playedStageState [i].SetActive (false);
		}
	}

	#region Skip Level
	public void HideSkipLevel ()
	{
		refs.skipLevelParent.SetActive (false);
	}

	public void ShowSkipLevel ()
	{
		// Both the looping sequence and any tweens on the parent are killed, since the loop below
		// never ends on its own.
		skipLevelSeq.Kill ();
		refs.skipLevelParent.transform.DOKill ();
		skipLevelSeq = DOTween.Sequence ();
		// The child slides in from 100 units left over 0.2s. Meanwhile the parent repeats forever:
		// grow from 0.6 to 0.7, wobble one way then the other, shrink back, and pause 0.4s.
		refs.skipLevelObj.transform.localPosition = Vector3.left * 100;
		refs.skipLevelParent.transform.localRotation = Quaternion.identity;
		refs.skipLevelParent.transform.localScale = Vector3.one * 0.6f;
		refs.skipLevelObj.transform.DOLocalMoveX (0, 0.2f).SetEase (Ease.OutExpo);
		skipLevelSeq.Append (refs.skipLevelParent.transform.DOScale (Vector3.one * 0.7f, 0.15f).SetEase (Ease.Linear))
			.Append (refs.skipLevelParent.transform.DOPunchRotation (Vector3.one * -5f, 0.15f, 6, 1).SetEase (Ease.Linear))
			.Append (refs.skipLevelParent.transform.DOPunchRotation (Vector3.one * 5f, 0.15f, 6, 1).SetEase (Ease.Linear))
			.Append (refs.skipLevelParent.transform.DOScale (Vector3.one * 0.6f, 0.15f).SetEase (Ease.Linear))
			.AppendInterval (0.4f)
			.SetLoops (-1)
			.Play ();
		refs.skipLevelParent.SetActive (true);
	}
	#endregion

	public void ManagerBannerAdSpace (bool isBannerShowing, float height)
	{
		// Both offsets move by the banner height, so a 150-unit banner lifts the container 150
		// units without resizing it.
		Vector2 bottomPosition = isBannerShowing ? Vector2.up * height : Vector2.zero;
		refs.bottomButtonContainer.offsetMin = bottomPosition;
		refs.bottomButtonContainer.offsetMax = bottomPosition;
	}
}
