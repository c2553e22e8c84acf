/*
 * Builds and runs the cue ball skins screen as a plain object. Open loads the view prefab from
 * Resources into the scene's view container, creates one card per cost entry, selects the starting
 * card, slides the panel in from below, moves the bottom HUD clear of any banner and subscribes to
 * banner events. CueBallSkins passes clicks, purchases and use changes to this class, which
 * updates the card states, the info panel buttons and the showcase ball. Close unsubscribes, stops
 * the floater tween, and slides the panel down before destroying it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CueBallSkinsView
{
    private CueBallSkinsViewRefs m_ViewRefs;
    private Transform m_ViewContainer;
    private Texture[] m_BallTextures;
    private List<CueBallSkinCost> m_CueBallSkinsCost;
    private CueBallSkinsCardViewRefs m_SelectedCard;
    private CueBallSkinsCardViewRefs m_CurrentBallCard;
    private CueBallSkinsCardViewRefs[] m_CueBallSkinsCards;
    private Sequence m_FloaterSequence;
    public CueBallSkinsView()
    {
    }

    public void InitializeEvents()
    {
        EventManager.OnBannerAdsShown += BannerActivated;
        EventManager.OnBannerAdsHide += BannerDeactivated;
    }
    public void UnInitializeEvents()
    {
        EventManager.OnBannerAdsShown -= BannerActivated;
        EventManager.OnBannerAdsHide -= BannerDeactivated;
    }

    public void Open(int selectedId, Texture[] textures, List<CueBallSkinCost> costs)
    {
        m_ViewContainer = Object.FindObjectOfType<ViewRefs>().viewContainer;
        m_ViewRefs = Object.Instantiate(Resources.Load<CueBallSkinsViewRefs>("Views/CueBallSkinsView"), m_ViewContainer);
        m_ViewRefs.gameObject.SetActive(true);
        m_BallTextures = textures;
        m_CueBallSkinsCost = costs;
        // Cards are created in cost-list order, so card index id - 1 matches the skin with that
        // ID.
        m_CueBallSkinsCards = new CueBallSkinsCardViewRefs[m_CueBallSkinsCost.Count];
        LoadCueBallCards();
        CardClicked(selectedId);
        AnimateUI();
        AdjustBottomHudForBanner(Singleton<MSPluginManager>.Instance.BannerAdHeight, Singleton<MSPluginManager>.Instance.IsBannerAdsShowing);
        InitializeEvents();

    }

    public void Close()
    {
        // A null refs field means the view is already closed, so a second Close does nothing.
        if (m_ViewRefs == null)
        {
            return;
        }
        UnInitializeEvents();
        m_FloaterSequence.Kill();
        // The refs are kept in a local and the field is cleared first. The completion callback
        // still destroys the right object, and later calls already see the view as closed.
        CueBallSkinsViewRefs temp = m_ViewRefs;
        m_ViewRefs = null;

        temp.m_UiContainer.DOLocalMove(temp.m_UiContainer.localPosition + Vector3.down * 1920f, 0.15f).OnComplete(delegate ()
        {
            Object.Destroy(temp.gameObject);
        });
    }

    public void AnimateUI()
    {
        Vector3 initialPosition = m_ViewRefs.m_UiContainer.localPosition;
        // The panel starts 1920 units below its resting position and tweens back up over 0.25
        // seconds.
        m_ViewRefs.m_UiContainer.localPosition += Vector3.down * 1920f;
        m_ViewRefs.m_UiContainer.DOLocalMove(initialPosition, 0.25f);
    }

    private void LoadCueBallCards()
    {
        for (int i = 0; i < m_CueBallSkinsCards.Length; i++)
        {
            m_CueBallSkinsCards[i] = CreateCueBallCard(m_CueBallSkinsCost[i]);
        }
    }

    public CueBallSkinsCardViewRefs CreateCueBallCard(CueBallSkinCost cost)
    {
        CueBallSkinsCardViewRefs card = Object.Instantiate(m_ViewRefs.m_CueBallCardViewPrefab, m_ViewRefs.m_CueBallCardsContainer);
        card.gameObject.SetActive(true);
        card.FillData(cost, m_BallTextures[cost.m_ID - 1]);
        return card;
    }

    public void CardClicked(int id)
    {
        SelectCard(id);
        UpdateInfoPanel(id);
        SetShowcaseData(id);
    }

    public void UseBall(int id)
    {
        UpdateInfoPanel(id);
        // Clears the tick on the card used before, then the selected card becomes the one in use;
        // this relies on CardClicked having selected that same ID.
        if (m_CurrentBallCard != null)
        {
            m_CurrentBallCard.SetUseState(false);
        }
        m_CurrentBallCard = m_SelectedCard;
        m_SelectedCard.SetUseState(true);
    }

    public void BuyBall(int id)
    {
        m_SelectedCard.SetLockState(false);
        SetShowcaseData(id);
    }

    private void SelectCard(int id)
    {
        if (m_SelectedCard != null)
        {
            m_SelectedCard.OnCardDeSelected();
        }
        m_SelectedCard = m_CueBallSkinsCards[id - 1];
        m_SelectedCard.OnCardSelected();

        // The first card selected after Open is recorded as the card in use, because Open selects
        // the equipped skin.
        if (m_CurrentBallCard == null)
        {
            m_CurrentBallCard = m_SelectedCard;
        }
    }

    public void UpdateInfoPanel(int id)
    {
        bool owned = m_CueBallSkinsCost[id - 1].m_Owned;
        bool selected = Singleton<CueBallSkins>.Instance.SelectedCard == id;
        m_ViewRefs.m_BuyButton.gameObject.SetActive(!owned);
        // Punch-scales the buy button only when it is shown, that is, for an unowned skin.
        if (m_ViewRefs.m_BuyButton.gameObject.activeInHierarchy)
        {
            m_ViewRefs.m_BuyButton.transform.DOPunchScale(Vector3.one * 0.07f, 0.3f, 1, 1);
        }

        // An owned skin shows the Use button unless it is the selected card in CueBallSkins, in
        // which case the using panel shows instead.
        m_ViewRefs.m_UseButton.gameObject.SetActive(owned && !selected);
        m_ViewRefs.m_UsingPanel.gameObject.SetActive(owned && selected);
        m_ViewRefs.m_PriceText.text = m_CueBallSkinsCost[id - 1].m_Data.m_TargetValue.ToString();
    }

    public void SetShowcaseData(int id)
    {
        // Each change resets the showcase ball to a fixed angle: 180 degrees around Y and 30
        // degrees around X.
        m_ViewRefs.m_ShowcaseBall.transform.localEulerAngles = Vector3.up * 180 + Vector3.right * 30;
        m_ViewRefs.m_ShowcaseBall.m_Materials[0].SetTexture("_MainTex", m_BallTextures[id - 1]);
        // Unowned skins are shown in grayscale on the showcase ball, as they are on the cards.
        m_ViewRefs.m_ShowcaseBall.m_Materials[0].shader = m_CueBallSkinsCost[id - 1].m_Owned ? m_ViewRefs.m_NormalUi3DMeshShader : m_ViewRefs.m_GrayscaleUi3DMeshShader;
    }

    public void ShowNotEnoughCoinsFloater()
    {
        m_ViewRefs.m_FloaterText.gameObject.SetActive(true);
        // Killing the previous sequence restarts the floater from the start when buy is tapped
        // again while it is still running.
        m_FloaterSequence.Kill();
        Sequence s = m_FloaterSequence = DOTween.Sequence();
        // A near-instant move snaps the text to y 0, it then rises to 100 over one second and is
        // hidden at the end.
        s.Append(m_ViewRefs.m_FloaterText.DOLocalMoveY(0, 0.01f));
        s.Append(m_ViewRefs.m_FloaterText.DOLocalMoveY(100, 1f));
        s.AppendCallback(() =>
        {
            m_ViewRefs.m_FloaterText.gameObject.SetActive(false);
        });
    }

    private void BannerActivated(float height)
    {
        AdjustBottomHudForBanner(height, true);
    }

    private void BannerDeactivated()
    {
        AdjustBottomHudForBanner(0, false);
    }
    private void AdjustBottomHudForBanner(float height, bool isBannerVisible)
    {
        // With a 90-unit banner, the info container is shifted up by (0, 90) on both edges, while
        // the skins container only has its bottom edge raised. Without a banner, both offsets
        // return to zero.
        Vector2 bottomPosition = isBannerVisible?Vector2.up * height:Vector2.zero;
        Vector2 skinsPosition = isBannerVisible?Vector2.up * height:Vector2.zero;

        m_ViewRefs.m_InfoContainer.offsetMax = bottomPosition;
        m_ViewRefs.m_InfoContainer.offsetMin = bottomPosition;
        m_ViewRefs.m_skinsContainer.offsetMin = skinsPosition;

    }

}
