using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
    [Fact]
    public void ZoningThemeFollowsLevelAndSkipsSpecialTheme()
    {
        GameDataFile data = JsonUtility.FromJson<GameDataFile>(Resources.Load<TextAsset>("GameData").text);
        // zones[2] is the special theme. Level 2 uses zones[1], and level 3 skips to zones[3].
        Assert.True(data.zones[2].m_TableColors.m_SpecialTable);

        StartAtLevel(2);
        Assert.Equal(data.zones[1].m_BackgroundColor, Player.Scene.MainCamera.backgroundColor);
        Assert.Equal(data.zones[1].m_TableColors.m_TruffColor, Player.Scene.Zoning.m_TableTruffMaterials[0].GetColor("_Color"));

        StartAtLevel(3);
        Assert.Equal(data.zones[3].m_BackgroundColor, Player.Scene.MainCamera.backgroundColor);
        // Tiles are only checked on blue, against the glow color picked by tableId % 2.
        Color glow = Player.Scene.Zoning.m_TableTileGlowColor[GamePlayData.CurrenLevelModel.tableId % 2];
        Color tile = Player.Scene.GameRefs.gameControllerRefs.TilesContainer.GetChild(0).GetComponent<SpriteRenderer>().color;
        Assert.Equal(glow.b, tile.b);

        // Adding the special zone twice must still leave the zones[3] background in place.
        ZoningController.Instance.AddZoningData(data.zones[2]);
        ZoningController.Instance.AddZoningData(data.zones[2]);
        ZoningController.Instance.ApplyZoning();
        Assert.Equal(data.zones[3].m_BackgroundColor, Player.Scene.MainCamera.backgroundColor);
    }

    [Fact]
    public void SoundAndMusicSwitchesAreSavedAndReloaded()
    {
        SoundRefs sound = Player.Scene.GameRefs.soundRefs;
        Assert.True(sound.bgMusicAudioSource.isPlaying);
        Assert.Same(sound.m_MusicSound, sound.bgMusicAudioSource.clip);

        // Both switches are off, so music stops at once and must stay off after a restart. A swipe
        // must then play no one-shot.
        SoundController.Instance.SoundState = false;
        SoundController.Instance.MusicState = false;
        Assert.False(sound.bgMusicAudioSource.isPlaying);

        StartScene();
        sound = Player.Scene.GameRefs.soundRefs;
        Assert.False(sound.bgMusicAudioSource.isPlaying);
        StartPlay();
        Player.Swipe(Direction.Up);
        Player.Wait(1f);
        Assert.Equal(0, sound.sfxAudioSource.OneShotCount);

        SoundController.Instance.MusicState = true;
        Assert.True(sound.bgMusicAudioSource.isPlaying);
    }

    [Fact]
    public void FieldOfViewFollowsScreenShape()
    {
        // A 1080x2340 screen (aspect about 0.46) gives a main field of view of 60 and a UI field
        // of view of 68.6. A 1536x2048 screen (0.75) gives 49.1 and 60. The progress bar sits 50
        // units higher on the wider screen. The precision of 1 rounds to one decimal place.
        StartScene(1080, 2340);
        StartPlay();
        float phone = Player.Scene.MainCamera.fieldOfView;
        float phoneUI = Player.Scene.UICamera.fieldOfView;
        float phoneProgress = Player.Scene.GameRefs.gamePlayViewRefs.levelProgressContainer.localPosition.y;

        StartScene(1536, 2048);
        StartPlay();

        Assert.Equal(60f, phone, 1);
        Assert.Equal(49.1f, Player.Scene.MainCamera.fieldOfView, 1);
        Assert.Equal(60f, Player.Scene.UICamera.fieldOfView, 1);
        Assert.Equal(68.6f, phoneUI, 1);
        Assert.Equal(phoneProgress + 50f, Player.Scene.GameRefs.gamePlayViewRefs.levelProgressContainer.localPosition.y);
    }

    [Fact]
    public void BannerLiftsBottomButtonsWhileShown()
    {
        RectTransform buttons = Player.Scene.GameRefs.gamePlayViewRefs.bottomButtonContainer;
        // While the banner shows, the bottom buttons are lifted by exactly its height, and they
        // drop back to 0 once it is hidden.
        Assert.Equal(MSPluginManager.Instance.BannerAdHeight, buttons.offsetMin.y);

        MSPluginManager.Instance.HideBannerAd();

        Assert.Equal(0f, buttons.offsetMin.y);
    }

    [Fact]
    public void ThumbCursorFollowsTouchAndHidesOnRelease()
    {
        StartPlay();
        Image cursor = Player.Scene.Cursor;

        // The cursor tracks the last touch point exactly and is hidden on Ended.
        Player.Touch(new Vector2(300, 400), TouchPhase.Began);
        Player.Touch(new Vector2(320, 480), TouchPhase.Moved);
        Assert.True(cursor.gameObject.activeSelf);
        Assert.Equal(new Vector3(320, 480, 0), cursor.transform.position);

        Player.Touch(new Vector2(320, 480), TouchPhase.Ended);
        Assert.False(cursor.gameObject.activeSelf);
    }
}
