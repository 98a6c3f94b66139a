// The host's part, played here in Unity's place: builds the scene in code as the Unity scene would
// hold it, runs frames, and turns typed commands into touches and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Scene : IDisposable
{
    /// <summary>
    /// One frame lasts 1/32 s, so "wait S" runs S / FrameTime frames rounded: "wait 0.5" gives 16
    /// frames.
    /// </summary>
    public const float FrameTime = 1f / 32;
    // Frames after a touch is let go, so that a touch command takes about 0.75 s.
    const int SettleFrames = 22;

    public readonly UiManager ui;
    public readonly GameManager game;
    /// <summary>
    /// Every object hangs under root, so Dispose can remove the whole scene with one call. The
    /// strip's thumbnails are the children of content, which Show lists and the map command
    /// presses.
    /// </summary>
    readonly GameObject root, content;
    /// <summary>
    /// Maps a command word to its button object and the action a press runs; a second Button call
    /// with the same word replaces the first entry.
    /// </summary>
    readonly Dictionary<string, (GameObject button, Action onClick)> buttons = new Dictionary<string, (GameObject, Action)>();

    public Scene()
    {
        // The camera turns pixels into world units through Screen.height: 10 world units of view
        // over 1920 pixels is about 0.0052 units a pixel.
        Screen.width = 1080;
        Screen.height = 1920;
        root = new GameObject("Scene");
        // The tree stays inactive while its fields are wired, so no script's Awake or OnEnable
        // runs half set up; activating root at the end sends them down the whole tree at once.
        root.SetActive(false);
        GameObject mainCamera = Child(root, "Main Camera");
        // With the camera at x 0 and y 0, the screen centre (540, 960) is world (0, 0).
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>().orthographicSize = 5;
        ui = Child(root, "UiManager").AddComponent<UiManager>();
        ui.Size = new[]
        {
            new SizeGame { size = new Vector2(3, 4), coin = 25 },
            new SizeGame { size = new Vector2(4, 5), coin = 50 },
            new SizeGame { size = new Vector2(5, 6), coin = 100 },
        };

        ui.mapUi = Child(root, "Map");
        ui.sizeText = Child(ui.mapUi, "Size").AddComponent<Text>();
        ui.missionText = Child(ui.mapUi, "Mission").AddComponent<Text>();
        GameObject coin = Child(ui.mapUi, "Coin");
        coin.AddComponent<Animation>();
        ui.coinSaga = Child(coin, "Coin Text").AddComponent<Text>();
        Button(ui.mapUi, "size", ui.ButtonSize);
        Button(ui.mapUi, "mission", ui.ButtonMission);
        Button(ui.mapUi, "shop", ui.ShowIap);
        GameObject strip = Child(ui.mapUi, "Strip");
        content = Child(strip, "Content");
        // Textures are looked up by number from 0 upward, and the first number with no texture
        // ends the strip.
        for (int i = 0; Resources.Load(i.ToString()) is Texture2D texture; i++)
        {
            GameObject thumbnail = Child(content, "Map " + i);
            thumbnail.AddComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            thumbnail.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
            thumbnail.AddComponent<SetNativeSizeImage>().type = SetNativeSizeImage.TypeSetNativeSize.LimitSize;
        }
        ui.scrollView = strip.AddComponent<ScrollView>();
        // Maps sit 4 world units apart on the strip; Show divides the strip's x by this spacing to
        // name the map in the middle.
        ui.scrollView.scrollX = new ScrollX { deltaFix = 4 };
        AutoSetScollView autoSet = strip.AddComponent<AutoSetScollView>();
        autoSet.scrollView = ui.scrollView;
        autoSet.content = content;
        ui.inputMobile = strip.AddComponent<InputScrollViewMobie>();
        ui.inputMobile.scrollView = ui.scrollView;
        ui.iap = Child(ui.mapUi, "Shop");
        ui.iap.SetActive(false);
        Button(ui.iap, "close", ui.HideIap);

        ui.gamePlayUi = Child(root, "GamePlay");
        GameObject timer = Child(ui.gamePlayUi, "Time");
        ui.timeGame = timer.AddComponent<TimeGamePlay>();
        ui.timeGame.timeText = timer.AddComponent<Text>();
        ui.coinWin = Child(ui.gamePlayUi, "Coin Win").AddComponent<Text>();
        ui.coinWin.gameObject.AddComponent<Animation>();
        ui.winBackMap = Child(ui.gamePlayUi, "Win Back").AddComponent<Button>();
        Button(ui.gamePlayUi, "back", ui.BackMap);
        Button(ui.gamePlayUi, "restart", ui.RestartLevel);

        GameObject board = Child(root, "GameManager");
        // The board and the UI share this one GameManager.
        game = ui.gameManager = board.AddComponent<GameManager>();
        game.uiManager = ui;
        game.mission = GameManager.Mission.Normal;
        game.listPicture = Child(board, "Pictures").transform;
        GameObject preview = Child(board, "Preview");
        game.spriteNormal = preview.AddComponent<SpriteRenderer>();
        preview.AddComponent<BoxCollider2D>();
        game.line = Child(board, "Lines").AddComponent<CreatLine>();
        GameObject prefabs = Child(root, "Prefabs");
        // Prefabs is inactive, so the templates under it never run their scripts; only copies
        // taken from them do.
        prefabs.SetActive(false);
        game.line.linePrefab = Child(prefabs, "Line");
        game.line.linePrefab.AddComponent<LineRenderer>();
        game.filePath = "photo";
        game.spritePrefab = Child(prefabs, "Tile");
        game.spritePrefab.AddComponent<SpriteRenderer>();
        game.spritePrefab.AddComponent<Picture>().spriteData = new SpriteData();
        game.selectColor = Color.white;
        game.unselectColor = new Color(0.6f, 0.6f, 0.6f, 1);
        game.ipTouch = board.AddComponent<InputTouch>();
        game.ipTouch.gameManager = game;
        GameObject win = Child(board, "Win");
        game.particle = win.AddComponent<ParticleSystem>();
        win.AddComponent<AudioSource>();
        game.audioMove = Child(board, "Move").AddComponent<AudioSource>();
        game.timegame = ui.timeGame;

        Service service = Child(root, "Service").AddComponent<Service>();
        Button(ui.mapUi, "leaderboard", service.ShowLeadboard);
        Child(root, "Ads").AddComponent<GoogleMobileAdsDemoScript>();

        root.SetActive(true);
        // Settling frames let every Start run and the strip come to rest before the first command
        // is read.
        Frames(SettleFrames);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // With false the local position, zero, is kept, so each child starts at its parent's
        // position.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    void Button(GameObject parent, string command, Action onClick)
    {
        GameObject button = Child(parent, command);
        button.AddComponent<Button>();
        buttons[command] = (button, onClick);
    }

    public void Command(string line)
    {
        // Runs of spaces give no empty words, and a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Every word after the command is parsed as a number before the command is chosen. A word
        // that is not a number throws FormatException, and a missing argument throws
        // IndexOutOfRangeException. Program prints either one and reads on.
        float[] n = words.Skip(1).Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
        switch (words[0])
        {
            case "show":
                Console.Write(Show());
                break;
            case "wait":
                Frames((int)Math.Round(n[0] / FrameTime));
                break;
            case "map":
                // A thumbnail of the strip; a map with no picture in Resources is the player's photo.
                Press(content, () => ui.LoadMap((int)n[0]));
                break;
            case "tap":
                Touch(Cell(n[0], n[1]));
                break;
            case "drag":
                // Steps is the cell distance counted along rows and columns. For "drag 0 0 2 1" it
                // is 3, so the finger touches cell (0, 0) and then rests on (2, 1) for 4 frames.
                int steps = (int)(Math.Abs(n[2] - n[0]) + Math.Abs(n[3] - n[1]));
                Touch(Enumerable.Repeat(Cell(n[2], n[3]), steps + 1).Prepend(Cell(n[0], n[1])).ToArray());
                break;
            case "preview":
                var collider = game.spriteNormal.GetComponent<BoxCollider2D>();
                Vector3 scale = collider.transform.localScale, position = collider.transform.position;
                // Aims at the collider's centre in world space, with its offset scaled as
                // OverlapPoint scales it, and turns that point into pixels.
                Touch(Camera.main.WorldToScreenPoint(new Vector3(position.x + collider.offset.x * scale.x, position.y + collider.offset.y * scale.y, 0)));
                break;
            case "swipe":
                float y = Camera.main.WorldToScreenPoint(ui.scrollView.transform.position).y;
                // Eleven points cross DX pixels in tenths from the screen's middle, at the strip's
                // height. "swipe -200" goes x 540, 520, and so on to 340.
                Touch(Enumerable.Range(0, 11).Select(i => new Vector3(Screen.width / 2f + n[0] * i / 10, y, 0)).ToArray());
                break;
            default:
                if (!buttons.TryGetValue(words[0], out var button))
                {
                    Console.WriteLine("Commands: show, size, mission, shop, close, leaderboard, swipe DX, map N, tap C R, drag C R C2 R2, preview, wait S, restart, back, quit");
                    return;
                }
                Press(button.button, button.onClick);
                break;
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            MonoBehaviour.RunFrame(FrameTime);
        }
    }

    // The finger touches the first point, moves through the others a frame each, then lets go.
    void Touch(params Vector3[] path)
    {
        // Each point is held for one frame: the first frame reads as the press and the rest as the
        // finger being held.
        foreach (Vector3 point in path)
        {
            Input.SetTouch(true, point);
            Frames(1);
        }
        // The release is seen in the next frame's Update; the settling frames then let any motion
        // and timed steps play out.
        Input.SetTouch(false, path[^1]);
        Frames(1 + SettleFrames);
    }

    // A press is taken within a frame.
    void Press(GameObject button, Action onClick)
    {
        // A button under an inactive parent, such as close while the shop is shut, cannot be
        // pressed.
        if (button.activeInHierarchy)
        {
            onClick();
            // One frame lets the scripts' Update react to what the click changed.
            Frames(1);
        }
        else
        {
            Console.WriteLine("The " + button.name + " button is not on the screen");
        }
    }

    // Screen pixels of board cell (column, row), 0 0 at the bottom left.
    Vector3 Cell(float column, float row) => Camera.main.WorldToScreenPoint(new Vector3(game.posiBegin.x + column * game.deltaSprite.x, game.posiBegin.y + row * game.deltaSprite.y, 0));

    // The board cell where the tile is drawn.
    public (int column, int row) CellOf(Picture tile) => ((int)Math.Round((tile.transform.position.x - game.posiBegin.x) / game.deltaSprite.x), (int)Math.Round((tile.transform.position.y - game.posiBegin.y) / game.deltaSprite.y));

    // What the screen would show.
    public string Show()
    {
        var s = new StringBuilder();
        // Each screen is printed when its panel is active, so both appear if both are active.
        if (ui.mapUi.activeSelf)
        {
            s.AppendLine("Map screen: size " + ui.sizeText.text + ", mission " + ui.missionText.text + ", coins " + ui.coinSaga.text);
            float x = ui.scrollView.transform.position.x;
            // The middle map is -x / deltaFix rounded: a strip at x -8.00 with spacing 4 shows map
            // 2.
            s.AppendLine($"Strip at x {x:0.00}, map {(int)Math.Round(-x / ui.scrollView.scrollX.deltaFix)} in the middle:");
            for (int i = 0; i < content.transform.childCount; i++)
            {
                Transform thumbnail = content.transform.GetChild(i);
                Vector2 size = thumbnail.GetComponent<RectTransform>().sizeDelta;
                s.AppendLine($"  {thumbnail.gameObject.name}: {size.x:0} x {size.y:0} at x {thumbnail.localPosition.x:0.00}");
            }
            s.AppendLine("Shop panel: " + (ui.iap.activeSelf ? "open" : "closed"));
        }
        if (ui.gamePlayUi.activeSelf)
        {
            s.AppendLine($"Game screen: {game.sizeGame.x} X {game.sizeGame.y} {game.mission}, timer {ui.timeGame.timeText.text}, win coins {ui.coinWin.text ?? "-"}, back-to-map button {(ui.winBackMap.gameObject.activeSelf ? "shown" : "hidden")}");
            ShowBoard(s);
        }
        return s.ToString();
    }

    void ShowBoard(StringBuilder s)
    {
        // Hard boards are counted with one row more than sizeGame.y.
        int columns = (int)game.sizeGame.x, rows = (int)game.sizeGame.y + (game.mission == GameManager.Mission.Hard ? 1 : 0);
        var cells = new string[columns, rows];
        var tiles = game.listPicture.GetComponentsInChildren<Picture>();
        foreach (Picture tile in tiles)
        {
            var (column, row) = CellOf(tile);
            // A tile with its renderer off is the blank. Any other tile shows indexBegin, the slot
            // it belongs in, with * when it is the picked one. If two tiles share a cell, the
            // later one wins; a cell with no tile prints as ".".
            cells[column, row] = !tile.GetComponent<SpriteRenderer>().enabled ? "__" : tile.spriteData.indexBegin + (tile == game.currenPicture ? "*" : "");
        }
        s.AppendLine("Tiles by cell (__ the blank, * the picked tile):");
        for (int row = rows - 1; row >= 0; row--)
        {
            s.Append($"  row {row}:");
            for (int column = 0; column < columns; column++)
            {
                s.Append((cells[column, row] ?? ".").PadLeft(4));
            }
            s.AppendLine();
        }
        Texture2D texture = game.texture;
        // Each distinct tile sprite size is listed once.
        var sizes = tiles.Where(t => t.spriteData.sprite != null).Select(t => $"{t.spriteData.sprite.rect.width:0} x {t.spriteData.sprite.rect.height:0}").Distinct();
        s.AppendLine($"Tile pictures: {string.Join(", ", sizes)} px of the {texture.width} x {texture.height} picture");
        // Each grid line is read from its two ends: equal x means vertical, otherwise horizontal.
        var lines = game.line.GetComponentsInChildren<LineRenderer>().Select(line => (a: line.GetPosition(0), b: line.GetPosition(1))).ToList();
        s.AppendLine(lines.Count == 0 ? "Grid lines: hidden" : $"Grid lines ({lines.Count}):");
        foreach (var (a, b) in lines)
        {
            s.AppendLine(a.x == b.x ? $"  vertical at x {a.x:0.00}, y {a.y:0.00} to {b.y:0.00}" : $"  horizontal at y {a.y:0.00}, x {a.x:0.00} to {b.x:0.00}");
        }
        // No preview line is printed until the preview has a sprite.
        if (game.spriteNormal.sprite == null)
        {
            return;
        }
        Transform preview = game.spriteNormal.transform;
        float width = game.spriteNormal.sprite.bounds.size.x * preview.localScale.x;
        // Notes when the preview's drawn width is within 1% of game.sizePosition.x.
        s.AppendLine($"Preview: {width:0.00} wide, top right at ({preview.position.x:0.00}, {preview.position.y:0.00}){(Math.Abs(width - game.sizePosition.x) < 0.01f * game.sizePosition.x ? ", the grid's width" : "")}");
    }

    // The game quits, and the Service it kept through scene loads goes with it.
    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(root);
        Service.instance = null;
    }
}
