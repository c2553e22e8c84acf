/*
 * Holds the skins screen's UI references and, on Awake, connects its overlay, close, buy and use
 * buttons to CueBallSkins, so every action on the screen goes through that singleton and not the
 * view object. The overlay and close buttons both close the view. The use button also closes it
 * after equipping, because UseBall is called with its default argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class CueBallSkinsViewRefs : MonoBehaviour
{
    public RectTransform m_UiContainer;
    public RectTransform m_FloaterText;
    public RectTransform m_CueBallCardsContainer;
    public RectTransform m_ShowcaseCueBallContainer;
    public UI3DMesh m_ShowcaseBall;
    public Shader m_NormalUi3DMeshShader;
    public Shader m_GrayscaleUi3DMeshShader;
    public Text m_PriceText;
    public CueBallSkinsCardViewRefs m_CueBallCardViewPrefab;
    public Button m_BuyButton;
    public Button m_UseButton;
    public RectTransform m_UsingPanel;
    public Button m_OverlayButton;
    public Button m_CloseButtonClicked;
    public RectTransform m_skinsContainer;
    public RectTransform m_InfoContainer;

    private void Awake()
    {
        m_OverlayButton.onClick.AddListener(OverlayButtonClicked);
        m_CloseButtonClicked.onClick.AddListener(CloseButtonClicked);
        m_BuyButton.onClick.AddListener(BuyButtonClicked);
        m_UseButton.onClick.AddListener(UseButtonClicked);
    }

    private void OverlayButtonClicked()
    {
        Singleton<CueBallSkins>.Instance.CloseView();
    }

    private void CloseButtonClicked()
    {
        Singleton<CueBallSkins>.Instance.CloseView();
    }

    private void BuyButtonClicked()
    {
        Singleton<CueBallSkins>.Instance.BuyBall();
    }

    private void UseButtonClicked()
    {
        Singleton<CueBallSkins>.Instance.UseBall();
    }
}
