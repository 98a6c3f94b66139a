/*
 * Plays the puzzle game through a text-driven Scene, sending commands such as "map 0", "drag",
 * "tap" and "wait", and checks both the text that Show returns and the console log captured in a
 * StringWriter. Start must run before Play, Show or any tile helper, because scene stays null
 * until then. Calling Start again disposes the old scene and builds a new one, which is how tests
 * check that coins, size and map settings survive a restart. SolveAllBut and Solvable work on the
 * tiles' slot state directly, beside the commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the saved data are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example's scene and typed commands, on its own saved data.
public class GameTests : IDisposable
{
    /// <summary>
    /// Keeps every console message written since the constructor, across all scenes built in the
    /// test, so log checks match any earlier line.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    Scene scene;

    /// <summary>
    /// Resolves through the current scene, so after another Start it points at the new scene's
    /// manager.
    /// </summary>
    GameManager game => scene.game;

    public GameTests()
    {
        // A random folder gives each test instance its own saved files, and Dispose deletes it
        // recursively.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Console.SetOut(log);
    }

    public void Dispose()
    {
        scene.Dispose();
        Directory.Delete(Application.persistentDataPath, true);
    }

    void Start()
    {
        // The null check lets the first Start run, and disposing first ensures only one scene is
        // live at a time.
        scene?.Dispose();
        scene = new Scene();
    }

    void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Commands run in order, and each one finishes before the next starts.
            scene.Command(command);
        }
    }

    /// <summary>
    /// Single throws when no tile or more than one tile reports the cell, so the lookup also checks
    /// that cells are unique.
    /// </summary>
    Picture TileAt(int column, int row) => game.Pictures.Single(tile => scene.CellOf(tile) == (column, row));

    // Puts every tile in its own slot, but for tiles a and b, which trade places.
    void SolveAllBut(int a, int b)
    {
        foreach (Picture tile in game.Pictures)
        {
            // With a = 0 and b = 1, the tile whose home is 0 goes to slot 1, the tile whose home
            // is 1 goes to slot 0, and every other tile keeps its home slot.
            int slot = tile.spriteData.indexBegin == a ? b : tile.spriteData.indexBegin == b ? a : tile.spriteData.indexBegin;
            // The slot index and the on-screen position are set together so the game's state and
            // its layout agree.
            tile.currenIndex = slot;
            // Treats the array index as the home slot, taking the target position from
            // Pictures[slot].
            tile.transform.localPosition = game.Pictures[slot].spriteData.positionTrue;
        }
    }

    // A slide puzzle can be solved only when the tiles' order and the blank's steps home are both
    // even or both odd.
    bool Solvable()
    {
        int[] slots = game.Pictures.Select(tile => tile.currenIndex).ToArray();
        // Counts pairs i < j where slots[j] < slots[i]; for slots {1, 0, 2} that is one inversion.
        int inversions = slots.SelectMany((slot, i) => slots.Skip(i + 1).Where(other => other < slot)).Count();
        // The last picture is taken as the blank.
        var (column, row) = scene.CellOf(game.Pictures[^1]);
        // For example, a blank at column 0, row 3 with sizeGame.y of 4 adds 0 + 1, so the
        // inversions must be odd.
        return (inversions + column + (int)game.sizeGame.y - row) % 2 == 0;
    }

    [Fact]
    public void StartOpensTheMapScreenOnSavedProgress()
    {
        Start();
        string screen = scene.Show();
        Assert.Contains("Map screen: size 3 X 4, mission Normal, coins 0", screen);
        Assert.Contains("Map 0: 225 x 300 at x 0.00", screen);
        Assert.Contains("Map 1: 300 x 225 at x 4.00", screen);
        Assert.Contains("Map 2: 300 x 300 at x 8.00", screen);
        Assert.Contains("Authenticated, checking achievements", log.ToString());

        // Writes saved values, then restarts so the new scene reads them on load.
        PlayerPrefs.SetInt("CurrentSize", 1);
        PlayerPrefs.SetInt("mission", 1);
        PlayerPrefs.SetInt("Coin", 40);
        PlayerPrefs.SetInt("map", 2);
        Start();
        Play("wait 1");
        screen = scene.Show();
        Assert.Contains("Map screen: size 4 X 5, mission Hard, coins 40", screen);
        // Map 2 sits at x 8, so the strip moves to -8 to centre it.
        Assert.Contains("Strip at x -8.00, map 2 in the middle", screen);
    }

    [Fact]
    public void MapButtonsCycleTheSizeSwitchTheMissionAndOpenTheShop()
    {
        Start();
        Play("size");
        Assert.Contains("size 4 X 5", scene.Show());
        // Three presses in all bring the size back to 3 X 4.
        Play("size", "size");
        Assert.Contains("size 3 X 4", scene.Show());
        Play("mission");
        Assert.Contains("mission Hard", scene.Show());
        Play("mission", "shop");
        Assert.Contains("mission Normal", scene.Show());
        Assert.Contains("Shop panel: open", scene.Show());
        Play("close");
        Assert.Contains("Shop panel: closed", scene.Show());
    }

    [Fact]
    public void SwipeRestsTheStripOnTheNearestMapWithinItsEnds()
    {
        Start();
        // A short swipe settles one map over, while long swipes stop at the last and first maps.
        Play("swipe -900", "wait 1");
        Assert.Contains("Strip at x -4.00, map 1", scene.Show());
        Play("swipe -5000", "wait 1");
        Assert.Contains("Strip at x -8.00, map 2", scene.Show());
        Play("swipe 5000", "wait 1");
        Assert.Contains("map 0 in the middle", scene.Show());
        // With the shop open, the swipe leaves the strip where it is.
        Play("shop", "swipe -900", "wait 1");
        Assert.Contains("map 0 in the middle", scene.Show());
        Play("close", "swipe -900", "wait 1");
        Assert.Contains("map 1 in the middle", scene.Show());
    }

    [Fact]
    public void OpeningAMapCutsShufflesAndFramesTheBoard()
    {
        Start();
        Play("map 0");
        string screen = scene.Show();
        Assert.Contains("Game screen: 3 X 4 Normal, timer 00:00", screen);
        Assert.Contains("Tile pictures: 200 x 200 px of the 600 x 800 picture", screen);
        Assert.Contains("Grid lines (9):", screen);
        // All twelve tiles sit in distinct cells inside the 3 X 4 grid.
        Assert.Equal(12, game.Pictures.Select(scene.CellOf).Where(cell => cell.column < 3 && cell.row < 4).Distinct().Count());
        Play("wait 2");
        Assert.Contains("timer 00:02", scene.Show());

        Play("back", "mission", "map 2");
        // Hard adds a thirteenth, hidden tile at (0, 3), and the grid gets an extra cell below it.
        Assert.Equal(13, game.Pictures.Length);
        Assert.Equal((0, 3), scene.CellOf(game.Pictures[12]));
        Assert.False(game.Pictures[12].GetComponent<SpriteRenderer>().enabled);
        Assert.Equal((0, 4), scene.CellOf(game.Pictures[9]));
        var lines = game.line.GetComponentsInChildren<LineRenderer>().Select(line => (a: line.GetPosition(0), b: line.GetPosition(1))).ToList();
        var vertical = lines.Where(l => l.a.x == l.b.x && l.a.y != l.b.y).ToList();
        var horizontal = lines.Where(l => l.a.y == l.b.y && l.a.x != l.b.x).ToList();
        Assert.Equal(4, vertical.Count);
        Assert.Equal(6, horizontal.Count);
        // These end heights must differ by nearly a tile's height, and the last horizontal line
        // must stop more than a tile short of the one before it.
        Assert.True(vertical[1].b.y - vertical[2].b.y > game.deltaSprite.y * 0.99f);
        Assert.True(horizontal[5].b.x < horizontal[4].b.x - game.deltaSprite.x);

        Play("back", "size", "map 1");
        Assert.Contains("Game screen: 4 X 5 Hard", scene.Show());
        Assert.Equal(20, game.listPicture.GetComponentsInChildren<Picture>().Count(tile => tile.GetComponent<SpriteRenderer>().enabled));
        // Opening a map saves its index along with the size and mission in use.
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("map"), PlayerPrefs.GetInt("CurrentSize"), PlayerPrefs.GetInt("mission")));
    }

    [Fact]
    public void AMapWithoutAPictureOpensThePlayersPhoto()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // Map 3 has no picture of its own, so this image is copied in as the player's photo.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "1.png"), Path.Combine(Application.persistentDataPath, "photo.png"));
        Start();
        Play("map 3");
        Assert.Contains("Tile pictures: 267 x 150 px of the 800 x 600 picture", scene.Show());
    }

    [Fact]
    public void DragCarriesATileAcrossTheBoardWithTheMoveSound()
    {
        Start();
        Play("map 0");
        Picture carried = TileAt(0, 0), passed = TileAt(1, 0), untouched = TileAt(0, 3);
        // Carries the tile from (0, 0) to (2, 3), and the tile it passes over stays where it was.
        Play("drag 0 0 2 3");
        Assert.Equal((2, 3), scene.CellOf(carried));
        Assert.Equal((0, 0), scene.CellOf(passed));
        Assert.Equal((0, 3), scene.CellOf(untouched));
        Assert.Null(game.currenPicture);
        Assert.Contains("(sound: Move)", log.ToString());
    }

    [Fact]
    public void PuttingTheLastTileInPlaceInNormalWinsHalfTheCoinsAndReportsTheTime()
    {
        Start();
        Play("map 0", "wait 3");
        // Only tiles 0 and 1 are left swapped, so a single drag finishes the board.
        SolveAllBut(0, 1);
        Play("drag 0 0 1 0");
        string screen = scene.Show();
        Assert.Contains("win coins 12, back-to-map button shown", screen);
        Assert.Contains("Grid lines: hidden", screen);
        Assert.Contains("Reporting score " + scene.ui.timeGame.timeGame + " on leaderboard YOUR_LEADERBOARD_ID_NORMAL", log.ToString());
        Assert.Contains("Ad: an interstitial would show here", log.ToString());
        // After a win, drags and waiting change nothing on screen.
        Play("drag 1 0 0 0", "wait 2");
        Assert.Equal(screen, scene.Show());

        Play("restart");
        // Restart reshuffles, so at least one tile is away from home.
        Assert.Contains(game.Pictures, tile => tile.currenIndex != tile.spriteData.indexBegin);
        Picture moved = TileAt(0, 0);
        Play("drag 0 0 1 0");
        Assert.Equal((1, 0), scene.CellOf(moved));
        Play("back", "leaderboard");
        Assert.Contains("coins 12", scene.Show());
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID_NORMAL: ", log.ToString());
        // A new scene still shows the coins won earlier.
        Start();
        Assert.Contains("coins 12", scene.Show());
    }

    [Fact]
    public void HardSlidesOnlyTilesBesideTheBlankAndAWinPaysInFull()
    {
        Start();
        Play("mission", "map 0");
        Picture blank = game.Pictures[12], beside = TileAt(1, 3), far = TileAt(2, 0);
        // Tapping the tile beside the blank trades their places, while a far tile ignores the tap.
        Play("tap 1 3");
        Assert.Equal((1, 3), scene.CellOf(blank));
        Assert.Equal((0, 3), scene.CellOf(beside));
        Play("tap 2 0", "tap 1 3");
        Assert.Equal((1, 3), scene.CellOf(blank));
        Assert.Equal((2, 0), scene.CellOf(far));

        // Slot 12 is the blank's home, so tapping (0, 4) completes the board.
        SolveAllBut(9, 12);
        Play("tap 0 4");
        Assert.Contains("win coins 25", scene.Show());
        Assert.Contains(" on leaderboard YOUR_LEADERBOARD_ID_HARD", log.ToString());
    }

    [Fact]
    public void RestartInHardKeepsTheBlankSelectedOnASolvableBoard()
    {
        Start();
        Play("mission", "map 0");
        Picture blank = game.Pictures[12];
        Assert.True(Solvable());
        // Each restart puts the blank back at (0, 3) and must leave a solvable board.
        for (int i = 0; i < 10; i++)
        {
            Play("tap 1 3", "restart");
            Assert.Equal((0, 3), scene.CellOf(blank));
            Assert.True(Solvable());
        }
        Play("wait 2", "restart");
        Assert.Contains("timer 00:00", scene.Show());
        // The blank stays the selected tile after restart, so tapping a neighbour moves it.
        Play("tap 0 2");
        Assert.Equal((0, 2), scene.CellOf(blank));
    }

    [Fact]
    public void TappingThePreviewGrowsItToTheGridWidthAndBack()
    {
        Start();
        Play("map 0");
        string small = scene.Show();
        Play("preview");
        Assert.Contains("the grid's width", scene.Show());
        Play("preview");
        // Two taps must bring the last Preview line back to its first form.
        Assert.Equal(small.Split('\n').Last(line => line.StartsWith("Preview")), scene.Show().Split('\n').Last(line => line.StartsWith("Preview")));
    }
}
