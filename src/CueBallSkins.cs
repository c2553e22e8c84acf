/*
 * Manages cue ball skins. Open reads the saved selection and the textures, AddData is then called
 * for each skin to build the cost list with saved ownership, and LoadingCompleted applies the
 * texture and counts the skins the player can afford. ShowView creates a CueBallSkinsView, whose
 * cards and buttons call back into CardClicked, BuyBall, UseBall and CloseView. Skin IDs start at
 * 1 and are used minus one to index both the cost list and the texture array, so both must be in
 * the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CueBallSkins : Singleton<CueBallSkins>
{
    private CueBallSkinsView m_CueBallSkinsView;
    private List<CueBallSkinCost> m_CueBallSkinsCost;
    private Texture[] m_BallTextures;
    private Material m_CueBallMaterial;

    public List<CueBallSkinCost> CueBallSkinsCost { get { return m_CueBallSkinsCost; } }

    public int CurrentSelectedBall { get; private set; }
    public int SelectedCard { get; private set; }

    private void OnEnable()
    {
        EventManager.OnGemCountChange += UpdateUnlockableBallsCount;
    }
    private void OnDisable()
    {
        EventManager.OnGemCountChange -= UpdateUnlockableBallsCount;
    }

    public void Open()
    {
        m_CueBallSkinsCost = new List<CueBallSkinCost>();
        CurrentSelectedBall = DatabaseManager.GetInt(GameConstants.CurrentCueBallSkin, 1);
        m_BallTextures = UIIconsData.Instance.cueBallsTextures;
        m_CueBallMaterial = UIIconsData.Instance.cueBallMaterial;
        // Setting -1, which no real count equals, makes the first UpdateUnlockableBallsCount fire
        // its event even when no skin is affordable.
        PlayerData.UnlockableBallsCount = -1;
    }

    public void AddData(CueBallSkinData data)
    {
        CueBallSkinCost cost = new CueBallSkinCost();
        // IDs follow the order skins are added, so the third skin added gets ID 3; the ID is also
        // appended to the save keys.
        cost.m_ID = m_CueBallSkinsCost.Count + 1;
        cost.m_Data = data;
        cost.m_CurrentValue = DatabaseManager.GetFloat(GameConstants.CueBallSkinCostCurrentValue + cost.m_ID, 0);
        // If nothing is saved, a skin counts as owned only when its cost type is Free.
        cost.m_Owned = DatabaseManager.GetBool(GameConstants.CueBallSkinOwned + cost.m_ID, data.m_Type == CueBallSkinCostType.Free);
        m_CueBallSkinsCost.Add(cost);
    }

    public void LoadingCompleted()
    {
        UpdateUnlockableBallsCount(PlayerData.GemsCount);
        UpdateCueBallTexture();
    }

    public void BuyBall()
    {
        CueBallSkinCost cost = m_CueBallSkinsCost[SelectedCard - 1];
        // With too few gems, the floater is shown and gems, ownership and selection are left
        // unchanged.
        if (cost.m_Data.m_TargetValue > PlayerData.GemsCount)
        {
            m_CueBallSkinsView.ShowNotEnoughCoinsFloater();
            return;
        }
        PlayerData.GemsCount -= (int)cost.m_Data.m_TargetValue;
        PlayerData.SaveGems();
        Singleton<GamePlayController>.Instance.UpdateGemText(PlayerData.GemsCount);
        CurrentSelectedBall = SelectedCard;
        cost.m_Owned = true;
        m_CueBallSkinsCost[CurrentSelectedBall - 1] = cost;
        DatabaseManager.SetBool(GameConstants.CueBallSkinOwned + cost.m_ID, cost.m_Owned);
        m_CueBallSkinsView.BuyBall(SelectedCard);
        // Passing false saves the new selection and marks the card as in use without closing the
        // view.
        UseBall(false);
        UpdateUnlockableBallsCount(PlayerData.GemsCount);
    }

    public void UseBall(bool closeView = true)
    {
        CurrentSelectedBall = SelectedCard;
        DatabaseManager.SetInt(GameConstants.CurrentCueBallSkin, CurrentSelectedBall);
        m_CueBallSkinsView.UseBall(SelectedCard);
        if (closeView)
        {
            CloseView();
        }
    }

    private void UpdateUnlockableBallsCount(int gemsCount)
    {
        int ballsCount = 0;
        int tempCount = gemsCount;
        // Unowned skins are taken greedily in list order, each subtracting its price from a
        // running total. With 100 gems and prices 80, 50, 30 the count is 2: 80 fits, 50 no longer
        // does, and 30 does.
        foreach (var item in m_CueBallSkinsCost)
        {
            if (!item.m_Owned && tempCount >= item.m_Data.m_TargetValue)
            {
                tempCount -= (int)item.m_Data.m_TargetValue;
                ballsCount++;
            }
        }
        // The event fires only when the count changes, so gem updates that don't change it stay
        // silent.
        if (ballsCount != PlayerData.UnlockableBallsCount)
        {
            PlayerData.UnlockableBallsCount = ballsCount;
            EventManager.DoFireOnUpdateUnlockableBallsCountEvent(ballsCount);
        }
    }

    public void UpdateCueBallTexture()
    {
        // Indexes the textures by the 1-based selection, so skin 1 uses textures[0].
        m_CueBallMaterial.SetTexture("_MainTex", m_BallTextures[CurrentSelectedBall - 1]);
    }

    public void ShowView()
    {
        // The view opens on the card that is currently in use.
        SelectedCard = CurrentSelectedBall;
        m_CueBallSkinsView = new CueBallSkinsView();
        m_CueBallSkinsView.Open(SelectedCard, m_BallTextures, m_CueBallSkinsCost);
        EventManager.DoFireHideCrossPromoEvent();
    }

    public void CloseView()
    {
        UpdateCueBallTexture();
        m_CueBallSkinsView.Close();
        EventManager.DoFireShowCrossPromoEvent();
    }

    public void CardClicked(int id)
    {
        m_CueBallSkinsView.CardClicked(id);
        SelectedCard = id;
        // Clicking an owned card equips it at once; an unowned card is only previewed until it is
        // bought.
        if (m_CueBallSkinsCost[id - 1].m_Owned)
        {
            UseBall(false);
        }
    }
}
