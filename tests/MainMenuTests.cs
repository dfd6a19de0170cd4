/*
 * Drives the main menu through the host's text commands and checks what the screen and the log
 * show. Most tests use the in-process Game from HostTest: Play runs commands and asserts each one
 * succeeds, Line and Game.Show read the screen, and LogFrom keeps only what a block of commands
 * wrote. Tests about startup, or about state kept for the life of a process, call RunHost instead,
 * which starts a separate host on the same PlayerPrefs file and returns its whole output. Because
 * Game is created on first use, PlayerPrefs or high scores set before that first use are read when
 * the game starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MainMenuTests : HostTest
{
    [Fact]
    public void J1_StartOpensTheMainMenuThenAnalyticsSignInAndBannerComeLazily()
    {
        // Splitting on the screen header makes each element after the first start at one show and
        // run up to the next, so it holds that screen plus whatever was logged before the next
        // show; shows[1] is the screen at start and shows[4] covers the credits round trip, which
        // lets the asserts pin each arrival between the waits.
        string[] shows = RunHost("show\nwait 0.95\nshow\nwait 0.5\nshow\nwait 0.5\nshow\npress MM_TransitionHandler.ShowCredits\nwait 0.6\n"
            + "press CR_TransitionHandler.GoBackToMainMenu\nwait 0.55\nshow\n", "--screen", "1080x2160").Split("== MainMenu ==");

        // "Canvas]" matches any bracketed canvas header, so once the main menu's own header is
        // removed, any other canvas visible at start fails the check.
        Assert.DoesNotContain("Canvas]", shows[1].Replace("[MainMenuCanvas]", string.Empty));
        Assert.Contains("loginText: Not signed in. / Press the gamepad icon on the left to sign in.", shows[1]);
        Assert.Contains("analytics: StartApp", shows[2]);
        Assert.Contains("analytics: EnterScreen_MainMenu", shows[2]);
        Assert.Contains("play games: signed in as " + Environment.UserName + " (silent)", shows[3]);
        Assert.DoesNotContain("ads: banner", shows[3]);
        Assert.Contains("ads: banner YOUR_MAIN_MENU_BANNER_AD_UNIT_ID shown", shows[4]);
        // The last scene line in the final segment is the return from the credits, so StartApp
        // must come once per launch while the screen event and the banner come on every visit.
        string laterVisit = shows[4].Substring(shows[4].LastIndexOf("scene: MainMenu"));
        Assert.Contains("analytics: EnterScreen_MainMenu", laterVisit);
        Assert.Contains("ads: banner YOUR_MAIN_MENU_BANNER_AD_UNIT_ID shown", laterVisit);
        Assert.DoesNotContain("analytics: StartApp", laterVisit);
    }

    [Fact]
    public void J2_AnUnsupportedRatioShowsItsDialogAndASupportedOneSetsTheCanvases()
    {
        // A square screen is rejected: its dialog covers the menu, New Game is switched off, and
        // the size is sent to analytics.
        string unsupported = RunHost("show\n", "--screen", "1000x1000");
        Assert.Contains("[InvalidScreenRatioCanvas]", unsupported);
        Assert.Contains("newGameButton: New Game (off)", unsupported);
        Assert.Contains("Unsupported screen ratio (1000x1000).", unsupported);
        Assert.Contains("analytics: InvalidScreenAspectRatio ScreenWidth=1000 ScreenHeight=1000", unsupported);

        string supported = RunHost("show\n", "--screen", "1080x2160");
        // 1440 by 2880 is the 1080 by 2160 screen scaled by 4/3 on both sides.
        Assert.Contains("[MainMenuCanvas] (1440, 2880)", supported);
        Assert.DoesNotContain("InvalidScreenRatio", supported);
    }

    [Fact]
    public void J3_ToggleLoginSignsInAndOutAndWithoutNetworkPlayGamesIsNotActivated()
    {
        // The HostTest constructor signed the player out, so this first toggle signs in and the
        // second signs out again.
        Play("press MM_TransitionHandler.ToggleLogin");
        Assert.Equal("loginButton sprite=signedIn", Line("loginButton"));
        Assert.Equal("loginText: Signed in as " + Environment.UserName + ". / Press the gamepad icon on the left to sign out.", Line("loginText"));
        Play("press MM_TransitionHandler.ToggleLogin");
        Assert.Equal("loginButton sprite=signedOut", Line("loginButton"));
        Assert.StartsWith("loginText: Not signed in.", Line("loginText"));

        // The private static singleton field is read and cleared by reflection, so the toggle
        // below does not find the already activated instance while the network is unreachable; the
        // finally block puts back both the reachability and the saved instance so later tests in
        // the process share the original singleton.
        FieldInfo onlinePlay = typeof(Common_OnlinePlay).GetField("__instanceM", BindingFlags.NonPublic | BindingFlags.Static);
        Common_OnlinePlay activated = Common_OnlinePlay.Instance;
        try
        {
            onlinePlay.SetValue(null, null);
            Application.internetReachability = NetworkReachability.NotReachable;
            Play("press MM_TransitionHandler.ToggleLogin");
            Assert.StartsWith("loginText: Not signed in.", Line("loginText"));
            Assert.False(Common_OnlinePlay.Instance.IsLoggedIn);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            onlinePlay.SetValue(null, activated);
        }
    }

    [Fact]
    public void J4_NewGameLoadsTheGameAfterHalfASecond()
    {
        // After 0.4 s the scene has not changed and after 0.5 s it has, which pins the delay
        // before SinglePlayer loads to that interval.
        Play("press MM_TransitionHandler.NewGame", "wait 0.4");
        Assert.Equal("MainMenu", Game.Scene.Name);
        Play("wait 0.1");
        Assert.Equal("SinglePlayer", Game.Scene.Name);
    }

    [Fact]
    public void J5_HowToPlayAndBackWithTheBackKey()
    {
        // LogFrom keeps only what this press and wait wrote, so the screen event is known to come
        // from this visit.
        string log = LogFrom(() => Play("press MM_TransitionHandler.ShowHowToPlay", "wait 0.6"));
        Assert.Equal("HowToPlay", Game.Scene.Name);
        Assert.Contains("analytics: EnterScreen_HowToPlay", log);
        // Escape acts as the back key on the how-to-play screen.
        Play("key Escape", "wait 0.6");
        Assert.Equal("MainMenu", Game.Scene.Name);
    }

    [Fact]
    public void J6_CreditsLinksOpenTheirAddressesAndBackReturns()
    {
        Play("press MM_TransitionHandler.ShowCredits", "wait 0.6");
        // Game.Run returns false here because the credits screen has nothing the slide command can
        // act on.
        Assert.False(Game.Run("slide 0.3"));
        // Both link presses and the back press share one capture, so every open-url line must
        // appear before the scene is checked.
        string log = LogFrom(() => Play("press CR_TransitionHandler.OpenGIMPURL", "press CR_TransitionHandler.SendEmail", "press CR_TransitionHandler.GoBackToMainMenu", "wait 0.6"));
        Assert.Contains("open url: https://www.gimp.org", log);
        Assert.Contains("open url: mailto:contact@gamestudio.example?subject=Flak%20Defense", log);
        Assert.Equal("MainMenu", Game.Scene.Name);
    }

    [Fact]
    public void J7_TheLocalTableIsDrawnScrollsAndCloses()
    {
        // The entry is stored before Game is first used, so the menu reads a table that already
        // holds it.
        new Common_HighScores().AddLocalHighScore(new Common_HighScores.Common_ScoreEntry("Ada", 7, 1.0f));
        Play("press MM_TransitionHandler.ShowHighScores");
        // Each table row is drawn as a "gui y=" line; there are always ten, with unfilled ranks
        // shown as "Not set" with 0.
        string[] rows = Game.Show().Split('\n').Where(line => line.Contains("gui y=")).ToArray();
        Assert.Equal(10, rows.Length);
        Assert.EndsWith(": 1 | Ada | 7", rows[0]);
        Assert.EndsWith(": 10 | Not set | 0", rows[9]);
        Assert.Contains("[LocalHighScoresCanvas]", Game.Show());

        // Dragging 200 pixels downward scrolls the table, after which the first row is drawn at
        // y=380.
        Play("drag 700 1500 700 1700");
        Assert.Contains("gui y=380: 1 | Ada | 7", Game.Show());
        // Escape both stops drawing the rows and removes the table's canvas.
        Play("key Escape");
        Assert.DoesNotContain("gui y=", Game.Show());
        Assert.DoesNotContain("[LocalHighScoresCanvas]", Game.Show());
    }

    [Fact]
    public void J7_SignedInTheLeaderboardIsShownAndClosingReturnsToTheMenu()
    {
        // Once signed in, high scores open the online leaderboard instead of the local canvas, and
        // New Game shows no "(off)", so the menu stays usable.
        Play("press MM_TransitionHandler.ToggleLogin");
        string log = LogFrom(() => Play("press MM_TransitionHandler.ShowHighScores"));
        Assert.Contains("play games: leaderboard YOUR_LEADERBOARD_ID", log);
        Assert.DoesNotContain("[LocalHighScoresCanvas]", Game.Show());
        Assert.Equal("newGameButton: New Game", Line("newGameButton"));
    }

    [Fact]
    public void J8_ResetHighScoresEmptiesTheTable()
    {
        new Common_HighScores().AddLocalHighScore(new Common_HighScores.Common_ScoreEntry("Ada", 7, 1.0f));
        // Resetting while the table is open redraws it at once; each row's text after ": " is
        // compared with "rank | Not set | 0".
        Play("press MM_TransitionHandler.ShowHighScores", "press MM_TransitionHandler.ResetHighScores");
        string[] rows = Game.Show().Split('\n').Where(line => line.Contains("gui y=")).ToArray();
        Assert.Equal(Enumerable.Range(1, 10).Select(rank => rank + " | Not set | 0"), rows.Select(row => row.Substring(row.IndexOf(": ") + 2)));
    }

    [Fact]
    public void J9_TheCartTakesClipsWhileTheCreditsCoverThemAndPurchaseSavesThem()
    {
        // The 300 credits are stored before Game starts, so the store shows them; a clip of 10
        // costs 50 fast or 200 high-explosive.
        PlayerPrefs.SetInt("LocalPlayCredit", 300);
        Play("press MM_TransitionHandler.OpenAmmoStore", "press MM_FlakAmmoStore.OpenStore");
        Assert.Equal("creditsText: 300", Line("creditsText"));
        Assert.Equal("fastBulletsCostInfo: Buy 10 for 50 credits.", Line("fastBulletsCostInfo"));
        Assert.Equal("HEBulletsCostInfo: Buy 10 for 200 credits.", Line("HEBulletsCostInfo"));

        // One HE clip takes 200 of 300, leaving 100, so the second press is refused: the cart
        // stays at 10x and the add button is off and greyed.
        Play("press MM_FlakAmmoStore.AddHEFlakBulletsClipToCart", "press MM_FlakAmmoStore.AddHEFlakBulletsClipToCart");
        Assert.Equal("HEBulletsCartQty: 10x", Line("HEBulletsCartQty"));
        Assert.Equal("addHEBulletsClipButton: + (off) color=RGB(0.5, 0.5, 0.5)", Line("addHEBulletsClipButton"));
        // With 100 left, two fast clips fit at 50 each and the third is refused; the remove takes
        // one back, leaving 10x and a total of 200 + 50 = 250.
        Play("press MM_FlakAmmoStore.AddFastFlakBulletsClipToCart", "press MM_FlakAmmoStore.AddFastFlakBulletsClipToCart",
            "press MM_FlakAmmoStore.AddFastFlakBulletsClipToCart", "press MM_FlakAmmoStore.RemoveFastFlakBulletsClipFromCart");
        Assert.Equal("fastBulletsCartQty: 10x", Line("fastBulletsCartQty"));
        Assert.Equal("totalBulletsCartCost: 250", Line("totalBulletsCartCost"));

        // Purchase logs one clip of each type and the starting credits, and saves 300 - 250 = 50
        // credits with 10 bullets of each type; CancelAction then closes the store.
        string log = LogFrom(() => Play("press MM_FlakAmmoStore.Purchase", "press MM_TransitionHandler.CancelAction"));
        Assert.Contains("analytics: PurchaseAmmo FastBulletsNum=1 HEBulletsNum=1 InitialCredits=300", log);
        Assert.Equal((50, 10, 10), (PlayerPrefs.GetInt("LocalPlayCredit"), PlayerPrefs.GetInt("LocalPlayFastAmmoQty"), PlayerPrefs.GetInt("LocalPlayHEAmmoQty")));
        Assert.DoesNotContain("[AmmoStoreCanvas]", Game.Show());
    }

    [Fact]
    public void J9_BackDropsTheCart()
    {
        // Escape empties the cart, so the later Purchase buys nothing, credits stay at 300 and
        // fast ammo at 0.
        PlayerPrefs.SetInt("LocalPlayCredit", 300);
        Play("press MM_TransitionHandler.OpenAmmoStore", "press MM_FlakAmmoStore.OpenStore", "press MM_FlakAmmoStore.AddFastFlakBulletsClipToCart", "key Escape");
        Play("press MM_FlakAmmoStore.Purchase");
        Assert.DoesNotContain("[AmmoStoreCanvas]", Game.Show());
        Assert.Equal((300, 0), (PlayerPrefs.GetInt("LocalPlayCredit"), PlayerPrefs.GetInt("LocalPlayFastAmmoQty")));
    }

    [Fact]
    public void J10_QuitAsksThenCancelOrBackOnTheConfirmationQuits()
    {
        // While the quit confirmation is open the menu's New Game button is off.
        Play("press MM_TransitionHandler.AskQuit");
        Assert.Contains("[ConfirmQuitCanvas]", Game.Show());
        Assert.Equal("newGameButton: New Game (off)", Line("newGameButton"));
        Play("press MM_TransitionHandler.CancelAction");
        Assert.DoesNotContain("[ConfirmQuitCanvas]", Game.Show());

        PlayerPrefs.SetInt("Sounds", 0);
        // The first Escape opens the confirmation and the second, pressed on it, quits; the wait
        // lets the quit finish, and the file check shows Sounds = 0 had reached the prefs file by
        // then.
        string log = LogFrom(() => Play("key Escape", "key Escape", "wait 1"));
        Assert.True(Game.Ended);
        Assert.Contains("analytics: ExitApp", log);
        Assert.Contains("application: quit", log);
        Assert.Contains("int\tSounds\t0", File.ReadAllText(PlayerPrefs.Path));
    }

    [Fact]
    public void J11_ShareSendsTheIntentAndRateOpensTheStore()
    {
        // Share and rate are each followed by a wait before anything is checked; the share intent
        // is logged as the platform calls that build it.
        string log = LogFrom(() => Play("press MM_TransitionHandler.ShareGame", "wait 0.6", "press MM_TransitionHandler.RateGame", "wait 0.6"));
        Assert.Contains("analytics: ShareApp", log);
        Assert.Contains("android: android.content.Intent.putExtra(android.content.Intent.EXTRA_SUBJECT, Flak Defense)", log);
        Assert.Contains("android: android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, https://play.google.com/store/apps/details?id=com.BrilaVo.FlakDefense)", log);
        Assert.Contains("android: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent, Share Via))", log);
        Assert.Contains("analytics: RateApp", log);
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.BrilaVo.FlakDefense", log);
    }

    [Fact]
    public void J12_TheSoundButtonAndSliderAreKeptAndButtonsClickOnlyWithSound()
    {
        // Played is the sound source's live list, so it grows as buttons are pressed; the AskQuit
        // press, with sound on, adds the one click.
        System.Collections.Generic.List<string> played = Game.Script<Common_SoundsHandler>().soundsSourceM.Played;
        Play("press MM_TransitionHandler.AskQuit");
        Assert.Equal(new[] { "click" }, played);
        // With sound off, neither the cancel press nor the toggle itself adds a click; the off
        // state and the slider's 0.25 are also saved under Sounds and SoundsVolume.
        Play("press Common_SoundsButtonsHandler.ToggleSounds", "press MM_TransitionHandler.CancelAction", "slide 0.25");
        Assert.Equal("soundsButton sprite=soundsOff", Line("soundsButton"));
        Assert.Equal("soundsVolumeSlider value=0.25", Line("soundsVolumeSlider"));
        Assert.Equal(new[] { "click" }, played);
        Assert.Equal((0, 0.25f), (PlayerPrefs.GetInt("Sounds"), PlayerPrefs.GetFloat("SoundsVolume")));
    }

    [Fact]
    public void J23_SettingsSignInFlagAndPurchasesAreReadBackAfterARestart()
    {
        // Both runs use the same prefs file through RunHost; the credits and the removed
        // auto-login key are saved first so the first host starts from them.
        PlayerPrefs.SetInt("LocalPlayCredit", 100);
        PlayerPrefs.DeleteKey("OnlinePlayAutoLogin");
        PlayerPrefs.Save();
        RunHost("wait 2\npress MM_TransitionHandler.ToggleLogin\npress Common_SoundsButtonsHandler.ToggleSounds\nslide 0.3\n"
            + "press MM_FlakAmmoStore.OpenStore\npress MM_FlakAmmoStore.AddFastFlakBulletsClipToCart\npress MM_FlakAmmoStore.Purchase\n");

        // The second process reads back the sign-in flag left by the first run's toggle, the sound
        // settings, and the purchase: 100 - 50 = 50 credits and one fast clip of 10.
        string restart = RunHost("wait 2\nshow\npress MM_TransitionHandler.OpenAmmoStore\npress MM_FlakAmmoStore.OpenStore\nshow\n");
        Assert.DoesNotContain("play games: signed in", restart);
        Assert.Contains("soundsButton sprite=soundsOff", restart);
        Assert.Contains("soundsVolumeSlider value=0.3", restart);
        Assert.Contains("creditsText: 50", restart);
        Assert.Contains("fastBulletsInventoryText: 10x / High Speed", restart);
    }
}
