// Plays the engine's part: builds the scene that the game's scripts expect, from blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the object tree the game's scripts are wired to: cameras, level containers, HUD, sound,
/// views and prefab templates, each created blank with only the components and references set here.
/// </summary>
public class Scene
{
    /// <summary>
    /// Stage slots in the HUD progress bar; Player.State prints one character per slot.
    /// </summary>
    public const int StagesShown = 5;
    /// <summary>
    /// Pockets and borders are made this many per table side, so boards up to 8 cells a side have a
    /// pocket for each row and column.
    /// </summary>
    public const int LargestTableSide = 8;

    /// <summary>
    /// Every top-level object made through Root or UIRoot; Player searches for buttons only below
    /// these.
    /// </summary>
    public readonly List<Transform> Roots = new List<Transform>();
    public GameRefs GameRefs;
    public Camera MainCamera;
    public Camera UICamera;
    public Image Cursor;
    public ZoningRefs Zoning;
    public Material CueBallMaterial;

    /// <summary>
    /// Holds templates and registered views; it is deactivated at once, so nothing under it is
    /// active in hierarchy.
    /// </summary>
    private Transform m_Prefabs;

    public static Scene Build()
    {
        Scene scene = new Scene();
        scene.BuildAll();
        return scene;
    }

    /// <summary>
    /// All GameRefs pieces are built before GameFlowController, which is attached last so every
    /// object and reference above already exists when it arrives.
    /// </summary>
    private void BuildAll()
    {
        m_Prefabs = Root("Prefabs");
        m_Prefabs.gameObject.SetActive(false);

        // No Camera is added here directly; it is read back from the object after
        // VertMinusCameraFOV is attached.
        MainCamera = Root("Main Camera").gameObject.AddComponent<VertMinusCameraFOV>().GetComponent<Camera>();
        MainCamera.tag = "MainCamera";
        MainCamera.transform.position = new Vector3(2, 12, -9);
        UICamera = Root("UI Camera").gameObject.AddComponent<Camera>();
        UICamera.gameObject.AddComponent<AdjustCameraView>();

        Shader standard = new Shader { name = "Standard" };
        // One material is shared by the icon data and the cue ball's renderer, so a texture set on
        // it shows in both and in Player's cue ball line.
        CueBallMaterial = new Material(standard) { name = "CueBall" };
        UIIconsData icons = Root("UIIconsData").gameObject.AddComponent<UIIconsData>();
        icons.cueBallMaterial = CueBallMaterial;
        // Four skin textures named skin1 to skin4, then eight ball materials named ball1 to ball8.
        icons.cueBallsTextures = new Texture[4];
        for (int i = 0; i < icons.cueBallsTextures.Length; i++)
        {
            icons.cueBallsTextures[i] = new Texture { name = "skin" + (i + 1) };
        }
        icons.ballsMaterials = new Material[8];
        for (int i = 0; i < icons.ballsMaterials.Length; i++)
        {
            icons.ballsMaterials[i] = new Material(standard) { name = "ball" + (i + 1) };
        }

        GameRefs = Root("GameRefs").gameObject.AddComponent<GameRefs>();
        GameRefs.gameControllerRefs = BuildLevelElements(standard);
        GameRefs.gamePlayViewRefs = BuildHud();
        GameRefs.soundRefs = BuildSound();
        GameRefs.viewRefs = BuildViews();
        GameRefs.m_BackgroundView = Root("Background").gameObject.AddComponent<BackgroundView>();
        GameRefs.confetti = Root("Confetti").gameObject.AddComponent<ParticleSystem>();

        // Zoning sits under the inactive Prefabs root and is registered by name; its first turf
        // material is the colour Player reports as turf.
        Zoning = Child("Zoning", m_Prefabs).gameObject.AddComponent<ZoningRefs>();
        Zoning.m_TableTruffMaterials = new[] { new Material(standard) { name = "Turf" } };
        Zoning.m_TableBordersMaterial = new[] { new Material(standard), new Material(standard), new Material(standard) };
        Zoning.m_TableTileGlowColor = new[] { Color.white, new Color(1f, 0.9f, 0.5f) };
        Resources.Register("Zoning", Zoning.gameObject);

        Root("GameFlowController").gameObject.AddComponent<GameFlowController>();
    }

