// Plays Unity's part in loading the game: the prefabs and shop assets are built once, and the two
// scenes, Loading and Game, are built in code with every field wired as the editor would. Art and
// sounds are blank placeholders.
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// BuildAssets fills this once. BuildGame and the skins read it, so BuildAssets must run before
    /// the Game scene is built.
    /// </summary>
    static GameObject s_Assets;
    /// <summary>
    /// The gold prefabs come from the same builders as the classic ones and differ only in name.
    /// </summary>
    static GameObject s_ClimberPrefab, s_HookPrefab, s_GoldClimberPrefab, s_GoldHookPrefab;
    /// <summary>
    /// The Easy and Medium lists each hold an A layer and its mirror, B. BuildGame hands these same
    /// list objects to GamePlay, not copies.
    /// </summary>
    static List<GameObject> s_Tutorial, s_Easy, s_Medium;

    /// <summary>
    /// worldPositionStays is false, so the x, y and z given are local to the parent. A null parent
    /// leaves the object at the scene root.
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Creates a canvas object with a RectTransform. Passing active false is how dialogs start
    /// hidden.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        return Ui(name, parent, active).AddComponent<Image>();
    }

    /// <summary>
    /// Listeners are added in the order given. For example, the privacy Accept button calls
    /// AcceptPrivacyPolicy before CloseDialog.
    /// </summary>
    static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        Image image = Img(name, parent);
        Button button = image.gameObject.AddComponent<Button>();
        foreach (UnityAction call in onClick) button.onClick.AddListener(call);
        return button;
    }

    /// <summary>
    /// Depth is fixed at 1. The trigger flag separates overlap-only boxes (coins, hooks, most
    /// obstacles) from solid ones (climber, rock, floor).
    /// </summary>
    static BoxCollider Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Every dialog starts inactive and keeps the overlay it is given. The privacy policy dialog in
    /// Loading passes null, since that scene builds no overlay.
    /// </summary>
    static T Dialog<T>(string name, Transform parent, Overlay overlay) where T : global::Dialog
    {
        T dialog = Ui(name, parent, false).AddComponent<T>();
        dialog.Overlay = overlay;
        return dialog;
    }

    /// <summary>Prefabs live under an inactive holder kept across scenes, as assets do in Unity.</summary>
    public static void BuildAssets()
    {
        using (Engine.Build())
        {
            s_Assets = new GameObject("Assets");
            // The holder is made inactive before any child is added, so no prefab or layer under
            // it is ever active in the hierarchy. DontDestroyOnLoad keeps the holder across scene
            // changes.
            s_Assets.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(s_Assets);
            Transform assets = s_Assets.transform;

            s_ClimberPrefab = ClimberPrefab("Climber", assets);
            s_HookPrefab = HookPrefab("Hook", assets);
            s_GoldClimberPrefab = ClimberPrefab("GoldClimber", assets);
            s_GoldHookPrefab = HookPrefab("GoldHook", assets);

            // Side 1 and side -1 give mirrored copies of one layout, so each B layer puts its
            // coins and obstacles at the opposite x from its A layer.
            s_Tutorial = new List<GameObject> { Layer("TutorialLayer", assets, 1) };
            s_Easy = new List<GameObject> { Layer("EasyLayerA", assets, 1), Layer("EasyLayerB", assets, -1) };
            s_Medium = new List<GameObject> { Layer("MediumLayerA", assets, 1), Layer("MediumLayerB", assets, -1) };
        }

        // The inventory is a ScriptableObject, not a hierarchy object. It is made outside the
        // build scope and becomes reachable by being added to Resources.Assets.
        ShopItemInventory inventory = ScriptableObject.CreateInstance<ShopItemInventory>();
        // The default skin costs 0 and is also the first entry of ShopItems. The Ninja skin has
        // price 0 but a store product id, and it reuses the classic prefabs.
        inventory.DefaultSkin = Skin("ClassicSkin", "SKIN_CLASSIC", 0, string.Empty, s_ClimberPrefab, s_HookPrefab);
        ShopItem charm = ScriptableObject.CreateInstance<ShopItem>();
        charm.name = "LuckyCharm";
        charm.ItemName = "ITEM_CHARM_NAME";
        charm.ItemDescription = "ITEM_CHARM_DESC";
        charm.ItemType = ShopItemType.Item;
        charm.StartPrice = 10;
        charm.PriceMultiplier = 2;
        charm.MaxItems = 3;
        inventory.ShopItems = new List<ShopItem>
        {
            inventory.DefaultSkin,
            Skin("GoldSkin", "SKIN_GOLD", 50, string.Empty, s_GoldClimberPrefab, s_GoldHookPrefab),
            Skin("NinjaSkin", "SKIN_NINJA", 0, "com.example.climber.ninja", s_ClimberPrefab, s_HookPrefab),
            charm
        };
        Resources.Assets.Add(inventory);
    }

    static ShopItemSkin Skin(string name, string term, int price, string productId, GameObject climber, GameObject hook)
    {
        ShopItemSkin skin = ScriptableObject.CreateInstance<ShopItemSkin>();
        skin.name = name;
        // Name and description are terms made from one stem: SKIN_GOLD gives SKIN_GOLD_NAME and
        // SKIN_GOLD_DESC.
        skin.ItemName = term + "_NAME";
        skin.ItemDescription = term + "_DESC";
        skin.ItemType = ShopItemType.Skin;
        skin.UseCategory = ShopItemUseCategory.PlayerSkin;
        skin.StartPrice = price;
        skin.StoreProductId = productId;
        skin.ClimberPrefab = climber;
        skin.HookPrefab = hook;
        return skin;
    }

    static GameObject ClimberPrefab(string name, Transform assets)
    {
        GameObject go = Obj(name, assets);
        go.AddComponent<Rigidbody>();
        // The climber is a solid 1 by 1 box with a Rigidbody. The anchor is a child of the aimer,
        // 1 unit up, so it turns with the aimer.
        Box(go, 1, 1, false);
        Climber climber = go.AddComponent<Climber>();
        climber.Force = 1500;
        climber.HookShootSpeed = 10;
        climber.HookAimer = Obj("HookAimer", go.transform).transform;
        climber.HookAimerAnchor = Obj("HookAimerAnchor", climber.HookAimer, 0, 1).transform;
        return go;
    }

    static GameObject HookPrefab(string name, Transform assets)
    {
        GameObject go = Obj(name, assets);
        // The hook's box is a 0.5 by 0.5 trigger, so it detects what it meets without being
        // stopped. The model and fail particle are children and move with it.
        Box(go, 0.5f, 0.5f, true);
        go.AddComponent<LineRenderer>();
        Hook hook = go.AddComponent<Hook>();
        hook.HookModel = Obj("HookModel", go.transform);
        hook.ReleaseDistance = 1;
        hook.FailParticle = Obj("FailParticle", go.transform).AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>A layer 12 units tall around its centre; side 1 or -1 mirrors it.</summary>
    static GameObject Layer(string name, Transform assets, int side)
    {
        GameObject layer = Obj(name, assets);
        // Content sits at z 5.4, the same depth as the Game scene's Floor. Every position below is
        // relative to Content and has its x multiplied by side: with side -1 the third coin moves
        // to (-2, 4) and the rock to (3, 3).
        Transform t = Obj("Content", layer.transform, 0, 0, 5.4f).transform;
        Coin(t, 0, -2);
        Coin(t, 0, 3);
        Coin(t, 2 * side, 4);
        // Each obstacle clears one flag on Obstacle: HookGrabbable, HookPassable or
        // ClimberPassable. Of the three, only Rock has a solid box.
        Obstacle("Ungrabbable", t, -2.5f * side, -2, 1.5f, 3, true).HookGrabbable = false;
        Obstacle("Impassable", t, 2.5f * side, -2, 1.5f, 3, true).HookPassable = false;
        Obstacle("Rock", t, -3 * side, 3, 1.5f, 1.5f, false).ClimberPassable = false;

        GameObject swinger = Obj("BallSwinger", t, 3 * side, 2);
        BallSwinger ball = swinger.AddComponent<BallSwinger>();
        ball.RopeAttachment = Obj("RopeAttachment", swinger.transform).transform;
        // The ball hangs 2 units below its rope attachment. It carries its own trigger box and an
        // Obstacle with HookGrabbable false.
        ball.Ball = Obj("Ball", ball.RopeAttachment, 0, -2).transform;
        Box(ball.Ball.gameObject, 1, 1, true);
        ball.Ball.gameObject.AddComponent<Obstacle>().HookGrabbable = false;
        ball.LineRenderer = swinger.AddComponent<LineRenderer>();
        ball.Range = 30;
        ball.Speed = 1.5f;
        return layer;
    }

    static Obstacle Obstacle(string name, Transform layer, float x, float y, float width, float height, bool trigger)
    {
        // The obstacle is placed at x, y in the local space of the layer's Content.
        GameObject go = Obj(name, layer, x, y);
        Box(go, width, height, trigger);
        return go.AddComponent<Obstacle>();
    }

    static void Coin(Transform layer, float x, float y)
    {
        // Each coin has a 1 by 1 trigger box, plus a model, particles, trail and audio source on
        // it or its children.
        GameObject go = Obj("Coin", layer, x, y);
        Box(go, 1, 1, true);
        CoinFloater coin = go.AddComponent<CoinFloater>();
        coin.ModelTransform = Obj("CoinModel", go.transform).transform;
        coin.ModelRotationSpeed = 90;
        coin.CollectModelRotationSpeed = 720;
        coin.CollectMidScaleMultiply = 1.5f;
        coin.CollectEndScaleMultiply = 0.5f;
        coin.CollectParticle = Obj("CollectParticle", go.transform).AddComponent<ParticleSystem>();
        coin.CollectAudioSource = go.AddComponent<AudioSource>();
        coin.FlyParticle = Obj("FlyParticle", go.transform).AddComponent<ParticleSystem>();
        coin.Trail = go.AddComponent<TrailRenderer>();
    }

    public static void Build(string scene)
    {
        // Main calls this once for Loading, and the sceneLoaded handler calls it for each scene
        // loaded after. A name other than Loading or Game builds nothing.
        using (Engine.Build())
        {
            if (scene == "Loading") BuildLoading();
            if (scene == "Game") BuildGame();
        }
    }

    static void BuildLoading()
    {
        Transform canvas = Ui("Canvas", null).transform;
        // The Loading canvas object itself carries the LoadingDialog.
        LoadingDialog loading = canvas.gameObject.AddComponent<LoadingDialog>();
        loading.NextSceneName = "Game";
        loading.Logo = Img("Logo", canvas);

        GameObject bar = Ui("ProgressBar", canvas);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(600, 40);
        loading.LoadingBar = bar.AddComponent<ProgressBar>();
        loading.LoadingBar.ProgressBarImage = Img("Bar", bar.transform);
        loading.LoadingBar.ProgressText = Text("ProgressText", bar.transform);
        loading.LoadingBar.MaxValue = 3;
        loading.LoadingBar.Type = ProgressBar.ProgressType.Steps;
        loading.LoadingBar.Animation = ProgressBar.ProgressBarAnimation.Tween;
        loading.PlayButton = Btn("Play", canvas, loading.Continue);

        // The policy dialog starts hidden. Its Accept button calls AcceptPrivacyPolicy and then
        // closes the dialog, so Tap reaches Accept only once something has activated the dialog.
        global::Dialog policy = Dialog<global::Dialog>("PrivacyPolicyDialog", canvas, null);
        Text("PolicyText", policy.transform, "Please accept the privacy policy");
        Btn("Accept", policy.transform, loading.AcceptPrivacyPolicy, policy.CloseDialog);
        Btn("Policy", policy.transform, loading.OpenPrivacyPolicy);
        loading.PrivacyPolicyDialog = policy;
    }

    static void BuildGame()
    {
        Game game = new GameObject("Game").AddComponent<Game>();
        GamePlay gamePlay = new GameObject("GamePlay").AddComponent<GamePlay>();
        // The camera stands 2 units up. The layer lists are the ones BuildAssets filled; if Game
        // were built before BuildAssets, GamePlay would get null lists.
        gamePlay.MainCamera = Obj("Main Camera", null, 0, 2).AddComponent<Camera>();
        gamePlay.TutorialLayers = s_Tutorial;
        gamePlay.EasyLevelLayers = s_Easy;
        gamePlay.MediumLevelLayers = s_Medium;
        // The floor is a solid 4 by 1 box 1 unit down, at the layers' content depth.
        Box(Obj("Floor", null, 0, -1, 5.4f), 4, 1, false);

        GameObject canvasObject = Ui("Canvas", null);
        Transform canvas = canvasObject.transform;
        GameMenu menu = canvasObject.AddComponent<GameMenu>();
        // The input handler is the canvas's first child: a full-screen image sized from Screen at
        // build time.
        gamePlay.ClimberInputHandler = Img("InputHandler", canvas).gameObject.AddComponent<InputHandler>();
        ((RectTransform)gamePlay.ClimberInputHandler.transform).sizeDelta = new Vector2(Screen.width, Screen.height);

        Tutorials tutorials = Ui("Tutorials", canvas).AddComponent<Tutorials>();
        tutorials.AimTutorial = Text("AimTutorial", tutorials.transform, "Touch and drag to aim").gameObject;
        tutorials.ShootTutorial = Text("ShootTutorial", tutorials.transform, "Lift to shoot").gameObject;
        tutorials.ClimbTutorial = Text("ClimbTutorial", tutorials.transform, "Touch to grab and climb").gameObject;
        // All three prompts start inactive, so Show lists none until one is activated.
        foreach (GameObject prompt in new[] { tutorials.AimTutorial, tutorials.ShootTutorial, tutorials.ClimbTutorial }) prompt.SetActive(false);

        menu.GameplayScoreRect = (RectTransform)Ui("GameplayScore", canvas).transform;
        menu.GameplayScoreRect.anchoredPosition = new Vector2(-325, 0);
        menu.GameplayScoreText = Text("Score", menu.GameplayScoreRect, "0");

        menu.GamePlayScoreCards = Ui("ScoreCards", canvas).AddComponent<GamePlayScoreCards>();
        // One score card is built as the template for GamePlayScoreCards. Its higher, lower and
        // you colours are red, green and blue.
        ScoreCard card = Img("ScoreCard", menu.GamePlayScoreCards.transform).gameObject.AddComponent<ScoreCard>();
        card.NameText = Text("CardName", card.transform);
        card.YouTranslation = "YOU";
        card.HigherColor = new Color(1, 0, 0);
        card.LowerColor = new Color(0, 1, 0);
        card.YouColor = new Color(0, 0, 1);
        menu.GamePlayScoreCards.ScoreCardTemplate = card;

        Image coinBar = Img("CoinBar", canvas);
        menu.CoinBarIcon = Img("CoinBarIcon", coinBar.transform);
        menu.CoinBarCount = Text("Coins", coinBar.transform, "0");

        menu.RankIndicator = Img("RankIndicator", canvas);
        menu.RankLocalizer = Text("RankText", menu.RankIndicator.transform).gameObject.AddComponent<Localize>();
        menu.RankLocalizer.mTerm = "RANK_INDICATOR";

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.AudioListener = audio.gameObject.AddComponent<AudioListener>();
        audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
        audio.EffectsSource = audio.gameObject.AddComponent<AudioSource>();

        Overlay overlay = Img("Overlay", canvas).gameObject.AddComponent<Overlay>();
        // The overlay's Image is disabled, so Show does not print its colour while the image stays
        // off.
        overlay.GetComponent<Image>().enabled = false;
        ((RectTransform)overlay.transform).sizeDelta = new Vector2(Screen.width, Screen.height);

        menu.LeftButtons = (RectTransform)Ui("LeftButtons", canvas).transform;
        // The sound button's own Image becomes GameMenu's SoundIcon. The two sprites are blank and
        // differ only by name, which Show prints after [Sound] once one is set.
        menu.SoundIcon = Btn("Sound", menu.LeftButtons, menu.OnSoundClick).GetComponent<Image>();
        menu.SoundEnabledIcon = new Sprite { name = "SoundOn" };
        menu.SoundDisabledIcon = new Sprite { name = "SoundOff" };
        menu.LeaderboardDialog = Dialog<LeaderboardDialog>("LeaderboardDialog", canvas, overlay);
        Btn("Leaderboard", menu.LeftButtons, menu.OnLeaderboardClick);

        menu.RightButtons = (RectTransform)Ui("RightButtons", canvas).transform;
        // The shop dialog must exist before the Shop button, whose listener is the dialog's own
        // OpenDialog: making a delegate from a method of a null object throws. The same holds for
        // NewsDialog and its Close button.
        ShopDialog shop = Dialog<ShopDialog>("ShopDialog", canvas, overlay);
        Btn("Shop", menu.RightButtons, shop.OpenDialog);
        Btn("Achievements", menu.RightButtons, menu.OnAchievementClick);

        Button moreGames = Btn("MoreGames", canvas, menu.OnUpsellClick);
        menu.MoreGamesButton = (RectTransform)moreGames.transform;
        Text("MoreGamesLabel", moreGames.transform).gameObject.AddComponent<Localize>().mTerm = "MORE_GAMES";
        // MoreGames is built with its label and then hidden, so Tap skips it and Show leaves it
        // out until it is activated.
        moreGames.gameObject.SetActive(false);

        BuildGameOver(menu, canvas, overlay);

        menu.RatingDialog = Dialog<global::Dialog>("RatingDialog", canvas, overlay);
        Text("RatingText", menu.RatingDialog.transform, "Enjoying the game? Rate it!");
        Btn("Rate", menu.RatingDialog.transform, menu.OnRatingClick);
        Btn("NoThanks", menu.RatingDialog.transform, menu.OnRatingDenied);

        menu.NewsDialog = Dialog<global::Dialog>("NewsDialog", canvas, overlay);
        menu.NewsText = Text("NewsText", menu.NewsDialog.transform);
        Btn("Close", menu.NewsDialog.transform, menu.NewsDialog.CloseDialog);

        BuildLeaderboard(menu.LeaderboardDialog);
        BuildShop(shop);
    }

    static void BuildGameOver(GameMenu menu, Transform canvas, Overlay overlay)
    {
        // The game over dialog is built hidden like every dialog. Its badges are text objects
        // whose RectTransforms are handed over, and SecondChanceBar sits inside the second chance
        // button.
        GameOverDialog dialog = Dialog<GameOverDialog>("GameOverDialog", canvas, overlay);
        Transform t = dialog.transform;
        menu.GameOverDialog = dialog;
        dialog.ScoreCountText = Text("GameOverScore", t);
        dialog.HighscoreBadge = (RectTransform)Text("HighscoreBadge", t, "New high score!").transform;
        dialog.DailyHighscoreBadge = (RectTransform)Text("DailyHighscoreBadge", t, "Best today!").transform;
        dialog.SessionHighscoreBadge = (RectTransform)Text("SessionHighscoreBadge", t, "Best this session!").transform;
        dialog.HighscoreParticles = Obj("HighscoreParticles", t).AddComponent<ParticleSystem>();
        dialog.SecondChanceButton = Btn("SecondChance", t, dialog.OnSecondChanceClick);
        dialog.SecondChanceBar = Img("SecondChanceBar", dialog.SecondChanceButton.transform);
        dialog.RestartButton = Btn("Restart", t, dialog.OnRestartClick);
        dialog.ShareButton = Btn("Share", t, dialog.ShareHighScore);
        dialog.LoadingIndicator = Img("LoadingIndicator", t);
    }

    static void BuildLeaderboard(LeaderboardDialog dialog)
    {
        Transform t = dialog.transform;
        dialog.DailyButton = Btn("Daily", t, dialog.LoadDailyScores);
        dialog.AllTimeButton = Btn("AllTime", t, dialog.LoadAllTimeScores);
        Btn("Close", t, dialog.CloseDialog);
        dialog.LoadingIndicator = Img("LoadingIndicator", t);
        dialog.ConnectionError = Text("ConnectionError", t, "Connection error").gameObject;

        // One row under an Entries container serves as EntryPrefab, and the row's own Image
        // doubles as its Background.
        Image row = Img("Entry", Ui("Entries", t).transform);
        LeaderboardScoreEntry entry = row.gameObject.AddComponent<LeaderboardScoreEntry>();
        entry.Background = row;
        entry.Position = Text("Position", row.transform);
        entry.Name = Text("Name", row.transform);
        entry.Score = Text("EntryScore", row.transform);
        entry.Cup = Img("Cup", row.transform);
        entry.FirstPlaceColor = new Color(1, 0.84f, 0);
        entry.SecondPlaceColor = new Color(0.75f, 0.75f, 0.75f);
        entry.ThirdPlaceColor = new Color(0.8f, 0.5f, 0.2f);
        entry.NormalColor = Color.white;
        entry.PlayerColor = new Color(0.5f, 1, 0.5f);
        dialog.EntryPrefab = entry;
    }

    static void BuildShop(ShopDialog shop)
    {
        Transform t = shop.transform;
        Btn("Close", t, shop.OnCloseClick);
        // The template button starts with no listeners. ShopItemButton is added next and its
        // OnButtonClick is wired to the button, which needs the component to exist first.
        Button template = Btn("ShopItem", Ui("Items", t).transform);
        ShopItemButton item = template.gameObject.AddComponent<ShopItemButton>();
        template.onClick.AddListener(item.OnButtonClick);
        Transform b = template.transform;
        item.ItemNameText = Text("ItemName", b);
        item.ItemDescriptionText = Text("ItemDescription", b);
        item.ItemIconImage = Img("ItemIcon", b);
        item.PriceTag = (RectTransform)Ui("PriceTag", b).transform;
        item.ItemPriceText = Text("Price", item.PriceTag);
        item.RealMoneyPriceTag = Text("RealMoneyPrice", b);
        item.CheckMark = Img("InUse", b);
        Text("InUseLabel", item.CheckMark.transform, "In use");
        item.CountLabel = Img("CountLabel", b);
        item.CountText = Text("Count", item.CountLabel.transform);
        item.PurchaseParticles = Obj("PurchaseParticles", b).AddComponent<ParticleSystem>();
        // The unable sound is a blank clip known only by its name.
        item.UnableAudioClip = new AudioClip { name = "Unable" };
        shop.ShopItemTemplate = item;
    }
}
