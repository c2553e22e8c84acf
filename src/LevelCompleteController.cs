using UnityEngine;

/// <summary>
/// A tap on the level complete view closes the views and starts the next level.
/// </summary>
public class LevelCompleteController : BaseController
{
    public override void Open(GameObject view, object viewModel)
    {
        base.Open(view, viewModel);
        SetTapAction(TapToContinue);
    }

    private void TapToContinue()
    {
        GameFlowController.Instance.ViewController.CloseAllViews();
        GamePlayController.Instance.LoadData();
        GamePlayController.Instance.SetCameraView();
        GamePlayController.Instance.GameStart();
    }
}