    private GameControllerRefs BuildLevelElements(Shader standard)
    {
        GameControllerRefs refs = Root("LevelElements").gameObject.AddComponent<GameControllerRefs>();
        Transform level = refs.transform;
        // Player.Board reads the children of the Balls, Tiles, Gems and Hurdles containers by
        // their local positions.
        refs.ballContrainer = Child("Balls", level);
        refs.poolTableContainer = Child("Tables", level);
        refs.TilesContainer = Child("Tiles", level);
        refs.bonusGemsContainer = Child("Gems", level);
        refs.hurdlesContainer = Child("Hurdles", level);
        refs.ballPotParticle = Child("BallPotParticle", level).gameObject.AddComponent<ParticleSystem>();

        // The cue ball is made inside the Balls container, so Board finds it there and marks it C.
        GameObject cueBall = BallObject("CueBall", refs.ballContrainer, typeof(CueBallRefs));
        cueBall.tag = "Ball";
        cueBall.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        CueBallRefs cueRefs = cueBall.GetComponent<CueBallRefs>();
        cueRefs.ballMeshRenderer.sharedMaterial = CueBallMaterial;
        cueRefs.m_Trail = Child("Trail", cueBall.transform).gameObject;
        cueRefs.m_TrailLinesParticle = Child("TrailLines", cueBall.transform);
        cueRefs.m_GlowMaterial = new Material(standard) { name = "Glow" };
        refs.cueBall = cueBall;
        // The ball template gets the same build as the cue ball but sits under the Prefabs root.
        refs.ballPrefab = BallObject("Ball", m_Prefabs, typeof(BallRefs));

        refs.gemContainer = Child("GemContainer", level).gameObject;
        // The gem container starts hidden, with one gem already built inside it.
        refs.gemContainer.SetActive(false);
        refs.gemParent = GemObject("Gem", refs.gemContainer.transform).transform;
        refs.gemObj = Child("GemMesh", refs.gemParent);
        refs.bonusGemPrefab = GemObject("BonusGem", m_Prefabs);
        refs.pocketCoinPrefab = Child("PocketCoin", m_Prefabs).gameObject;
        refs.hurdlePrefab = Child("Hurdle", m_Prefabs).gameObject;
        refs.glowTilePrefab = Child("GlowTile", m_Prefabs).gameObject;
        // Fully transparent, so a tile from this template shows as a plain cell on Board until its
        // alpha is raised.
        refs.glowTilePrefab.AddComponent<SpriteRenderer>().color = Color.clear;

        // Three simple tables and two each of boss and bonus, numbered from 1, such as BossTable2.
        refs.simpleTablesPrefab = Tables("SimpleTable", 3);
        refs.bossTablesPrefab = Tables("BossTable", 2);
        refs.bonusTablesPrefab = Tables("BonusTable", 2);
        return refs;
    }

    /// <summary>
    /// Shared by the cue ball and the ball template: adds refsType, which must be BallRefs or
    /// derive from it for the cast to hold, plus an inner mesh child, a kinematic Rigidbody and a
    /// red light child.
    /// </summary>
    private GameObject BallObject(string name, Transform parent, Type refsType)
    {
        GameObject ball = Child(name, parent).gameObject;
        BallRefs refs = (BallRefs)ball.AddComponent(refsType);
        refs.innerBall = Child("Inner", ball.transform);
        refs.ballMeshRenderer = refs.innerBall.gameObject.AddComponent<MeshRenderer>();
        refs.ballRB = ball.AddComponent<Rigidbody>();
        refs.ballRB.isKinematic = true;
        refs.redLight = Child("RedLight", ball.transform).gameObject;
        return ball;
    }

    private GameObject GemObject(string name, Transform parent)
    {
        GameObject gem = Child(name, parent).gameObject;
        BoxCollider gemCollider = gem.AddComponent<BoxCollider>();
        gemCollider.size = Vector3.one * 0.5f;
        GemEventHandler handler = gem.AddComponent<GemEventHandler>();
        handler.gemCollider = gemCollider;
        handler.innerGem = Child("Inner", gem.transform).gameObject;
        return gem;
    }

