/*
 * Drives one card in the skins list. FillData stores the skin's cost, builds a private copy of the
 * material with the skin texture, applies it to every preview mesh, and sets the starting look:
 * unselected, not in use, and locked unless owned. The view then toggles the selected and in-use
 * states, and a click passes the skin ID to CueBallSkins. Locked cards switch the material to the
 * grayscale shader and unlocked cards to the normal one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CueBallSkinsCardViewRefs : MonoBehaviour
{
    public Button m_CardButton;
    public GameObject m_ActiveState;
    public GameObject m_LockedState;
    public GameObject m_SelectedState;
    public GameObject m_UnSelectedState;
    public GameObject m_Tick;
    public GameObject m_UseText;
    public Text m_CostText;
    public Material m_defaultBallMaterial;
    public Shader m_NormalShader;
    public Shader m_GrayscaleShader;
    public UI3DMesh[] m_Balls;

    private CueBallSkinCost m_Cost;
    private Material m_BallMaterial;

    private void Awake()
    {
        m_CardButton.onClick.AddListener(CardButtonClicked);
    }

    private void OnDestroy()
    {
        // Destroys the material that CreateBallMaterial created for this card, because a material
        // made at runtime isn't released with the card's object.
        Destroy(m_BallMaterial);
    }

    public void FillData(CueBallSkinCost cost, Texture texture)
    {
        m_Cost = cost;
        m_BallMaterial = CreateBallMaterial(texture);
        m_CostText.text = m_Cost.m_Data.m_TargetValue.ToString();
        UpdateBallMaterial();
        UpdateCardsState();
    }

    private void UpdateCardsState()
    {
        SetUseState(false);
        SetLockState(!m_Cost.m_Owned);
        m_SelectedState.SetActive(false);
        m_UnSelectedState.SetActive(true);
    }

    public void OnCardSelected()
    {
        m_SelectedState.SetActive(true);
        m_UnSelectedState.SetActive(false);
        // The in-use state compares against the equipped skin, not the selected one, so previewing
        // a card you don't use leaves its tick off.
        bool isUsing = Singleton<CueBallSkins>.Instance.CurrentSelectedBall == m_Cost.m_ID;
        SetUseState(isUsing);
    }
    public void OnCardDeSelected()
    {
        m_SelectedState.SetActive(false);
        m_UnSelectedState.SetActive(true);
        bool isUsing = Singleton<CueBallSkins>.Instance.CurrentSelectedBall == m_Cost.m_ID;
        SetUseState(isUsing);
    }

    public void SetUseState(bool use)
    {
        m_Tick.SetActive(use);
        m_UseText.SetActive(!use);
    }

    public void SetLockState(bool locked)
    {
        m_ActiveState.SetActive(!locked);
        m_LockedState.SetActive(locked);
        if (locked)
        {
            m_BallMaterial.shader = m_GrayscaleShader;
        }
        else
        {
            m_BallMaterial.shader = m_NormalShader;
        }

    }

    private Material CreateBallMaterial(Texture texture)
    {
        // Copying the default material keeps its settings while letting each card change its
        // texture and shader without affecting other cards.
        Material material = new Material(m_defaultBallMaterial);
        material.SetTexture("_MainTex", texture);
        return material;
    }

    private void UpdateBallMaterial()
    {
        foreach (var item in m_Balls)
        {
            // Only the first material slot of each mesh is replaced before ResetData runs.
            item.m_Materials[0] = m_BallMaterial;
            item.ResetData();
        }
    }

    private void CardButtonClicked()
    {
        Singleton<CueBallSkins>.Instance.CardClicked(m_Cost.m_ID);
    }
}
