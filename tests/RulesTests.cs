/*
 * Checks game rules on the classes directly, without the host: ordering and storage of the local
 * high-score table, the ammo magazine's credit and bullet accounting, and airplane hits and
 * squadron placement on the radar grid. The high-score and magazine tests derive from TestPrefs
 * and read their results back from PlayerPrefs. The airplane tests build plain GameObjects with an
 * Image prefab and answer each position inquiry through OnInquireLocalPosition, so the handler
 * decides which grid cells are allowed and where an airplane is drawn.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HighScoresTests : TestPrefs
{
    /// <summary>
    /// The third argument is 1.0f for every entry, so only the name and the score differ between
    /// entries.
    /// </summary>
    private static Common_HighScores.Common_ScoreEntry Entry(string name, int score)
    {
        return new Common_HighScores.Common_ScoreEntry(name, score, 1.0f);
    }

    [Fact]
    public void AScoreEntersAtItsRankAndTheLastDropsOut()
    {
        Common_HighScores highScores = new Common_HighScores();
        // Fills the ten rows with 100, 90 and so on down to 10.
        for (int score = 100; score >= 10; score -= 10)
        {
            highScores.AddLocalHighScore(Entry("P" + score, score));
        }

        // 55 sorts below 60 at index 4, so it enters at index 5; adding it shifts 50 to 20 down
        // one place and drops 10.
        Assert.Equal(5, highScores.IsLocalHighScore(Entry("New", 55)));
        highScores.AddLocalHighScore(Entry("New", 55));

        Assert.Equal(new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, Enumerable.Range(0, 10).Select(i => highScores.GetLocalScore(i).scoreM));
        Assert.Equal("New", highScores.GetLocalScore(5).playerNameM);
        // 15 is below the lowest kept score, 20, so IsLocalHighScore returns -1.
        Assert.Equal(-1, highScores.IsLocalHighScore(Entry("Low", 15)));
    }

    [Fact]
    public void ZeroIsNeverAHighScore()
    {
        // Even a new table returns -1 for a score of 0.
        Assert.Equal(-1, new Common_HighScores().IsLocalHighScore(Entry("Nobody", 0)));
    }

    [Fact]
    public void TheTableIsKeptInPlayerPrefsAndResetClearsIt()
    {
        new Common_HighScores().AddLocalHighScore(Entry("Ada", 7));

        // A second instance reads back what the first saved, so the table lives in PlayerPrefs;
        // the last name entered is also kept under its own key.
        Common_HighScores readBack = new Common_HighScores();
        Assert.Equal(("Ada", 7), (readBack.GetLocalScore(0).playerNameM, readBack.GetLocalScore(0).scoreM));
        Assert.Equal("Ada", PlayerPrefs.GetString("HighScorePreviousPlayerName"));

        // The reset clears the stored table: a fresh instance reads ten "Not set" rows with 0.
        readBack.ResetLocalHighScores();
        Common_HighScores afterReset = new Common_HighScores();
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(("Not set", 0), (afterReset.GetLocalScore(i).playerNameM, afterReset.GetLocalScore(i).scoreM)));
    }
}

public class FlakAmmoMagazineTests : TestPrefs
{
    [Fact]
    public void BuyingNeedsTheCredits()
    {
        // 49 credits are below the cost of 50, so the purchase is refused; one more credit reaches
        // exactly 50 and the purchase then spends them all.
        SP_FlakAmmoMagazine magazine = new SP_FlakAmmoMagazine();
        magazine.AddCredits(49);
        Assert.False(magazine.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.FAST, 10, 50));

        magazine.AddCredits(1);
        Assert.True(magazine.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.FAST, 10, 50));
        Assert.Equal((0, 10), (magazine.Credits, magazine.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.FAST)));
    }

    [Fact]
    public void FiringUsesABulletAndFallsBackToDefaultAtZero()
    {
        SP_FlakAmmoMagazine magazine = new SP_FlakAmmoMagazine();
        // A cost of 0 lets two HE bullets be bought with no credits.
        magazine.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES, 2, 0);
        magazine.CurrentBulletsType = SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES;

        // FireCurrentBullets returns how many bullets are left; at 0 the current type falls back
        // to DEFAULT.
        Assert.Equal(1, magazine.FireCurrentBullets());
        Assert.Equal(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES, magazine.CurrentBulletsType);
        Assert.Equal(0, magazine.FireCurrentBullets());
        Assert.Equal(SP_FlakAmmoMagazine.BulletTypesEnum.DEFAULT, magazine.CurrentBulletsType);
    }

    [Fact]
    public void AnEmptyTypeCannotBePicked()
    {
        SP_FlakAmmoMagazine magazine = new SP_FlakAmmoMagazine();
        // The setter refuses a type with no bullets and keeps DEFAULT.
        magazine.CurrentBulletsType = SP_FlakAmmoMagazine.BulletTypesEnum.FAST;
        Assert.Equal(SP_FlakAmmoMagazine.BulletTypesEnum.DEFAULT, magazine.CurrentBulletsType);
    }

    [Fact]
    public void ProgressIsSavedAndReadBackUnderThePlayersPrefix()
    {
        SP_FlakAmmoMagazine magazine = new SP_FlakAmmoMagazine();
        // 300 - 200 leaves 100 credits, saved under the "LocalPlay" prefix.
        magazine.AddCredits(300);
        magazine.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES, 10, 200);
        magazine.SaveProgress();

        Assert.Equal((100, 10), (PlayerPrefs.GetInt("LocalPlayCredit"), PlayerPrefs.GetInt("LocalPlayHEAmmoQty")));
        // A new magazine reads the saved credits and bullets when it is created.
        SP_FlakAmmoMagazine readBack = new SP_FlakAmmoMagazine();
        Assert.Equal((100, 10), (readBack.Credits, readBack.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES)));
    }
}

public class AirplaneTests
{
    private static readonly Vector2 NoCoords = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;

    /// <summary>
    /// One prefab with an Image serves as all three silhouettes.
    /// </summary>
    private static SP_AirplaneSquadron.AirplaneSquadronInitParams Init(GameObject parent)
    {
        GameObject prefab = new GameObject("plane");
        prefab.AddComponent<Image>();
        return new SP_AirplaneSquadron.AirplaneSquadronInitParams(parent, prefab, prefab, prefab);
    }

    /// <summary>
    /// Airplanes that are not shown are parked at NO_COORDS, so only the other children count.
    /// </summary>
    private static int VisibleAirplanes(GameObject parent)
    {
        return parent.transform.Children.Count(child => child.localPosition != (Vector3)NoCoords);
    }

    // An airplane shown on cell (7, 0), as the game's radar puts it there.
    private static SP_DefaultAirplane AirplaneOnCell7()
    {
        SP_DefaultAirplane airplane = new SP_DefaultAirplane(Init(new GameObject("planes")));
        // The handler approves only grid column 7, so sweep position 7 is where the airplane
        // appears.
        airplane.OnInquireLocalPosition += pair => pair.CompatiblePair = 7 == (int)pair.RadarScopeGridCoords.x;
        airplane.Activate();
        airplane.SetCourseAtNewRadarSweep();
        airplane.RadarSweepNewPosition(7);
        return airplane;
    }

    [Fact]
    public void Reach1HitsOnlyItsCell()
    {
        // With reach 1, the diagonal neighbour (8, 1) misses while (7, 0) hits; a hit sets Hit on
        // the impact status and deactivates the airplane.
        SP_FlakBattery.FlakImpactStatus beside = new SP_FlakBattery.FlakImpactStatus(new Vector2(8, 1), 1);
        SP_FlakBattery.FlakImpactStatus onTarget = new SP_FlakBattery.FlakImpactStatus(new Vector2(7, 0), 1);
        SP_DefaultAirplane airplane = AirplaneOnCell7();

        Assert.False(airplane.CheckImpact(beside));
        Assert.False(beside.Hit);
        Assert.True(airplane.CheckImpact(onTarget));
        Assert.True(onTarget.Hit);
        Assert.False(airplane.IsActive);
    }

    [Fact]
    public void Reach2HitsTheEightCellsAroundToo()
    {
        // Reach 2 covers the 3x3 block around (7, 0), so (8, 1) hits, while (9, 0), two columns
        // away, misses.
        Assert.True(AirplaneOnCell7().CheckImpact(new SP_FlakBattery.FlakImpactStatus(new Vector2(8, 1), 2)));
        Assert.False(AirplaneOnCell7().CheckImpact(new SP_FlakBattery.FlakImpactStatus(new Vector2(9, 0), 2)));
    }

    private static GameObject SquadronAfterOneSweep(int airplanesAsked)
    {
        GameObject parent = new GameObject("planes");
        SP_AirplaneSquadron squadron = new SP_AirplaneSquadron(Init(parent));
        // Every cell is allowed and each airplane is drawn at its grid coordinates, so after one
        // sweep over positions 0 to 14 the visible count is set only by the squadron itself.
        squadron.OnInquireLocalPosition += pair =>
        {
            pair.LocalPosition = pair.RadarScopeGridCoords;
            pair.CompatiblePair = true;
        };
        squadron.RadarSweepChange(airplanesAsked);
        for (int position = 0; position < 15; position++)
        {
            squadron.RadarSweepNewPosition(position);
        }
        return parent;
    }

    [Fact]
    public void NoMoreAirplanesThanAskedAndAtMostTenOnTheTopRow()
    {
        // 20 airplanes are asked for but only 10 show after one sweep: the top row takes at most
        // ten.
        Assert.Equal(3, VisibleAirplanes(SquadronAfterOneSweep(3)));
        Assert.Equal(10, VisibleAirplanes(SquadronAfterOneSweep(20)));
    }

    [Fact]
    public void AirplanesNeverMoveIntoATakenCell()
    {
        GameObject parent = new GameObject("planes");
        SP_AirplaneSquadron squadron = new SP_AirplaneSquadron(Init(parent));
        squadron.OnInquireLocalPosition += pair =>
        {
            pair.LocalPosition = pair.RadarScopeGridCoords;
            // Only columns 0 to 14 are allowed; over 19 sweeps of 20 airplanes, after each sweep
            // the shown current silhouettes must all sit on different positions.
            pair.CompatiblePair = pair.RadarScopeGridCoords.x >= 0 && pair.RadarScopeGridCoords.x < 15;
        };
        for (int sweep = 0; sweep < 19; sweep++)
        {
            squadron.RadarSweepChange(20);
            for (int position = 0; position < 15; position++)
            {
                squadron.RadarSweepNewPosition(position);
            }
            Vector3[] cells = parent.transform.Children.Where(child => child.gameObject.name.Contains("currentSilhouette") && child.localPosition != (Vector3)NoCoords)
                .Select(child => child.localPosition).ToArray();
            Assert.Equal(cells.Length, cells.Distinct().Count());
        }
    }
}