    private GameObject[] Tables(string name, int count)
    {
        GameObject[] tables = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Each table gets eight pockets and eight borders per side, numbered from 0, such as
            // UpPocket0 to UpPocket7; BoardText indexes the pocket rows by column and row.
            TableRefs refs = Child(name + (i + 1), m_Prefabs).gameObject.AddComponent<TableRefs>();
            refs.upPockets = Row("UpPocket", refs.transform);
            refs.downPockets = Row("DownPocket", refs.transform);
            refs.leftPockets = Row("LeftPocket", refs.transform);
            refs.rightPockets = Row("RightPocket", refs.transform);
            refs.upBorders = Row("UpBorder", refs.transform);
            refs.downBorders = Row("DownBorder", refs.transform);
            refs.leftBorders = Row("LeftBorder", refs.transform);
            refs.rightBorders = Row("RightBorder", refs.transform);
            refs.leftPocketPotPosition = Child("LeftPocketPot", refs.transform);
            // Pot points sit at y = -1, one two units left of column 0 and one at x = 8, just past
            // an eight-wide board.
            refs.leftPocketPotPosition.localPosition = new Vector3(-2, -1, 0);
            refs.rightPocketPotPosition = Child("RightPocketPot", refs.transform);
            refs.rightPocketPotPosition.localPosition = new Vector3(8, -1, 0);
            refs.rods = Child("Rods", refs.transform).gameObject;
            refs.stageCompleteImpact = new[]
            {
                Child("Impact", refs.transform).gameObject.AddComponent<ParticleSystem>(),
                Child("ImpactGlow", refs.transform).gameObject.AddComponent<ParticleSystem>()
            };
            tables[i] = refs.gameObject;
        }
        return tables;
    }

    private GameObject[] Row(string name, Transform parent)
    {
        GameObject[] row = new GameObject[LargestTableSide];
        for (int i = 0; i < row.Length; i++)
        {
            row[i] = Child(name + i, parent).gameObject;
        }
        return row;
    }

    /// <summary>
    /// Parts are built visible or hidden as the game starts them, then the canvas itself is
    /// switched off at the end, so State reads hud: hidden until something turns it on.
    /// </summary>
    private GamePlayViewRefs BuildHud()
    {
        Transform canvas = UIRoot("HUD");
        canvas.gameObject.AddComponent<Canvas>();
        GamePlayViewRefs refs = canvas.gameObject.AddComponent<GamePlayViewRefs>();
        // Button listeners are this handler's methods, so a tap through Player runs the same code
        // as a click.
        GamePlayEventHandler events = canvas.gameObject.AddComponent<GamePlayEventHandler>();

        refs.m_LevelText = UI<Text>("LevelText", canvas);
        refs.warningContainer = UIChild("Warning", canvas).gameObject;
        refs.m_WarningBG = UI<Image>("WarningBG", refs.warningContainer.transform);
        refs.m_WarningText = UI<Text>("WarningText", refs.warningContainer.transform);
        refs.m_Hand = UIChild("TutorialHand", canvas).gameObject;
        refs.m_Hand.SetActive(false);
        TutorialHand hand = refs.m_Hand.AddComponent<TutorialHand>();
        hand.m_Trail = refs.m_Hand.AddComponent<TrailRenderer>();
        hand.m_TutorialHandImage = refs.m_Hand.AddComponent<Image>();

        refs.bottomButtonContainer = UIChild("BottomButtons", canvas);
        // Button names are the names Tap takes; the one named reset is stored as m_RedoButton.
        refs.m_UndoButton = Button("undo", refs.bottomButtonContainer, events.UndoClicked).gameObject;
        refs.m_RedoButton = Button("reset", refs.bottomButtonContainer, events.ResetMovesClicked).gameObject;
        // The skins button keeps no reference and is reached only by name.
        Button("skins", refs.bottomButtonContainer, events.CueBallSkinsButtonClicked);
        // Undo and reset start hidden, as do the tutorial hand, both banners and the cursor.
        refs.m_UndoButton.SetActive(false);
        refs.m_RedoButton.SetActive(false);

        refs.gemTransform = UIChild("Gem", canvas);
        refs.gemsText = UI<Text>("GemsText", refs.gemTransform);
        refs.movingGemPosition = UIChild("GemTarget", refs.gemTransform);
        refs.movingGemPosition.localPosition = new Vector3(4, 6, 3);

        refs.bonusLevelObject = UIChild("BonusBanner", canvas).gameObject;
        refs.bonusLevelBanner = UIChild("Banner", refs.bonusLevelObject.transform);
        refs.bossLevelObject = UIChild("BossBanner", canvas).gameObject;
        refs.bossLevelBanner = UIChild("Banner", refs.bossLevelObject.transform);
        refs.bonusLevelObject.SetActive(false);
        refs.bossLevelObject.SetActive(false);

        refs.levelProgressContainer = UIChild("LevelProgress", canvas);
        refs.currentStageState = new GameObject[StagesShown];
        refs.nextStageState = new GameObject[StagesShown];
        refs.playedStageState = new GameObject[StagesShown];
        // Slots Stage1 to Stage5, each holding Current, Next and Played markers at matching array
        // positions.
        for (int i = 0; i < StagesShown; i++)
        {
            Transform slot = UIChild("Stage" + (i + 1), refs.levelProgressContainer);
            refs.currentStageState[i] = UIChild("Current", slot).gameObject;
            refs.nextStageState[i] = UIChild("Next", slot).gameObject;
            refs.playedStageState[i] = UIChild("Played", slot).gameObject;
        }

        refs.skipLevelParent = UIChild("SkipLevel", canvas).gameObject;
        refs.skipLevelObj = Button("skip", refs.skipLevelParent.transform, events.SkipLevel).gameObject;

        Transform touchCanvas = UIRoot("TouchCanvas");
        ThumbTrackerController tracker = touchCanvas.gameObject.AddComponent<ThumbTrackerController>();
        tracker.parentCanvas = touchCanvas.gameObject.AddComponent<Canvas>();
        tracker.cursorImage = UI<Image>("Cursor", touchCanvas);
        tracker.cursorImage.gameObject.SetActive(false);
        Cursor = tracker.cursorImage;
        canvas.gameObject.SetActive(false);
        return refs;
    }

    /// <summary>
    /// Blank clips with names; State prints the name of whatever clip the music source is playing.
    /// </summary>
    private SoundRefs BuildSound()
    {
        SoundRefs refs = Root("Sound").gameObject.AddComponent<SoundRefs>();
        refs.m_BallPotSound = new[] { new AudioClip { name = "BallPot" } };
        refs.m_BallHitSound = new[] { new AudioClip { name = "BallHit" } };
        refs.m_WrongMoveSound = new AudioClip { name = "WrongMove" };
        refs.m_LevelComplete = new AudioClip { name = "LevelComplete" };
        refs.m_CoinCollect = new AudioClip { name = "Coin" };
        refs.m_MusicSound = new AudioClip { name = "Music" };
        refs.m_StageCompleteSound = new AudioClip { name = "StageComplete" };
        refs.bgMusicAudioSource = Child("Music", refs.transform).gameObject.AddComponent<AudioSource>();
        refs.sfxAudioSource = Child("Sfx", refs.transform).gameObject.AddComponent<AudioSource>();
        return refs;
    }

    /// <summary>
    /// View templates are registered by path; State lists the active children of ViewContainer as
    /// the open views.
    /// </summary>
    private ViewRefs BuildViews()
    {
        Transform canvas = UIRoot("Views");
        ViewRefs refs = canvas.gameObject.AddComponent<ViewRefs>();
        refs.viewContainer = UIChild("ViewContainer", canvas);

        GameObject prompt = UIChild("QuitPrompt", canvas).gameObject;
        // The quit prompt starts hidden, and its yes and no buttons get no listener here.
        prompt.SetActive(false);
        QuitViewController quit = prompt.AddComponent<QuitViewController>();
        quit.m_YesButton = Button("quit yes", quit.transform, null);
        quit.m_NoButton = Button("quit no", quit.transform, null);
        refs.QuitViewController = quit;

        // Each of these views is itself a Button at its root, named start or continue, because
        // BaseController.SetTapAction takes the Button on the view's root object.
        Resources.Register("Views/MainMenu", Button("start", m_Prefabs, null).gameObject);
        Resources.Register("Views/LevelComplete", Button("continue", m_Prefabs, null).gameObject);
        Resources.Register("Views/CueBallSkinsView", BuildSkinsView().gameObject);
        return refs;
    }

    /// <summary>
    /// The shop template: a panel with the card list, a showcase ball, price text, buy, use and
    /// close buttons, and a hidden not-enough-gems note; both shaders are set on the view and on
    /// each card.
    /// </summary>
    private CueBallSkinsViewRefs BuildSkinsView()
    {
        CueBallSkinsViewRefs view = UIChild("Shop", m_Prefabs).gameObject.AddComponent<CueBallSkinsViewRefs>();
        Shader normal = new Shader { name = "UI3DMesh" };
        Shader grayscale = new Shader { name = "UI3DMeshGrayscale" };
        view.m_NormalUi3DMeshShader = normal;
        view.m_GrayscaleUi3DMeshShader = grayscale;
        view.m_OverlayButton = Button("overlay", view.transform, null);
        view.m_UiContainer = UIChild("Panel", view.transform);
        view.m_skinsContainer = UIChild("Skins", view.m_UiContainer);
        view.m_CueBallCardsContainer = UIChild("Cards", view.m_skinsContainer);
        view.m_InfoContainer = UIChild("Info", view.m_UiContainer);
        view.m_ShowcaseCueBallContainer = UIChild("Showcase", view.m_InfoContainer);
        view.m_ShowcaseBall = view.m_ShowcaseCueBallContainer.gameObject.AddComponent<UI3DMesh>();
        view.m_ShowcaseBall.m_Materials = new[] { new Material(normal) };
        view.m_PriceText = UI<Text>("Price", view.m_InfoContainer);
        view.m_BuyButton = Button("buy", view.m_InfoContainer, null);
        view.m_UseButton = Button("use", view.m_InfoContainer, null);
        view.m_UsingPanel = UIChild("InUse", view.m_InfoContainer);
        view.m_CloseButtonClicked = Button("close", view.m_UiContainer, null);
        view.m_FloaterText = UIChild("NotEnoughGems", view.m_UiContainer);
        view.m_FloaterText.gameObject.SetActive(false);

        // The card template is a Button named card carrying the card refs; its state children are
        // what State reads as locked, owned, in use or selected.
        CueBallSkinsCardViewRefs card = Button("card", m_Prefabs, null).gameObject.AddComponent<CueBallSkinsCardViewRefs>();
        card.m_CardButton = card.GetComponent<Button>();
        card.m_ActiveState = UIChild("Owned", card.transform).gameObject;
        card.m_LockedState = UIChild("Locked", card.transform).gameObject;
        card.m_SelectedState = UIChild("Selected", card.transform).gameObject;
        card.m_UnSelectedState = UIChild("UnSelected", card.transform).gameObject;
        card.m_Tick = UIChild("Tick", card.transform).gameObject;
        card.m_UseText = UIChild("UseText", card.transform).gameObject;
        card.m_CostText = UI<Text>("Cost", card.transform);
        card.m_defaultBallMaterial = new Material(normal);
        card.m_NormalShader = normal;
        card.m_GrayscaleShader = grayscale;
        card.m_Balls = new[] { UIChild("Ball", card.transform).gameObject.AddComponent<UI3DMesh>() };
        // One empty slot, so the card's ball has room for one material but none is set yet.
        card.m_Balls[0].m_Materials = new Material[1];
        view.m_CueBallCardViewPrefab = card;
        return view;
    }

    /// <summary>
    /// Root gives a plain Transform and UIRoot a RectTransform; both record the object in Roots so
    /// Player can search it.
    /// </summary>
    private Transform Root(string name)
    {
        Transform root = new GameObject(name).transform;
        Roots.Add(root);
        return root;
    }

    private Transform UIRoot(string name)
    {
        Transform root = new GameObject(name, typeof(RectTransform)).transform;
        Roots.Add(root);
        return root;
    }

    private static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        // With worldPositionStays false the child keeps its local values, so later localPosition
        // settings are relative to the parent.
        child.SetParent(parent, false);
        return child;
    }

    private static RectTransform UIChild(string name, Transform parent)
    {
        // The cast holds because the object is created with a RectTransform.
        RectTransform child = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        child.SetParent(parent, false);
        return child;
    }

    private static T UI<T>(string name, Transform parent) where T : Component
    {
        return UIChild(name, parent).gameObject.AddComponent<T>();
    }

    private static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = UI<Button>(name, parent);
        // A null action leaves the button with no listener, as for the quit, view and shop buttons
        // built here.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }
}
