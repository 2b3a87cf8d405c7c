/*
 * Drives the built host end to end. Each test makes a HostRun with its own temp folder, feeds it a
 * script of taps, presses, waits and shows on standard input, and checks what the host printed.
 * Screen returns only the last printed screen, so a test that checks an earlier one first cuts the
 * output before its last "--- screen" marker. Calling Run twice on the same HostRun relaunches the
 * host over the same save folder, remote file and PlayFab file, and that is how the later-launch
 * and profile tests see state kept from the first run.
 */
using System.IO;
using Xunit;
using static HostRun;

/// <summary>Each job of the game once, through the host as a user starts it.</summary>
public class StartAndClimbTests
{
    [Fact]
    public void FirstLaunchAsksForThePolicyAndLaterLaunchesSkipIt()
    {
        var host = new HostRun();
        string first = host.Run("show", "tap Policy", "tap Accept", "wait 0.5", "show", "tap Play", "wait 0.5", "show");
        // Cuts the output at the end of the first screen block, so the dialog has to be there
        // before Accept is tapped. If no "\n---\n" was printed, IndexOf gives -1 and Substring
        // throws.
        Assert.Contains("dialog PrivacyPolicyDialog", first.Substring(0, first.IndexOf("\n---\n")));
        Assert.Contains("OpenURL: http://studio.example/Privacy-Policy/", first);
        Assert.Contains("Analytics: PrivacyPolicy accepted=True", first);
        Assert.Contains("Analytics: NewPlayer", first);
        Assert.Contains("Analytics: SocialLogin success=True", first);
        Assert.Contains("climber Climber(Clone)", Screen(first));

        string later = host.Run("wait 0.5", "show");
        Assert.DoesNotContain("PrivacyPolicyDialog", later);
        Assert.Contains("[Play]", Screen(later));
    }

    [Fact]
    public void AimShootGrabRaisesTheScoreAndAFallEndsTheRun()
    {
        var host = new HostRun();
        string output = host.Run(Start, "down 540 900", "up", "wait 0.4", "down 540 900", "wait 1.2", "show", "up", "wait 3", "show");
        // Dropping everything from the last marker onward makes the first show the last screen in
        // climbing.
        string climbing = output.Substring(0, output.LastIndexOf("--- screen"));
        Assert.Contains("Score: 71", Screen(climbing));
        Assert.Contains("Aim", Screen(climbing));
        Assert.Contains("dialog GameOverDialog", Screen(output));
        Assert.Contains("GameOverScore: 81", Screen(output));

        // A fresh host drags from x 540 to x 500 before the first lift. The pattern needs a
        // negative x from -0.99 to -0.00, a y below 1 and a z of 5.40 while climbing after the
        // second press.
        string aimed = new HostRun().Run(Start, "down 540 900", "move 500 900", "wait 0.1", "up", "wait 0.3", "down 500 900", "wait 0.3", "show");
        Assert.Matches("at \\(-0\\.\\d\\d, 0\\.\\d\\d, 5.40\\) Climb", Screen(aimed));
    }

    [Fact]
    public void UngrabbableObstacleFailsTheGrabAndImpassableOneDropsTheHook()
    {
        var host = new HostRun();
        string output = host.Run(Start, "down 540 900", "move 480 900", "wait 0.1", "up", "wait 0.35", "down 540 900", "wait 0.2", "show",
            "up", "wait 1", "down 540 900", "move 600 900", "wait 0.1", "up", "wait 0.5", "show");
        Assert.Contains("at (0.00, 0.00, 5.40) Idle", Screen(output.Substring(0, output.LastIndexOf("--- screen"))));
        Assert.Contains(" Idle", Screen(output));
    }

    [Fact]
    public void TouchedCoinsFlyToTheBarAndAddTheirValue()
    {
        var host = new HostRun();
        string output = host.Run(Start, "show", ClimbAndFall, "show");
        Assert.Contains("Coins: 0", output);
        Assert.Contains("Coins: 2", Screen(output));
    }

