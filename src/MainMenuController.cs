using UnityEngine;

/// <summary>
/// A tap on the main menu closes the views and starts play.
/// </summary>
public class MainMenuController : BaseController
{
    public override void Open(GameObject view, object viewModel)
    {
        base.Open(view, viewModel);
        SetTapAction(TapToStart);
    }

    private void TapToStart()
    {
        GameFlowController.Instance.ViewController.CloseAllViews();
        GamePlayController.Instance.SetCameraView();
        GamePlayController.Instance.GameStart();
    }
}
