/*
 * Static events let game parts talk without holding references to each other. A sender calls a
 * DoFire method, and every handler subscribed to the matching event runs at once, synchronously,
 * inside that call. The senders shown here are PlayerData's gem setter and GameFlowController's
 * Escape check. The events are static, so each subscriber stays referenced until it unsubscribes;
 * a destroyed view should remove its handlers. A handler that throws stops the rest of the
 * invocation list, and the exception reaches the sender.
 */
using System;

/// <summary>
/// Game-wide events. Each DoFire method raises its event when anyone listens.
/// </summary>
public static class EventManager
{
    public static event Action<int> OnGemCountChange;
    public static event Action<int> OnUpdateUnlockableBallsCount;
    public static event Action<float> OnBannerAdsShown;
    public static event Action OnBannerAdsHide;
    public static event Action OnHideCrossPromo;
    public static event Action OnShowCrossPromo;
    public static event Action OnResumeGame;
    public static event Action OnGameOver;
    public static event Action<Direction> OnPlayerSwipe;
    public static event Action OnUndoLastMove;
    public static event Action OnResetMoves;
    public static event Action OnLevelComplete;
    public static event Action<int> OnGemHit;
    public static event Action OnSkipLevel;
    public static event Action<Views, object> OnOpenView;
    public static event Action OnCloseView;
    public static event Action OnBackButtonPressed;

    public static void DoFireGemCountChangeEvent(int gemsCount)
    {
        OnGemCountChange?.Invoke(gemsCount);
    }

    public static void DoFireOnUpdateUnlockableBallsCountEvent(int count)
    {
        OnUpdateUnlockableBallsCount?.Invoke(count);
    }

    public static void DoFireBannerAdsShownEvent(float height)
    {
        OnBannerAdsShown?.Invoke(height);
    }

    public static void DoFireBannerAdsHideEvent()
    {
        OnBannerAdsHide?.Invoke();
    }

    public static void DoFireHideCrossPromoEvent()
    {
        OnHideCrossPromo?.Invoke();
    }

    public static void DoFireShowCrossPromoEvent()
    {
        OnShowCrossPromo?.Invoke();
    }

    public static void DoFirePlayerSwipeEvent(Direction direction)
    {
        OnPlayerSwipe?.Invoke(direction);
    }

    public static void DoFireUndoLastMoveEvent()
    {
        OnUndoLastMove?.Invoke();
    }

    public static void DoFireResetMovesEvent()
    {
        OnResetMoves?.Invoke();
    }

    public static void DoFireLevelCompleteEvent()
    {
        OnLevelComplete?.Invoke();
    }

    public static void DoFireGemHitEvent(int id)
    {
        OnGemHit?.Invoke(id);
    }

    public static void DoFireSkipLevelEvent()
    {
        OnSkipLevel?.Invoke();
    }

    /// <summary>
    /// The object is passed through untouched and is null by default, so each OnOpenView handler
    /// must check it and cast it to the view model type it expects.
    /// </summary>
    public static void DoFireOpenViewEvent(Views id, object viewModel = null)
    {
        OnOpenView?.Invoke(id, viewModel);
    }

    public static void DoFireBackButtonPressedEvent()
    {
        OnBackButtonPressed?.Invoke();
    }
}