    [Fact]
    public void TutorialsGuideANewPlayerAndPauseTheClimb()
    {
        // An empty Remote writes an empty remote.txt, so the TutorialScore=0 line that other tests
        // pass is left out.
        var host = new HostRun { Remote = "" };
        string output = host.Run(Start, "show", "down 540 900", "show", "up", "wait 1", "show", "wait 1", "show");
        // Splitting on the marker leaves the text before the first show in screens[0], so
        // screens[1] to screens[4] are the four shows in order.
        string[] screens = output.Split("--- screen");
        Assert.Contains("AimTutorial", screens[1]);
        Assert.Contains("ShootTutorial", screens[2]);
        Assert.Contains("ClimbTutorial", screens[3]);
        // Each piece runs from "climber" up to the next marker. So the climber lines, and anything
        // printed during the one-second wait, must match between the two shows: the climber is
        // expected not to move. If "climber" is missing, IndexOf gives -1 and Substring throws.
        Assert.Equal(screens[3].Substring(screens[3].IndexOf("climber")), screens[4].Substring(screens[4].IndexOf("climber")));
    }
}

public class GameOverTests
{
    [Fact]
    public void RestartUpdatesRecordsPostsTheScoreAndReturnsToTheMenu()
    {
        var host = new HostRun { Remote = "TutorialScore=0;MinimalVideoAdSeconds=0" };
        string output = host.Run(Start, ClimbAndFall, "show", "tap Restart", "tap Restart", "wait 2", "show");
        Assert.Contains("HighscoreBadge: New high score!", output);
        Assert.Equal(1, Count(output, "Analytics: GameOver score=81 games_played=1"));
        Assert.Contains("Ad: interstitial shown", output);
        Assert.DoesNotContain("dialog", Screen(output));
        // Appending "\n" lets the pattern's closing newline match when the Idle line ends the
        // screen. "-?0.00" also accepts a negative zero for y.
        Assert.Matches("at \\(0.00, -?0.00, 5.40\\) Idle\n", Screen(output) + "\n");
        Assert.Contains("\"Daily Highscores\":{\"", File.ReadAllText(host.PlayFabFile));
    }

    [Fact]
    public void SecondChanceResumesBelowTheBestHeightOnceARun()
    {
        var host = new HostRun();
        string output = host.Run(Start, ClimbAndFall, "tap SecondChance", "wait 1.5", "show",
            "down 540 900", "up", "wait 0.4", "down 540 900", "wait 0.3", "up", "wait 3", "show");
        Assert.Contains("Ad: reward video shown", output);
        Assert.Contains("at (0.00, 7.18, 5.40)", Screen(output.Substring(0, output.LastIndexOf("--- screen"))));
        Assert.Contains("dialog GameOverDialog", Screen(output));
        Assert.DoesNotContain("[SecondChance]", Screen(output));
    }

    [Fact]
    public void SecondChanceThroughTheUnityAdsPlacementResumesTheRun()
    {
        var host = new HostRun { Remote = "TutorialScore=0;AdMobRewardChance=0" };
        string output = host.Run(Start, ClimbAndFall, "tap SecondChance", "wait 1.5", "show");
        Assert.Contains("Ad: unity rewardedVideo shown", output);
        Assert.DoesNotContain("dialog", Screen(output));
        Assert.Contains("at (0.00, 7.18, 5.40) Idle", Screen(output));
    }

    [Fact]
    public void ShareSendsTheLocalizedSubjectAndText()
    {
        var host = new HostRun();
        string output = host.Run(Start, ClimbAndFall, "tap Share");
        Assert.Contains("startActivity: android.intent.action.CHOOSER android.intent.action.SEND text/plain", output);
        Assert.Contains("extra android.intent.extra.SUBJECT=Climber high score", output);
        Assert.Contains("extra android.intent.extra.TEXT=I climbed to 81 in Climber, can you beat me?\\nhttps://play.google.com/store/apps/details?id=com.example.climber", output);
    }

