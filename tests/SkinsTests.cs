using Xunit;

public class SkinsTests : SceneTest
{
    private void OpenShopWithGems(int gems)
    {
        // Gems are saved before StartScene so that the scene loads this amount.
        DatabaseManager.SetInt(GameConstants.GemsCount, gems);
        StartScene();
        StartPlay();
        Assert.True(Player.Tap("skins"));
        Player.Wait(0.5f);
    }

    [Fact]
    public void BuyWithEnoughGemsOwnsUsesAndSavesSkin()
    {
        OpenShopWithGems(30);

        // Card numbers start at 1 and CueBallSkinsCost indexes start at 0, so card 2 is entry 1.
        // It costs 10: 30 - 10 = 20, saved at once.
        Assert.True(Player.Tap("card 2"));
        Assert.True(Player.Tap("buy"));
        Player.Wait(0.5f);

        Assert.Equal(20, PlayerData.GemsCount);
        Assert.Equal(20, DatabaseManager.GetInt(GameConstants.GemsCount, 0));
        Assert.True(CueBallSkins.Instance.CueBallSkinsCost[1].m_Owned);
        Assert.Equal(2, CueBallSkins.Instance.CurrentSelectedBall);

        Assert.True(Player.Tap("close"));
        Player.Wait(0.5f);
        Assert.Equal("skin2", Player.Scene.CueBallMaterial.GetTexture("_MainTex").name);

        // Ownership and the selected skin must survive a restart.
        StartScene();
        Assert.True(CueBallSkins.Instance.CueBallSkinsCost[1].m_Owned);
        Assert.Equal(2, CueBallSkins.Instance.CurrentSelectedBall);
    }

    [Fact]
    public void BuyWithTooFewGemsShowsFloaterChangesNothingAndPlayGoesOnAfterClose()
    {
        OpenShopWithGems(30);

        // Card 4 costs more than 30 gems. Only the floater text shows, and gems, ownership and
        // selection stay as they were.
        Assert.True(Player.Tap("card 4"));
        Assert.True(Player.Tap("buy"));
        Player.Wait(0.1f);

        Assert.True(UnityEngine.Object.FindObjectOfType<CueBallSkinsViewRefs>().m_FloaterText.gameObject.activeSelf);
        Assert.Equal(30, PlayerData.GemsCount);
        Assert.False(CueBallSkins.Instance.CueBallSkinsCost[3].m_Owned);
        Assert.Equal(1, CueBallSkins.Instance.CurrentSelectedBall);

        Assert.True(Player.Tap("close"));
        // After closing, play must go on: one swipe up still finishes stage 1.
        Player.Wait(3f);
        Player.Swipe(Direction.Up);
        Player.Wait(2f);
        Assert.Equal(2, GamePlayData.CurrentStage);
    }

    [Fact]
    public void FreeSkinIsOwnedFromStartAndOthersAreLocked()
    {
        Assert.True(CueBallSkins.Instance.CueBallSkinsCost[0].m_Owned);
        Assert.False(CueBallSkins.Instance.CueBallSkinsCost[1].m_Owned);
        Assert.Equal("skin1", Player.Scene.CueBallMaterial.GetTexture("_MainTex").name);
    }

    [Fact]
    public void UnlockableCountIsGreedyInListOrderAndFollowsGems()
    {
        int fired = -1;
        EventManager.OnUpdateUnlockableBallsCount += count => fired = count;

        // Costs are taken in list order while gems last. With 35 gems that is skins 2 and 3, since
        // skin 2 costs 10. With 9 gems none can be bought. The event fires on each set.
        PlayerData.GemsCount = 35;
        Assert.Equal(2, PlayerData.UnlockableBallsCount);
        Assert.Equal(2, fired);

        PlayerData.GemsCount = 9;
        Assert.Equal(0, fired);
    }

    [Fact]
    public void CardTapOnOwnedSkinPutsItInUse()
    {
        OpenShopWithGems(30);
        Player.Tap("card 2");
        Player.Tap("buy");

        // Tapping an owned card selects it and saves the 1-based skin number.
        Assert.True(Player.Tap("card 1"));

        Assert.Equal(1, CueBallSkins.Instance.CurrentSelectedBall);
        Assert.Equal(1, DatabaseManager.GetInt(GameConstants.CurrentCueBallSkin, 0));
    }
}
