/*
 * Drives the versus screen and the after-battle screen through the Scenes helpers. It runs
 * simulated time past their timed steps, then checks texts, active objects, stored progress, coins
 * and captured log lines. After builds the after-battle screen for a mode, winner, level, bar and
 * life, and runs it 6 seconds. Stars counts the active star objects, and Summary reads the
 * knockout summary text. The cases cover knockout, map, rank and versus results, the rating
 * dialog's timing and conditions, and the screen's buttons and sliders.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : World
{
    /// <summary>
    /// The after-battle screen over the battle scene, run past the stars (3 s) and the rating dialog (5 s).
    /// </summary>
    static DefaultVersusModeAfterBattleScreen After(GameMode mode, string winner, int level = 1, int bar = 2, float life = 1)
    {
        DefaultVersusModeAfterBattleScreen screen = Scenes.ShowAfterBattleScreen(mode, winner, level, bar, life);
        // Callers read stars, coins and the dialog, which exist only after both timed steps, so
        // the run must pass 5 seconds.
        Run(6);
        return screen;
    }

    static int Stars(DefaultVersusModeAfterBattleScreen screen)
    {
        // Counts only active star objects, so the result is 0 to 3.
        return new[] { screen.star1, screen.star2, screen.star3 }.Count(s => s.activeSelf);
    }

    static string Summary()
    {
        return Object.FindObjectOfType<KnockoutSummaryManager>().description.text;
    }

    [Fact]
    public void VersusModeScreenHighlightsPlaysItsSoundsAndCancelGoesToTheMainMenu()
    {
        Load();
        Take();
        // On show, StartButton is highlighted and sounds stop at once. The music and the load
        // sound follow only after half a second.
        Scenes.ShowVersusScreen();
        Assert.Equal("StartButton", UFE.highlightedOption.name);
        Assert.Equal("UFE: highlight StartButton\nUFE: sounds stopped\n", Take());
        Run(0.5f);
        Assert.Equal("UFE: music music\nUFE: sound onLoadSound\n", Take());

        // Cancel plays the cancel sound and, after a frame, the main menu is shown.
        UFE.PressCancel();
        Engine.Step();
        Assert.Contains("UFE: sound cancelSound", Take());
        Assert.True(UFE.mainMenuShown);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AfterBattleAwakeHidesTheRewardsAndStartShowsTheHeaderAndBanner(bool replaySupported)
    {
        Load();
        // When replay is unsupported, ads are also disabled, so the replay button and the banner
        // request both follow the one flag.
        GameConstants.isEveryPlayVideoSupported = replaySupported;
        if (!replaySupported)
        {
            AdConstants.disableAds();
        }
        Take();
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.VersusMode, "me");
        Assert.Equal(replaySupported, screen.replayButton.activeSelf);
        Assert.Equal(replaySupported, Take().Contains("AdMob: load banner 320x50"));
        // After the run, no star, coin image, collect button or watch dialog is active.
        // MainButtons and the Header object are shown, and no HUD or GameController object
        // remains.
        Assert.Equal(0, Stars(screen));
        Assert.False(screen.CoinsImage.Any(c => c.activeSelf) || screen.CollectButton.activeSelf || screen.WatchWonDialogue.activeSelf);
        Assert.True(screen.MainButtons.activeSelf);
        Assert.True(GameObject.FindGameObjectWithTag("Header"));
        Assert.False(GameObject.FindGameObjectWithTag("HUD") || GameObject.FindGameObjectWithTag("GameController"));
    }

    [Fact]
    public void KnockoutLossEndsTheRunAndWinsAdvanceIt()
    {
        Load();
        // Starting at match number 4, a knockout loss at level 3 sets OnGameOver and pays no
        // coins. It shows only the main-menu button, at x 270, and resets the match number to 0.
        UFEGameConstants.setKnockoutMatchNumber(4);
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.KnockoutMode, "enemy", 3);
        Assert.Equal(AdConstants.States.OnGameOver, AdConstants.currentState);
        Assert.Equal("you are knocked out !!! better luck next time", screen.instruction.text);
        Assert.Equal(("0", 0), (screen.coinLabel.text, GameConstants.getCoins()));
        Assert.Equal("KNOCKED OUT !!!", Summary());
        Assert.Equal((false, false, true), (screen.nextBattleButton.activeSelf, screen.repeatBattleButton.activeSelf, screen.mainMenuButton.activeSelf));
        Assert.Equal(270, screen.mainMenuButton.transform.position.x);
        Assert.Equal(0, UFEGameConstants.getKnockoutMatchNumber());

        Load();
        // Starting with 5 coins, a win shows "20" and leaves 25 in total, advancing the match
        // number to 1.
        GameConstants.updateCoins(5);
        screen = After(GameMode.KnockoutMode, "me", 3);
        Assert.Equal("Great !!! you kick out Enemy", screen.instruction.text);
        Assert.Equal(("20", 25), (screen.coinLabel.text, GameConstants.getCoins()));
        Assert.Equal(1, UFEGameConstants.getKnockoutMatchNumber());
        Assert.Equal((true, false), (screen.nextBattleButton.activeSelf, screen.mainMenuButton.activeSelf));

        Load();
        // A level 8 win ends the run with WINNER and no next-battle button, and the match number
        // reads 1.
        screen = After(GameMode.KnockoutMode, "me", 8);
        Assert.Equal("Congratulations, you knocked out all your enemies !!!", screen.instruction.text);
        Assert.Equal("WINNER !!!", Summary());
        Assert.Equal(1, UFEGameConstants.getKnockoutMatchNumber());
        Assert.False(screen.nextBattleButton.activeSelf);
    }

    [Theory]
    [InlineData(1, 0, 1f, 3, 150)]
    [InlineData(5, 1, 1f, 1, 50)]
    [InlineData(5, 2, 0.4f, 2, 100)]
    [InlineData(5, 2, 0.5f, 3, 150)]
    public void MapWinUnlocksTheNextLevelAndAwardsStarsAndCoinsAfter3Seconds(int level, int bar, float life, int stars, int coins)
    {
        Load();
        GameConstants.setUnlockedItems(level);
        Take();
        DefaultVersusModeAfterBattleScreen screen = Scenes.ShowAfterBattleScreen(GameMode.MapMode, "me", level, bar, life);
        // At 2 seconds the collect button is still hidden; by 4 seconds the 3-second step has run.
        Run(2);
        Assert.False(screen.CollectButton.activeSelf);
        Run(2);
        Assert.Equal(level + 1, GameConstants.getUnlockedItems());
        Assert.Equal("Level - " + level + " cleared", screen.instruction.text);
        Assert.True(screen.WatchWonDialogue.activeSelf);
        Assert.Equal(stars, Stars(screen));
        // Stars are stored under "Stars" plus the level, and the coin image at index stars - 1 is
        // shown.
        Assert.Equal(stars, PlayerPrefs.GetInt("Stars" + level));
        Assert.True(screen.CoinsImage[stars - 1].activeSelf);
        Assert.Equal(("" + coins, coins), (screen.coinLabel.text, GameConstants.getCoins()));
        Assert.Equal("Cash earned", screen.Congrats.text);
        Assert.True(screen.CollectButton.activeSelf);
        Assert.Contains("Analytics: LEVEL_ENDED level=" + level, Take());
    }

    [Fact]
    public void MapContinentTextOlderLevelsAndLosses()
    {
        Load();
        GameConstants.setUnlockedItems(7);
        // Winning level 7 with 7 unlocked shows the continent-completed text.
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.MapMode, "me", 7);
        Assert.Equal("Congratulations! You have completed the North America.", screen.Congrats.text);

        Load();
        // Winning level 21 with 25 unlocked leaves the unlock count at 25 and logs
        // HIGH_LEVEL_ENDED.
        GameConstants.setUnlockedItems(25);
        Take();
        After(GameMode.MapMode, "me", 21);
        Assert.Equal(25, GameConstants.getUnlockedItems());
        Assert.Contains("Analytics: HIGH_LEVEL_ENDED level=21", Take());

        Load();
        Take();
        // A map loss sets OnGameOver, shows the failed text, sets LostMatchTutorial to 1, reports
        // the death and pays no coins.
        screen = After(GameMode.MapMode, "enemy", 4);
        Assert.Equal(AdConstants.States.OnGameOver, AdConstants.currentState);
        Assert.Equal("Level-4 failed", screen.instruction.text);
        Assert.Equal(1, GameConstants.LostMatchTutorial);
        Assert.Contains("Analytics: characterDeath level=4, character=1", Take());
        Assert.Equal(("0", 0), (screen.coinLabel.text, GameConstants.getCoins()));
        Assert.True(screen.mainMenuButton.activeSelf);
    }

    [Fact]
    public void RankWinStoresRankStarsAndRankLossReportsTheDeath()
    {
        Load();
        // A rank win raises the unlocked rank level from 2 to 3 and stores stars under "RankStars"
        // plus the level, never under "Stars". It adds 100 coins, yet the coin label and Congrats
        // text stay empty.
        GameConstants.setUnlockedRankLevel(2);
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.RankMode, "me", 2, 2, 0.3f);
        Assert.Equal(3, GameConstants.getUnlockedRankLevel());
        Assert.Equal("Level - 2 cleared", screen.instruction.text);
        Assert.Equal((2, 2), (Stars(screen), PlayerPrefs.GetInt("RankStars2")));
        Assert.Equal(100, GameConstants.getCoins());
        Assert.Equal(("", ""), (screen.coinLabel.text, screen.Congrats.text));
        Assert.Equal(0, PlayerPrefs.GetInt("Stars2"));

        Load();
        Take();
        // After a fresh Load, a rank loss at level 6 reports the death and leaves the unlocked
        // rank level at 1.
        screen = After(GameMode.RankMode, "enemy", 6);
        Assert.Equal("Level-6 failed", screen.instruction.text);
        Assert.Contains("Analytics: characterDeath level=6, character=1", Take());
        Assert.Equal(("0", 1), (screen.coinLabel.text, GameConstants.getUnlockedRankLevel()));
    }

    [Fact]
    public void VersusResultNamesTheLoserOrConsoles()
    {
        Load();
        // A versus win sets OnGameOver and allows a repeat battle but no next battle.
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.VersusMode, "me");
        Assert.Equal("WeldoneEnemy", screen.instruction.text);
        Assert.Equal(AdConstants.States.OnGameOver, AdConstants.currentState);
        Assert.Equal((false, true), (screen.nextBattleButton.activeSelf, screen.repeatBattleButton.activeSelf));

        Load();
        Assert.Equal("Better luck next time", After(GameMode.VersusMode, "enemy").instruction.text);
    }

    [Theory]
    [InlineData("me", 28, 0, 1, true)]
    [InlineData("me", 27, 0, 3, true)]
    [InlineData("me", 27, 0, 2, false)]
    [InlineData("me", 28, 1, 1, false)]
    [InlineData("enemy", 28, 0, 1, false)]
    public void RatingDialogAppearsAfter5SecondsForAWinnerWhoHasNotRated(string winner, int player, int rated, int level, bool shown)
    {
        Load();
        PlayerPrefs.SetInt("CurrentPlayer", player);
        PlayerPrefs.SetInt("UserRatedApp", rated);
        Scenes.ShowAfterBattleScreen(GameMode.VersusMode, winner, level, 2, 1);
        // At 4 seconds no dialog exists yet; by 6 seconds the 5-second mark has passed.
        Run(4);
        Assert.False(GameObject.FindGameObjectWithTag("RatingDialog"));
        Run(2);
        Assert.Equal(shown, (bool)GameObject.FindGameObjectWithTag("RatingDialog"));
    }

    [Fact]
    public void ButtonsCollectWatchVideoRateSoundAndSliders()
    {
        Load();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        DefaultVersusModeAfterBattleScreen screen = After(GameMode.MapMode, "me");
        UnityEngine.UI.Text header = GameObject.FindGameObjectWithTag("Header").GetComponent<UnityEngine.UI.Text>();
        // currentState is set to Default first, so the later check proves the collect flow sets
        // OnGameOver itself.
        AdConstants.currentState = AdConstants.States.Default;
        // Collecting after a level 1 map win shows the 150 award in the header. The watch dialog
        // is still active 2 seconds later and gone 2 seconds after that.
        screen.OnCollectButtonClicked();
        Assert.Equal("150", header.text);
        Run(2);
        Assert.True(screen.WatchWonDialogue.activeSelf);
        Run(2);
        Assert.False(screen.WatchWonDialogue.activeSelf);
        Assert.Equal(AdConstants.States.OnGameOver, AdConstants.currentState);

        Take();
        // These calls log a FREE_COINS rewarded request served by Unity, a rate-us event, a store
        // link built from the package name and the click sound.
        screen.WatchVideoAdsClicked();
        screen.RateUsButtonClicked();
        screen.ButtonSound(new AudioClip { name = "click" });
        string printed = Take();
        Assert.Contains("Analytics: rewarded_watch state=FREE_COINS", printed);
        Assert.Contains("adsServed type=UNITY-REWARDED", printed);
        Assert.Contains("Analytics: rateus", printed);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.fightinggame", printed);
        Assert.Contains("AudioSource: play click", printed);

        // MainButtons is hidden first, so the test can see INITSliders show it again once the
        // slider reaches 1 and hides itself.
        screen.MainButtons.SetActive(false);
        screen.StartCoroutine(screen.INITSliders());
        RunUntil(() => !screen.SliderBar.gameObject.activeSelf);
        Assert.Equal(1, screen.SliderBar.value);
        Assert.True(screen.MainButtons.activeSelf);
    }
}