    [Fact]
    public void RatingPromptAfterEnoughGamesOnlyOnce()
    {
        var host = new HostRun { Remote = "TutorialScore=0;RatingGameplays=1" };
        string output = host.Run(Start, ClimbAndFall, "tap Restart", "wait 1", "show", "tap NoThanks", "wait 1", ClimbAndFall, "tap Restart", "wait 1", "show");
        Assert.Contains("dialog RatingDialog", Screen(output.Substring(0, output.LastIndexOf("--- screen"))));
        Assert.Contains("Analytics: RatingResult accepted=False", output);
        Assert.DoesNotContain("RatingDialog", Screen(output));
    }

    [Fact]
    public void UpsellButtonAfterARunOpensTheLinkAndBannersOtherwise()
    {
        var host = new HostRun { Remote = "TutorialScore=0;ShowUpsell=true;UpsellChance=1;UpsellLink=https://example.com/more" };
        string output = host.Run(Start, ClimbAndFall, "tap Restart", "wait 3", "show", "tap More Games");
        Assert.Contains("[MoreGames]", Screen(output));
        Assert.Contains("OpenURL: https://example.com/more", output);

        var banner = new HostRun { Remote = "TutorialScore=0;ShowBanners=true" };
        Assert.Contains("Ad: banner shown", banner.Run(Start, ClimbAndFall, "tap Restart", "wait 1"));
    }

    [Fact]
    public void RemoteSettingsChangeTheGameValues()
    {
        var host = new HostRun { Remote = "TutorialScore=0;ShowShareButton=false;SecondChanceTime=1" };
        string output = host.Run(Start, ClimbAndFall, "show");
        Assert.Contains("HighscoreBadge", Screen(output));
        Assert.DoesNotContain("[Share]", Screen(output));
        Assert.DoesNotContain("[SecondChance]", Screen(output));
    }
}

public class ServiceTests
{
    [Fact]
    public void LeaderboardListsBothDevicesAndMarksThePlayerAndCups()
    {
        var second = SecondDevice();
        string output = second.Run(Start, "down 540 900", "up", "wait 0.4", "down 540 900", "wait 0.6", "up", "wait 3", "tap Restart", "wait 2", "tap Leaderboard", "wait 1", "show", "tap AllTime", "wait 1", "show",
            "tap Close", "tap Leaderboard", "tap Close", "tap Leaderboard", "wait 1", "show");
        // The AllTime screen must show its tab disabled and 81 in first place, plus a second entry
        // tinted RGBA(0.50, 1.00, 0.50) with a score from 10 to 79.
        string screen = Screen(output.Substring(0, output.LastIndexOf("--- screen")));
        Assert.Contains("[AllTime] (disabled)", screen);
        Assert.Contains("Position: 1\nName: ", screen);
        Assert.Contains("EntryScore: 81\nCup: RGBA(1.00, 0.84, 0.00, 1.00)", screen);
        Assert.Matches("Entry\\(Clone\\): RGBA\\(0.50, 1.00, 0.50, 1.00\\)\nPosition: 2\nName: \\w+\nEntryScore: [1-7]\\d\nCup: RGBA\\(0.75", screen);
        Assert.Contains("dialog LeaderboardDialog", Screen(output));
        // Reopening the dialog twice must not stack entries, so "Position: 2" appears only once.
        Assert.Equal(1, Count(Screen(output), "Position: 2\n"));
    }

    [Fact]
    public void LeaderboardShowsAConnectionErrorOffline()
    {
        var host = new HostRun { Offline = true };
        string output = host.Run(Start, "tap Leaderboard", "wait 1", "show");
        Assert.Contains("Analytics: SocialLogin success=False", output);
        Assert.Contains("ConnectionError: Connection error", Screen(output));
    }

    [Fact]
    public void OtherPlayersScoresShowAsCardsAndTheRankIndicatorPops()
    {
        var second = SecondDevice();
        string output = second.Run(Start, "down 540 900", "show", "up", "wait 0.4", "down 540 900", "wait 0.6", "up", "wait 3", "tap Restart", "wait 2", "show");
        Assert.Contains("ScoreCard(Clone): RGBA(1.00, 0.00, 0.00, 1.00)\nCardName: ", output);
        Assert.Contains("RankText: Rank 2 today!", Screen(output));
    }

