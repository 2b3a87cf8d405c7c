using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules the jobs rest on, called directly in this process; run one after another
/// because the game keeps its state in statics.</summary>
public class RuleTests : IDisposable
{
    static readonly ShopItemInventory s_Inventory = CreateInventory();
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "climb-rules-" + Guid.NewGuid().ToString("N"));

    static ShopItemInventory CreateInventory()
    {
        ShopItemInventory inventory = ScriptableObject.CreateInstance<ShopItemInventory>();
        Resources.Assets.Add(inventory);
        return inventory;
    }

    public RuleTests()
    {
        // Set before the Player is built, so the profile is read and written in this test's
        // folder.
        Environment.SetEnvironmentVariable("CLIMB_SAVE_DIR", m_Folder);
        new Player();
    }

    public void Dispose()
    {
        GameValues.MinimalVideoAdSeconds = 60;
        GameValues.GlobalPriceMultiplier = 1;
        UnityPurchasing.ApprovePurchases = false;
    }

    static ShopItem Item(string name, ShopItemType type, int price, float multiplier = 0, int max = 1, string productId = "")
    {
        ShopItem item = ScriptableObject.CreateInstance<ShopItem>();
        item.name = name;
        item.ItemType = type;
        item.UseCategory = type == ShopItemType.Skin ? ShopItemUseCategory.PlayerSkin : ShopItemUseCategory.None;
        item.StartPrice = price;
        item.PriceMultiplier = multiplier;
        item.MaxItems = max;
        item.StoreProductId = productId;
        s_Inventory.ShopItems = new List<ShopItem> { item };
        item.Load();
        return item;
    }

    [Fact]
    public void PlayerSavesCoinsAndSoundAndLoadsThemBack()
    {
        Player player = new Player();
        player.AddCoins(42);
        player.GetPlayerData().SoundEnabled = false;
        player.Save();

        Assert.True(File.Exists(Path.Combine(m_Folder, "PlayerProfile.sav")));
        Player loaded = new Player();
        Assert.Equal(42, loaded.GetCoins());
        Assert.False(loaded.GetPlayerData().SoundEnabled);
    }

    [Fact]
    public void RecordsRiseOnlyAndANewDayResetsTheDailyRecord()
    {
        Player player = Player.Instance;
        player.OnGameOver(new GameplayStats { Score = 50 });
        player.OnGameOver(new GameplayStats { Score = 30 });
        Assert.Equal(50, player.GetPlayerData().HighScore);
        Assert.Equal(50, player.GetPlayerData().DailyHighScore);
        Assert.Equal(50, player.SessionHighScore);

        // Any day other than today makes the saved daily record stale: yesterday, or day 2 when
        // today is day 1. Reloading must clear the daily and session highs but keep the all-time
        // 50.
        player.GetPlayerData().DailyHighScoreDay = DateTime.Now.DayOfYear == 1 ? 2 : DateTime.Now.DayOfYear - 1;
        player.Save();
        Player nextDay = new Player();
        Assert.Equal(0, nextDay.GetPlayerData().DailyHighScore);
        Assert.Equal(50, nextDay.GetPlayerData().HighScore);
        Assert.Equal(0, nextDay.SessionHighScore);
    }

    [Fact]
    public void VideoAdsWaitForAGameAndStopAfterAPurchase()
    {
        GameValues.MinimalVideoAdSeconds = 0;
        Player player = Player.Instance;
        // Expected order: no ad before any game, an ad after one game-over, none right after an
        // interstitial, and none after a purchase even with a game played.
        Assert.False(player.ShouldShowVideoAd());
        player.OnGameOver(new GameplayStats());
        Assert.True(player.ShouldShowVideoAd());
        player.OnInterstitialShown();
        Assert.False(player.ShouldShowVideoAd());
        player.OnGameOver(new GameplayStats());
        player.SetMadePurchase();
        Assert.False(player.ShouldShowVideoAd());
    }

    [Fact]
    public void CountedItemsGetDearerUpToTheirMaximumAndNeedEnoughCoins()
    {
        ShopItem charm = Item("Charm", ShopItemType.Item, 10, 2, 3);
        var results = new List<bool>();
        Player.Instance.AddCoins(75);
        for (int i = 0; i < 4; i++)
        {
            // Start price 10 with multiplier 2 gives prices 10, 20, 40 and 80. The 75 coins pay
            // the first three (70 in total) and leave 5, and the fourth purchase fails at the
            // maximum of 3. This assumes the test starts with no coins, as the final 5 shows.
            Assert.Equal(i < 3 ? 10 << i : 80, charm.GetPrice());
            charm.Purchase(results.Add);
        }
        Assert.Equal(new[] { true, true, true, false }, results);
        Assert.False(charm.Purchasable());
        Assert.Equal(5, Player.Instance.GetCoins());

        ShopItem skin = Item("Skin", ShopItemType.Skin, 12);
        // With the multiplier at 0.5 the skin costs 6. The 5 coins fail, 6 coins succeed and leave
        // 0. Use is expected to succeed once, then return false.
        GameValues.GlobalPriceMultiplier = 0.5f;
        skin.Purchase(results.Add);
        Assert.False(results.Last());
        Player.Instance.AddCoins(1);
        skin.Purchase(results.Add);
        Assert.True(results.Last());
        Assert.Equal(0, Player.Instance.GetCoins());
        Assert.False(skin.Purchasable());
        Assert.True(skin.Use());
        Assert.False(skin.Use());
    }

    [Fact]
    public void AProcessedStorePurchaseIsRecordedAndGrantedOnce()
    {
        ShopItem skin = Item("StoreSkin", ShopItemType.Skin, 0, productId: "store.skin");
        StoreManager store = Base.StoreManager = new StoreManager();
        store.InitializePurchasing();
        Engine.Frame(1 / 60f);
        UnityPurchasing.ApprovePurchases = true;
        store.BuyProductID("store.skin");
        // Buying the same product twice before the next frame must still leave exactly one in the
        // inventory.
        store.BuyProductID("store.skin");
        Engine.Frame(1 / 60f);
        Assert.Equal(1, skin.GetInventoryCount());
        Assert.True(StoreManager.IsPurchased("store.skin"));
        Assert.True(Player.Instance.MadePurchase());
    }

    [Fact]
    public void TutorialRunsItsStepsAndAReleaseOutsideAClimbStartsOver()
    {
        Tutorials tutorials = new GameObject("Tutorials").AddComponent<Tutorials>();
        tutorials.AimTutorial = new GameObject("Aim");
        tutorials.ShootTutorial = new GameObject("Shoot");
        tutorials.ClimbTutorial = new GameObject("Climb");
        tutorials.RestartTutorials();

        tutorials.ShowAimTutorial();
        tutorials.OnClimberAiming();
        Assert.True(tutorials.ShootTutorial.activeSelf);
        // Each of the TutorialSteps rounds must keep time running while shooting, then bring back
        // the aim tutorial with timeScale 0 after release. After the last round the aim tutorial
        // stays hidden and timeScale is 1.
        for (int step = 1; step <= GameValues.TutorialSteps; step++)
        {
            tutorials.OnClimberShooting();
            Assert.Equal(1, Time.timeScale);
            tutorials.OnClimberClimbing();
            tutorials.OnClimberReleasing();
            Assert.Equal(step < GameValues.TutorialSteps, tutorials.AimTutorial.activeSelf);
            Assert.Equal(step < GameValues.TutorialSteps ? 0 : 1, Time.timeScale);
        }

        tutorials.RestartTutorials();
        tutorials.ShowAimTutorial();
        tutorials.OnClimberAiming();
        tutorials.OnClimberShooting();
        // Releasing after a shot without a climb starts over: the aim tutorial is back and time is
        // stopped.
        tutorials.OnClimberReleasing();
        Assert.True(tutorials.AimTutorial.activeSelf);
        Assert.Equal(0, Time.timeScale);
        tutorials.RestartTutorials();
    }

    [Fact]
    public void ScoreCardsSkipScoresCloseToTheLastShownButNeverThePlayer()
    {
        GamePlay gamePlay = new GameObject("GamePlay").AddComponent<GamePlay>();
        gamePlay.enabled = false;
        GameObject canvas = new GameObject("Cards", typeof(RectTransform));
        GamePlayScoreCards cards = canvas.AddComponent<GamePlayScoreCards>();
        GameObject template = new GameObject("ScoreCard", typeof(RectTransform));
        // The template is the canvas's first child, so the cards made from the leaderboard are
        // read at child indices 1 to 4.
        template.transform.SetParent(canvas.transform, false);
        template.AddComponent<UnityEngine.UI.Image>();
        ScoreCard card = template.AddComponent<ScoreCard>();
        card.NameText = template.AddComponent<TextMeshProUGUI>();
        card.YouTranslation = "YOU";
        cards.ScoreCardTemplate = card;
        Engine.Frame(1 / 60f);

        PlayFabManager.PlayFabId = "me";
        int[] scores = { 100, 90, 80, 70, 60 };
        cards.SetLeaderboard(scores.Select((s, i) => new PlayerLeaderboardEntry { PlayFabId = s == 70 ? "me" : "p" + s, DisplayName = "P" + s, StatValue = s, Position = i }).ToList());

        var names = Enumerable.Range(1, 4).Select(i => canvas.transform.GetChild(i).GetComponent<TextMeshProUGUI>().text).ToArray();
        // Expected: 90 is skipped as close to 100, and 80 shows. The player's 70 shows as "You"
        // even though it is close to 80. 60 is skipped, and the fourth card's text stays empty.
        Assert.Equal(new[] { "P100", "P80", "You", "" }, names);
    }
}
