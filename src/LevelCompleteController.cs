using UnityEngine;

/// <summary>
/// A tap on the level complete view closes the views; closing it, by tap or back, starts the next level.
/// </summary>
public class LevelCompleteController : BaseController
{
    public override void Open(GameObject view, object viewModel)
    {
        base.Open(view, viewModel);
        SetTapAction(TapToContinue);
    }

    public override void Close()
    {
        base.Close();
        GamePlayController.Instance.LoadData();
        GamePlayController.Instance.SetCameraView();
        GamePlayController.Instance.GameStart();
    }

    private void TapToContinue()
    {
        GameFlowController.Instance.ViewController.CloseAllViews();
    }
}