    [Fact]
    public void ShopSellsForCoinsSwapsTheSkinAndTheStoreDeclines()
    {
        var host = new HostRun { Remote = "TutorialScore=0;GlobalPriceMultiplier=0.04" };
        string output = host.Run(Start, ClimbAndFall, "tap Restart", "wait 2", "tap Shop", "wait 1", "tap Gold Climber", "tap Lucky Charm", "tap Ninja Climber", "wait 0.5", "show");
        string screen = Screen(output);
        Assert.Contains("Analytics: ItemPurchase key=GoldSkin price=2 count=1", output);
        Assert.Contains("Coins: 0", screen);
        Assert.Contains("climber GoldClimber(Clone)", screen);
        Assert.Contains("Gold Climber\nItemDescription: A shiny climber bought with coins\nInUseLabel: In use", screen);
        Assert.DoesNotContain("key=LuckyCharm", output);
        Assert.Contains("Store: purchase of com.example.climber.ninja declined", output);
        Assert.Contains("RealMoneyPrice: $0.99", screen);
    }

    [Fact]
    public void LoginCreatesAnAccountWithARandomNameAndPostsScores()
    {
        var host = new HostRun { Device = "device-z" };
        host.Run(Start, ClimbAndFall, "tap Restart", "wait 2");
        string data = File.ReadAllText(host.PlayFabFile);
        Assert.Matches("\"DeviceId\":\"device-z\",\"DisplayName\":\"[A-Za-z]+\"", data);
        Assert.Matches("\"All Time Highscores\":\\{\"\\w+\":81\\}", data);
    }
}

public class MenuTests
{
    [Fact]
    public void SoundToggleIsKeptInTheProfile()
    {
        var host = new HostRun();
        Assert.Contains("[Sound] (SoundOff)", Screen(host.Run(Start, "tap Sound", "show")));
        Assert.Contains("[Sound] (SoundOff)", Screen(host.Run("wait 0.5", "tap Play", "wait 1", "show")));
    }

    [Fact]
    public void NewsMessageOpensOncePerMessage()
    {
        var host = new HostRun { Remote = "TutorialScore=0;NewsMessage=Season two is here" };
        string first = host.Run(Start, "show", "tap Close");
        Assert.Contains("dialog NewsDialog\nNewsText: Season two is here", Screen(first));
        // A relaunch on the same host with the same NewsMessage must not open the dialog again.
        Assert.DoesNotContain("NewsDialog", host.Run("wait 0.5", "tap Play", "wait 1", "show"));
    }

    [Fact]
    public void ProfileIsSavedOnQuitAndLoadedAtStart()
    {
        var host = new HostRun();
        host.Run(Start, ClimbAndFall, "tap Restart", "wait 1");
        Assert.True(File.Exists(Path.Combine(host.Folder, "save", "PlayerProfile.sav")));
        // The expected 4 coins are the 2 kept from the first run plus the 2 from this run's
        // ClimbAndFall.
        Assert.Contains("Coins: 4", Screen(host.Run("wait 0.5", "tap Play", "wait 1", ClimbAndFall, "show")));
    }

    [Fact]
    public void EventsGoToAnalyticsAndFirebase()
    {
        var host = new HostRun();
        string output = host.Run(Start, ClimbAndFall, "tap Restart", "wait 1");
        Assert.Contains("Analytics: StartGame", output);
        Assert.Contains("Firebase: GameOver score=81 games_played=1 second_chance=False", output);
        Assert.Contains(" GameOver\"", File.ReadAllText(host.PlayFabFile));
    }

    [Fact]
    public void AchievementsButtonSendsItsEvent()
    {
        Assert.Contains("Analytics: OpenAchievements", new HostRun().Run(Start, "tap Achievements"));
    }
}
