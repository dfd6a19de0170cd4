/*
 * Plays single-player sessions through the host and checks what the screen, the log and the saved
 * preferences show afterwards. Tests go from the main menu into the SinglePlayer scene with
 * NewGame, then drive it with command lines and single frames. The helpers find an airplane the
 * radar line has just passed, turn its local position on the radar scope into a screen tap, and
 * wait for an end-of-game canvas. They assume a scope whose local origin sits at screen pixel
 * (720, 1080), with 96-pixel cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
    /// <summary>
    /// Looked up on each use, since Retry and scene loads build new scripts and an older reference
    /// would point into the old scene.
    /// </summary>
    private SP_GameManager Manager
    {
        get { return Game.Script<SP_GameManager>(); }
    }

    private void NewGame()
    {
        // The wait covers the time from the press until SinglePlayer is the loaded scene, which
        // the assert checks.
        Play("press MM_TransitionHandler.NewGame", "wait 0.6");
        Assert.Equal("SinglePlayer", Game.Scene.Name);
    }

    private static float LineX(GameObject line)
    {
        return line.GetComponent<RectTransform>().anchoredPosition.x;
    }

    private List<Vector2> Airplanes()
    {
        // Airplanes are the visualisation panel's silhouette children that are not parked at
        // NO_COORDS, given by their local positions.
        return Manager.planeVizualizationPanelM.transform.Children.Where(airplane => airplane.gameObject.name.Contains("currentSilhouette")
            && airplane.localPosition != (Vector3)Common_StaticData.MiscellaneousGameSizes.NO_COORDS).Select(airplane => (Vector2)airplane.localPosition).ToList();
    }

    // The tap on the cell whose centre stands at that local position of the radar scope.
    private static string TapAt(Vector2 local, int columnsAside = 0)
    {
        // Local (0, 0) is screen pixel (720, 1080) and a column is 96 pixels: local (-672, 1112)
        // gives "tap 48 2192", the tap whose crosshair J14 expects at (-672, 1112).
        return "tap " + (local.x + 720 + 96 * columnsAside) + " " + (local.y + 1080);
    }

    // An airplane that the radar line has just passed, so that it keeps its cell for the next 1.3 s.
    private Vector2 SettledAirplane()
    {
        // At most 1800 frames, 60 s of game time.
        for (int frame = 0; frame < 30 * 60; frame++)
        {
            Game.Frame();
            float right = LineX(Manager.rightRadarSearchLineM);
            float left = LineX(Manager.leftRadarSearchLineM);
            foreach (Vector2 airplane in Airplanes())
            {
                // x + 720 over 96 gives the column: x = -672 gives 48 / 96, column 0.
                int column = (int)((airplane.x + 720) / 96);
                // While the right line is on its sweep, between -144 and 1584, an airplane counts
                // once that line has passed its cell's right edge, except in columns past 13;
                // otherwise the left line must have passed the cell's left edge, except in column
                // 0.
                if (right > -144 && right < 1584 ? right >= column * 96 + 96 && column <= 13 : left > -144 && left < column * 96 && column >= 1)
                {
                    return airplane;
                }
            }
        }
        throw new TimeoutException("No airplane to shoot at.");
    }

    // A double tap on the cell of an airplane, or on the cell beside it.
    private void ShootAirplane(bool beside = false)
    {
        Vector2 airplane = SettledAirplane();
        // The neighbouring cell is taken toward the middle of the scope: one column left for an
        // airplane right of centre, one column right otherwise.
        int columnsAside = beside ? (airplane.x > 0 ? -1 : 1) : 0;
        Play(TapAt(airplane, columnsAside), TapAt(airplane, columnsAside), "wait 1.5");
    }

    private void WaitForGameOver()
    {
        // Checks once a minute of game time, for up to an hour, until either end canvas is
        // printed.
        for (int minute = 0; minute < 60 && !Game.Show().Contains("[EndPlayCanvas]") && !Game.Show().Contains("[LocalHighScoresCanvas]"); minute++)
        {
            Play("wait 60");
        }
    }

    [Fact]
    public void J13_TheRadarSweepsRightThenLeftAndAirplanesMoveOneCellASweep()
    {
        NewGame();
        // After 2.4 s, 72 frames, the right line is near the middle and the left one waits at
        // -144.
        Play("wait 2.4");
        Assert.InRange(LineX(Manager.rightRadarSearchLineM), 700, 760);
        Assert.Equal(-144, LineX(Manager.leftRadarSearchLineM));
        Play("wait 2.6");
        Vector2 first = Airplanes().Single();
        // 1112 is the local y of the row that screen y 2192 taps, as in J14.
        Assert.Equal(1112, first.y);

        Play("wait 2.4");
        Assert.InRange(LineX(Manager.leftRadarSearchLineM), 700, 760);
        Assert.InRange(LineX(Manager.rightRadarSearchLineM), 1440, 1584);
        Play("wait 2.4");
        Vector2 moved = Airplanes().Single() - first;
        // One sweep moves the airplane one cell sideways, down or diagonally down; moving up or
        // staying put fails the assert.
        Assert.Contains(moved, new[] { new Vector2(-96, 0), new Vector2(-96, -96), new Vector2(0, -96), new Vector2(96, -96), new Vector2(96, 0) });
    }

    [Fact]
    public void J13_MoreAirplanesAndAFasterSweepWithTheScore()
    {
        NewGame();
        ShootAirplane();
        Assert.Equal("scoreText: 1x", Line("scoreText"));
        GameObject line = null;
        while (line == null)
        {
            Game.Frame();
            // Waits for a sweep to begin, with the right line at -144 or the left at 1584, so the
            // 2.4 s below are timed from a sweep's start.
            line = LineX(Manager.rightRadarSearchLineM) == -144 ? Manager.rightRadarSearchLineM : (LineX(Manager.leftRadarSearchLineM) == 1584 ? Manager.leftRadarSearchLineM : null);
        }
        Play("wait 2.4");
        Assert.InRange(LineX(line), 710, 730);
        Play("wait 2.4");
        Assert.Equal(2, Airplanes().Count);
    }

    [Fact]
    public void J14_ATapTurnsTheBatteryThenTheFireButtonIsEnabled()
    {
        NewGame();
        Play("tap 48 2192");
        Assert.Equal("fireButton: Aiming... (off) color=RGB(1, 0.92, 0.02)", Line("fireButton"));
        Assert.Equal("SP_DefaultFlakCannon.crosshair_GeneratedImage sprite=crosshair at (-672, 1112)", Line("SP_DefaultFlakCannon.crosshair"));
        Play("wait 0.2");
        Assert.Equal("fireButton: Fire! color=RGB(1, 0, 0)", Line("fireButton"));
        Assert.Equal("flakBattery rotation z=17.49", Line("flakBattery"));

        // Screen (1392, 1480) is local (672, 400) on the scope.
        Play("tap 1392 1480", "wait 0.5");
        Assert.Equal("flakBattery rotation z=335.28", Line("flakBattery"));

        Play("tap 720 1232", "wait 0.3", "tap 720 1232", "wait 2.5", "tap 48 2192");
        Assert.EndsWith("cannonFire, missExplosion, rotatingTurret", Line("sounds:"));
    }

    [Fact]
    public void J15_AHitDestroysTheAirplaneScoresAndReloads()
    {
        NewGame();
        ShootAirplane();
        Assert.Empty(Airplanes());
        Assert.Equal(("scoreText: 1x", "creditsText: 1x"), (Line("scoreText"), Line("creditsText")));
        Assert.StartsWith("SP_DefaultFlakCannon.explosion_GeneratedImage sprite=hitExplosion", Line("SP_DefaultFlakCannon.explosion"));
        Assert.EndsWith("cannonFire, hitExplosion", Line("sounds:"));
        Assert.Equal("fireButton: Reloading... (off) color=RGB(1, 0.92, 0.02)", Line("fireButton"));
        Play("wait 1");
        Assert.StartsWith("fireButton: Aim! (off)", Line("fireButton"));
    }

    [Fact]
    public void J15_ADefaultBulletOneCellOffMisses()
    {
        NewGame();
        ShootAirplane(true);
        Assert.Single(Airplanes());
        Assert.Equal("scoreText: 0x", Line("scoreText"));
        Assert.StartsWith("SP_DefaultFlakCannon.explosion_GeneratedImage sprite=missExplosion", Line("SP_DefaultFlakCannon.explosion"));
        Assert.EndsWith("cannonFire, missExplosion", Line("sounds:"));
    }

    [Fact]
    public void J15_FiringWhileTurningFiresOnceTurned()
    {
        NewGame();
        Play("tap 48 2192", "wait 0.5", "tap 1392 368", "press SP_GameManager.TryFire");
        Assert.StartsWith("fireButton: Aiming... (off)", Line("fireButton"));
        Play("wait 0.5");
        Assert.StartsWith("fireButton: Firing... (off)", Line("fireButton"));
        Assert.Equal("flakBattery rotation z=294.62", Line("flakBattery"));
    }

    [Fact]
    public void J16_HEBulletsReachBesideTheirCellAndAnEmptyTypeFallsBackToDefault()
    {
        // Set before NewGame so the new scene starts with one HE bullet, as the button's "1x"
        // shows.
        PlayerPrefs.SetInt("LocalPlayHEAmmoQty", 1);
        NewGame();
        Assert.Equal("HEBulletsButton: 1x / High Explosives color=RGB(0, 0.8, 0)", Line("HEBulletsButton"));
        Play("press SP_GameManager.SelectHEFlakBullets");
        Assert.Equal(("defaultBulletsButton: Default color=RGB(0, 0.8, 0)", "HEBulletsButton: 1x / High Explosives color=RGB(0.8, 0, 0)"), (Line("defaultBulletsButton"), Line("HEBulletsButton")));

        ShootAirplane(true);
        Assert.Equal("scoreText: 1x", Line("scoreText"));
        Assert.Equal(("defaultBulletsButton: Default color=RGB(0.8, 0, 0)", "HEBulletsButton: 0x / High Explosives (off) color=RGB(0.5, 0.5, 0.5)"), (Line("defaultBulletsButton"), Line("HEBulletsButton")));
        Play("press SP_GameManager.SelectHEFlakBullets");
        Assert.Equal("defaultBulletsButton: Default color=RGB(0.8, 0, 0)", Line("defaultBulletsButton"));

        Play("press SP_TransitionHandler.AskQuit");
        // By the end of AskQuit's frame the credit and the spent HE bullet are in PlayerPrefs.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("LocalPlayCredit"), PlayerPrefs.GetInt("LocalPlayHEAmmoQty")));
    }

    [Fact]
    public void J16_AFastBulletFliesTwiceAsFast()
    {
        PlayerPrefs.SetInt("LocalPlayFastAmmoQty", 10);
        NewGame();
        Play("press SP_GameManager.SelectFastFlakBullets", "tap 720 2192", "wait 0.5", "press SP_GameManager.TryFire", "wait 0.5");
        Assert.StartsWith("SP_DefaultFlakCannon.explosion_GeneratedImage sprite=missExplosion", Line("SP_DefaultFlakCannon.explosion"));
        Assert.Equal("fastBulletsButton: 9x / High Speed color=RGB(0.8, 0, 0)", Line("fastBulletsButton"));

        // A slow frame: the fast bullet to the bottom cell lands before the next Update.
        Play("wait 2", "tap 720 368", "wait 0.5");
        // Frame still sets deltaTime to 1/30 s; only Time.time jumps, by 0.1 s, before the press.
        Time.time += 0.1f;
        Play("press SP_GameManager.TryFire", "wait 0.5");
        Assert.EndsWith("cannonFire, missExplosion", Line("sounds:"));

        Play("press SP_GameManager.SelectDefaultFlakBullets", "wait 2", "tap 720 2000", "wait 0.5", "press SP_GameManager.TryFire", "wait 0.5");
        Assert.StartsWith("SP_DefaultFlakCannon.defaultBullet_GeneratedImage", Line("SP_DefaultFlakCannon.defaultBullet"));
    }

    [Fact]
    public void J17_AnAirplaneOnTheLastRowBombsTheBaseAndFiveEndTheGame()
    {
        NewGame();
        // Waits in 1 s steps until the first life is lost.
        while (Line("lives:") == "lives: 5")
        {
            Play("wait 1");
        }
        Assert.Equal("gameInfoPanel at (0, 0) animation=Blink", Line("gameInfoPanel"));
        Assert.Null(Line("life1"));
        Assert.Contains("aircraftBombing", Game.Show());

        WaitForGameOver();
        Assert.Equal("lives: 0", Line("lives:"));
        Assert.Contains("[EndPlayCanvas] (1440, 2560)\n  title: Game Over! / Your score was 0. / Go back to the Main Menu?\n  yesButton: Ok\n  noButton: Retry\n", Game.Show());
        // The assert expects the sum of both line positions not to change over a second once the
        // game has ended.
        float line = LineX(Manager.leftRadarSearchLineM) + LineX(Manager.rightRadarSearchLineM);
        Play("wait 1");
        Assert.Equal(line, LineX(Manager.leftRadarSearchLineM) + LineX(Manager.rightRadarSearchLineM));
    }

    [Fact]
    public void J18_J19_SignedOutALocalHighScoreIsEnteredWhenLeaving()
    {
        PlayerPrefs.SetString("HighScorePreviousPlayerName", "Ada");
        NewGame();
        ShootAirplane();
        Play("press SP_TransitionHandler.AskQuit");
        Assert.Equal("title: Exit to main menu? / Your score is 1.", Line("title: Exit"));
        Play("press SP_TransitionHandler.ExitToMainMenu");
        // The name column of row 1 is a text field, printed with its caret and holding the saved
        // previous name.
        Assert.Contains("  gui y=580: 1 | [Ada_] | 1\n  gui y=714: 2 | Not set | 0\n", Game.Show());

        // The type frame puts Bob into the focused field before the exit handler runs.
        Play("type Bob", "press SP_TransitionHandler.ExitLocalHighScore", "wait 0.6");
        Assert.Equal("MainMenu", Game.Scene.Name);
        Play("press MM_TransitionHandler.ShowHighScores");
        Assert.Contains("gui y=580: 1 | Bob | 1", Game.Show());
    }

    [Fact]
    public void J18_AtGameOverTheNameIsSavedThenTheGameOverDialogShows()
    {
        NewGame();
        ShootAirplane();
        WaitForGameOver();
        Assert.Contains("gui y=580: 1 | [Player_] | 1", Game.Show());
        Play("type Cy", "press SP_TransitionHandler.ExitLocalHighScore");
        Assert.Equal("title: Game Over! / Your score was 1. / Go back to the Main Menu?", Line("title: Game Over"));
        Assert.Equal(("Cy", 1), (new Common_HighScores().GetLocalScore(0).playerNameM, new Common_HighScores().GetLocalScore(0).scoreM));
    }

    [Fact]
    public void J19_ExitPausesTheGameAndCancelResumes()
    {
        PlayerPrefs.SetInt("LocalPlayHEAmmoQty", 5);
        NewGame();
        Play("press SP_GameManager.SelectHEFlakBullets", "tap 720 2192", "wait 0.1", "press SP_GameManager.TryFire", "wait 1", "key Escape");
        // The Escape key, Android's Back, opens the exit dialog here, and the HE bullet fired
        // before it is already counted off.
        Assert.Equal("title: Exit to main menu? / Your score is 0.", Line("title: Exit"));
        Assert.Equal(4, PlayerPrefs.GetInt("LocalPlayHEAmmoQty"));
        float line = LineX(Manager.rightRadarSearchLineM);
        Play("wait 1");
        // The right line holds still while the dialog is open and moves again after Cancel.
        Assert.Equal(line, LineX(Manager.rightRadarSearchLineM));

        Play("press SP_TransitionHandler.CancelAction", "wait 1");
        Assert.True(LineX(Manager.rightRadarSearchLineM) > line);
        Assert.Null(Line("[EndPlayCanvas]"));
    }

    [Fact]
    public void J19_SignedInTheScoreIsReportedBeforeLeaving()
    {
        Common_OnlinePlay.Instance.LogIn();
        NewGame();
        ShootAirplane();
        string log = LogFrom(() => Play("key Escape", "press SP_TransitionHandler.ExitToMainMenu", "wait 0.6"));
        Assert.Contains("play games: score 1 reported to YOUR_LEADERBOARD_ID", log);
        Assert.Equal("MainMenu", Game.Scene.Name);
    }

    [Fact]
    public void J20_RetryAndOkReportTheScoreThenRetryReloadsAndOkShowsTheAdThenTheMainMenu()
    {
        Common_OnlinePlay.Instance.LogIn();
        NewGame();
        ShootAirplane();
        WaitForGameOver();
        string log = LogFrom(() => Play("press SP_TransitionHandler.CancelAction"));
        Assert.Contains("play games: score 1 reported to YOUR_LEADERBOARD_ID", log);
        // The pattern requires the ad line before the scene line, so the reload comes after the ad
        // has closed.
        Assert.Matches("ads: interstitial YOUR_SINGLE_PLAYER_INTERSTITIAL_AD_UNIT_ID shown and closed\n(.*\n)*scene: SinglePlayer\n", log);
        Assert.Equal("scoreText: 0x", Line("scoreText"));

        ShootAirplane();
        WaitForGameOver();
        log = LogFrom(() => Play("press SP_TransitionHandler.ExitToMainMenu"));
        Assert.Contains("play games: score 1 reported to YOUR_LEADERBOARD_ID", log);
        Assert.Matches("ads: interstitial YOUR_SINGLE_PLAYER_INTERSTITIAL_AD_UNIT_ID shown and closed\n(.*\n)*scene: MainMenu\n", log);
    }

    [Fact]
    public void J21_TheSignInLineInTheGame()
    {
        NewGame();
        Assert.Equal(("loginIcon sprite=signedOut", "loginText: Not signed in."), (Line("loginIcon"), Line("loginText")));
        // ToggleLogin in the main menu signs in, so the second game shows the signed-in line with
        // the account name, here the operating-system user name.
        Play("key Escape", "press SP_TransitionHandler.ExitToMainMenu", "wait 0.6", "press MM_TransitionHandler.ToggleLogin");
        NewGame();
        Assert.Equal(("loginIcon sprite=signedIn", "loginText: Signed in as " + Environment.UserName + "."), (Line("loginIcon"), Line("loginText")));
    }

    [Fact]
    public void J22_GameplayAndAdsReachAnalytics()
    {
        string log = LogFrom(() => Play("press MM_TransitionHandler.NewGame", "wait 6", "press SP_TransitionHandler.AskQuit", "press SP_TransitionHandler.ExitToMainMenu"));
        Assert.Contains("analytics: EnterScreen_SinglePlayer", log);
        Assert.Contains("analytics: level_start", log);
        Assert.Contains("analytics: ShowInterstitialAd", log);
        Assert.Contains("analytics: CloseInterstitialAd", log);
        Assert.Contains("analytics: GameplayScore score=0 PlayTime=", log);
        Assert.Equal("MainMenu", Game.Scene.Name);
    }
}
