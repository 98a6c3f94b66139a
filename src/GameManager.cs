/*
 * Builds and plays a tile puzzle: an image is fitted to the camera view, cut into sizeGame.x by
 * sizeGame.y tiles and shuffled by swaps. LoadMap clears old tiles and lines, then runs CreatData
 * to size and spawn tiles, RandomPicture to shuffle and CreatLine.StartLine to draw the grid. A
 * Picture's currenIndex is the slot it fills, row-major from the bottom-left, and
 * spriteData.indexBegin its home slot; each move swaps two tiles' slots and positions, and the
 * round is won when all match. Normal mode moves a selected tile; hard mode moves a hidden blank
 * tile through an extra slot above the top-left cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;


public class GameManager : MonoBehaviour {
    public enum Mission
    {
        Normal = 0,
        Hard = 1
    }
    public Mission mission;
    public UiManager uiManager;
    public Transform listPicture;

    public SpriteRenderer spriteNormal;

    public CreatLine line;
    public Texture2D texture;
    public string filePath;
    /// <summary>
    /// Columns (x) and rows (y); whole numbers are expected, since they are cast to int for
    /// indices.
    /// </summary>
    public Vector2 sizeGame;
    public GameObject spritePrefab;
    [HideInInspector]
    public Vector2 sizePosition;
    [HideInInspector]
    public Vector2 deltaSprite;
    [HideInInspector]
    public Vector3 posiBegin;
    [HideInInspector]
    public Picture[] Pictures;
    [HideInInspector]
    public Sprite spriteBegin;
    public Picture currenPicture;
    /// <summary>
    /// x is the preview's small scale, y the scale at which it spans the grid's full width.
    /// </summary>
    private Vector2 scalePicture;
    /// <summary>
    /// Top-right corner positions of the preview when small (min) and enlarged (max, one cell
    /// lower).
    /// </summary>
    private Vector3 minPicturePos;
    private Vector3 maxPicturePos;
    /// <summary>
    /// True while the preview is enlarged or growing; ScaleMin clears it when it finishes.
    /// </summary>
    public bool isScalePicture;
    public Color selectColor;
    public Color unselectColor;
    public InputTouch ipTouch;
    public ParticleSystem particle;
    public AudioSource audioMove;
    public TimeGamePlay timegame;

    public float deltaSpriteNormal = 0.1f;
    public float deltaVerticle = 0.2f;
    public float deltaTop = 0.2f;
    public float deltaBotton = 0.2f;
    public float deltaHorizontal = 0.2f;

    /// <summary>
    /// A texture missing from Resources leaves texture null, so CreatData falls back to a PNG in
    /// persistentDataPath.
    /// </summary>
    public void LoadMap(int map)
    {
        texture = Resources.Load(map.ToString()) as Texture2D;
        // DestroyImmediate removes child 0 at once, so the next pass finds a new child 0; it also
        // lets the new tiles' sibling indices start at 0, which MovePicture(int) relies on.
        for (int i = listPicture.childCount; i > 0; i--)
        {
            DestroyImmediate(listPicture.GetChild(0).gameObject);
        }
        for (int i = line.transform.childCount; i > 0; i--)
        {
            DestroyImmediate(line.transform.GetChild(0).gameObject);
        }
        CreatData();
        RandomPicture();
        line.StartLine(this);
    }
    /// <summary>
    /// Only flips the field; the board keeps its old layout and array size until the next
    /// CreatData.
    /// </summary>
    public Mission ChangeMission()
    {
        if (mission == Mission.Normal)
        {
            mission = Mission.Hard;
        }
        else if (mission == Mission.Hard)
        {
            mission = Mission.Normal;
        }
        return mission;
    }
    [ContextMenu("CreatData")]
    public void CreatData()
    {
        if (texture == null)
        {
            texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/" + filePath + ".png"));
        }
        // Visible world height of the orthographic camera, and width from the screen aspect.
        float height = Camera.main.orthographicSize * 2;
        float width = height * Screen.width / Screen.height;

        // Usable area inside the margins, with height scaled by y/(y+1) to reserve one row above
        // the grid; a 10-unit view with 0.2 margins and 4 rows leaves 9.6 * 4/5 = 7.68.
        sizePosition = new Vector2(width - 2 * deltaHorizontal, (height - deltaTop - deltaBotton) * sizeGame.y / (sizeGame.y + 1));
        // Shrinks one side to match the image's aspect: a square image in a 5.6 by 7.68 area is
        // width-limited, giving 5.6 by 5.6.
        if ((float)texture.height / texture.width <= sizePosition.y / sizePosition.x)
        {
            sizePosition.y = sizePosition.x * texture.height / texture.width;
        }
        else
        {
            sizePosition.x = sizePosition.y * texture.width / texture.height;
        }

        // One cell; 5.6 by 5.6 on 3 columns and 4 rows gives about 1.87 by 1.4.
        deltaSprite = new Vector2(sizePosition.x / sizeGame.x, sizePosition.y / sizeGame.y);

        transform.position = new Vector3(0, -sizePosition.y / sizeGame.y / 2, 0);

        // Center of the bottom-left cell: half the grid less half a cell from the center, e.g. one
        // cell left for 3 columns, plus half the margin difference vertically.
        posiBegin = new Vector3(transform.position.x - (sizeGame.x / 2 - 0.5f) * deltaSprite.x, transform.position.y + (deltaBotton - deltaTop) / 2 - (sizeGame.y / 2 - 0.5f) * deltaSprite.y, transform.position.z);
        if (mission == Mission.Normal)
        {
            Pictures = new Picture[(int)sizeGame.x * (int)sizeGame.y];
        }
        else if (mission == Mission.Hard)
        {
            Pictures = new Picture[(int)sizeGame.x * (int)sizeGame.y + 1];
        }

        var spriteRect = new Rect(0, 0, texture.width, texture.height);
        // Pixels per world unit chosen so the whole texture is sizePosition.y tall and each slice
        // fills exactly one cell: 512 px over 5.6 units gives about 91.4, and a 128 px row is 1.4
        // units.
        float pixcelUnit = texture.height / sizePosition.y;
        spriteBegin = Sprite.Create(texture, spriteRect, new Vector2(0.5f, 0.5f), pixcelUnit);

        // The preview's pivot is its top-right corner, so these place that corner at the grid's
        // right edge and the top of the reserved row.
        minPicturePos = new Vector3(sizePosition.x / 2, (deltaBotton - deltaTop) / 2 + sizePosition.y * ((sizeGame.y + 1) / sizeGame.y) / 2, spriteNormal.transform.position.z);
        maxPicturePos = new Vector3(sizePosition.x / 2, (deltaBotton - deltaTop) / 2 + sizePosition.y * ((sizeGame.y + 1) / sizeGame.y) / 2 - deltaSprite.y, spriteNormal.transform.position.z);
        spriteNormal.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(1, 1), pixcelUnit);
        spriteNormal.transform.position = minPicturePos;
        Vector2 sizeNormalPixel;
        // Fits the small preview into a box (sizeGame.x - 1) cells wide and one cell high, less
        // deltaSpriteNormal; only sizeNormalPixel.x feeds the scale.
        if ((float)texture.height / texture.width <= (deltaSprite.y - deltaSpriteNormal) / (deltaSprite.x * (sizeGame.x - 1) - deltaSpriteNormal))
        {
            sizeNormalPixel = new Vector2(deltaSprite.x * (sizeGame.x - 1) - deltaSpriteNormal, sizePosition.x * texture.height / texture.width);
        }
        else
        {
            sizeNormalPixel = new Vector2((deltaSprite.y - deltaSpriteNormal) * texture.width / texture.height, deltaSprite.y - deltaSpriteNormal);
        }
        // At scale 1 the preview's bounds equal sizePosition because of pixcelUnit, so
        // scalePicture.y comes out as 1.
        scalePicture = new Vector2(sizeNormalPixel.x / spriteNormal.sprite.bounds.size.x, sizePosition.x / spriteNormal.sprite.bounds.size.x);
        var col = spriteNormal.GetComponent<BoxCollider2D>();
        // With a top-right pivot the sprite extends down and left, so the collider is shifted by
        // half its size to cover it.
        col.offset = -spriteNormal.sprite.bounds.size / 2;
        col.size = spriteNormal.sprite.bounds.size;
        spriteNormal.transform.localScale = new Vector3(sizeNormalPixel.x / spriteNormal.sprite.bounds.size.x, sizeNormalPixel.x / spriteNormal.sprite.bounds.size.x, spriteNormal.transform.localScale.z);
        for (int j = 0; j < sizeGame.y; j++)
        {
            for (int i = 0; i < sizeGame.x; i++)
            {
                GameObject picture = (GameObject)Instantiate(spritePrefab, new Vector3(posiBegin.x + i * deltaSprite.x, posiBegin.y + j * deltaSprite.y, posiBegin.z), transform.rotation);
                picture.transform.SetParent(listPicture);
                Picture pic = picture.GetComponent<Picture>();
                // Texture rectangles count from the bottom-left, matching row j = 0 at the bottom;
                // bounds are float pixels, e.g. 170.67 wide for 512 px over 3 columns.
                Rect spritepic = new Rect((texture.width * i) / sizeGame.x, (texture.height * j) / sizeGame.y, texture.width / sizeGame.x, texture.height / sizeGame.y);
                pic.spriteData.sprite = Sprite.Create(texture, spritepic, new Vector2(0.5f, 0.5f), pixcelUnit);
                pic.spriteData.indexBegin = j * (int)sizeGame.x + i;
                pic.currenIndex = j * (int)sizeGame.x + i;
                Pictures[j * (int)sizeGame.x + i] = pic;
                // Home position, relative to listPicture after SetParent, used by RandomPicture to
                // reset the board.
                pic.spriteData.positionTrue = pic.transform.localPosition;
                pic.GetSprite();
            }
        }


        if (mission == Mission.Hard)
        {
            // The blank tile sits one row above column 0 and gets no sprite of its own.
            GameObject picture = (GameObject)Instantiate(spritePrefab, new Vector3(posiBegin.x, posiBegin.y + sizePosition.y, posiBegin.z), transform.rotation);
            picture.transform.SetParent(listPicture);
            Picture pic = picture.GetComponent<Picture>();
            pic.spriteData.indexBegin = (int)sizeGame.x * (int)sizeGame.y;
            pic.currenIndex = (int)sizeGame.x * (int)sizeGame.y;
            Pictures[Pictures.Length - 1] = pic;
            pic.spriteData.positionTrue = pic.transform.localPosition;
        }
    }
    public void RandomPicture()
    {
        line.gameObject.SetActive(true);
        ipTouch.enabled = true;
        // Starts from the solved board, where array index and slot agree as the swaps below
        // assume, since a restart comes here in the middle of a game.
        foreach (Picture pic in Pictures)
        {
            pic.currenIndex = pic.spriteData.indexBegin;
            pic.transform.localPosition = pic.spriteData.positionTrue;
        }
        // A hard board can be solved only when the tiles are swapped an even number of times.
        int swaps = 0;
        for (int i = 0; i < Pictures.Length - 1; i++)
        {
            // The integer Random.Range excludes its upper bound, so j never reaches the last
            // element; in hard mode that is the blank, which stays out of this loop.
            int j = Random.Range(i, Pictures.Length - 1);
            // In hard mode the top-left cell's tile is left out too, so it is still home for the
            // swap below.
            if (mission == Mission.Hard && (i == sizeGame.x * (sizeGame.y - 1) || j == sizeGame.x * (sizeGame.y - 1)))
            {
                continue;
            }
            else
            {
                MovePicture(i, j);
                swaps += i != j ? 1 : 0;
            }

        }
        // In hard mode this puts the blank into the top-left cell and that cell's tile into the
        // extra slot; in normal mode it is one more swap of two array elements.
        MovePicture((int)sizeGame.x * ((int)sizeGame.y - 1), Pictures.Length - 1);
        if (mission == Mission.Hard && swaps % 2 == 1)
        {
            // One more swap of two tiles makes an unsolvable board solvable.
            MovePicture(0, 1);
        }
        UnselectPicture();
        if (mission == Mission.Hard)
        {
            // The blank becomes the fixed current tile; its renderer is hidden so it shows as an
            // empty cell.
            currenPicture = Pictures[Pictures.Length - 1];
            currenPicture.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }

    }
    /// <summary>
    /// i and j are array indices, not slots; the two tiles trade slots and positions, and normal
    /// mode then restores the highlight on the selected tile.
    /// </summary>
    private void MovePicture(int i, int j)
    {
        int indexJ = Pictures[j].currenIndex;
        Pictures[j].currenIndex = Pictures[i].currenIndex;
        Pictures[i].currenIndex = indexJ;
        Vector3 posi = Pictures[j].transform.localPosition;
        Pictures[j].transform.localPosition = Pictures[i].transform.localPosition;
        Pictures[i].transform.localPosition = posi;
        if (mission == Mission.Normal)
        {
            Pictures[i].SetColor(unselectColor);
            Pictures[j].SetColor(unselectColor);
            if (currenPicture != null)
                currenPicture.SetColor(selectColor);
        }
        if (audioMove.isPlaying)
        {
            audioMove.Stop();
        }
        audioMove.Play();
    }
    /// <summary>
    /// Returns the tile whose slot is index; with no match i ends at Pictures.Length, so the slot
    /// must exist.
    /// </summary>
    public Picture GetPicture(int index)
    {
        var i = 0;
        for (; i < Pictures.Length; i++)
        {
            if (Pictures[i].currenIndex == index)
            {
                break;
            }
        }
        return Pictures[i];
    }
    /// <summary>
    /// Sibling order under listPicture equals the Pictures array order, since CreatData parents
    /// tiles as it fills the array.
    /// </summary>
    private void MovePicture(int index)
    {
        MovePicture(currenPicture.transform.GetSiblingIndex(), GetPicture(index).transform.GetSiblingIndex());
        CheckWinGame();
    }

    public void MoveUp()
    {
        // Up is slot + sizeGame.x. On a 3x4 hard board the array has 13 tiles, so slots below 10
        // pass, including top-left slot 9, which may move into extra slot 12.
        if (currenPicture.currenIndex < Pictures.Length - sizeGame.x)
        {
            MovePicture(currenPicture.currenIndex + (int)sizeGame.x);
        }
    }
    public void MoveDown()
    {
        // Down is slot - sizeGame.x, barred on the bottom row; from extra slot 12 on a 3x4 board
        // it leads to slot 9.
        if (currenPicture.currenIndex > sizeGame.x - 1 || currenPicture.currenIndex == Pictures.Length)
        {
            MovePicture(currenPicture.currenIndex - (int)sizeGame.x);
        }
    }
    public void MoveRight()
    {
        // Barred on the last column and on the extra slot, whose column 0 would otherwise allow a
        // step to a slot past the array.
        if (currenPicture.currenIndex % sizeGame.x != (int)sizeGame.x - 1 && currenPicture.currenIndex != Pictures.Length - 1)
        {
            MovePicture(currenPicture.currenIndex + 1);
        }
    }
    public void MoveLeft()
    {
        // Column 0, the extra slot included, cannot move left.
        if (currenPicture.currenIndex % sizeGame.x != 0)
        {
            MovePicture(currenPicture.currenIndex - 1);
        }
    }
    public void CheckWinGame()
    {
        // Stops at the first tile away from home; only reaching the last index with every tile
        // home wins.
        for (int i = 0; i < Pictures.Length; i++)
        {
            if (Pictures[i].currenIndex != Pictures[i].spriteData.indexBegin)
            {
                break;
            }
            else
            {
                if (i == Pictures.Length - 1)
                {
                    particle.Play();
                    timegame.StopTime();
                    particle.GetComponent<AudioSource>().Play();
                    uiManager.BonusCoin();
                    // Input and grid lines are turned off so the solved board cannot be changed.
                    ipTouch.enabled = false;
                    line.gameObject.SetActive(false);
                    UnselectPicture();
                    if(mission == Mission.Normal)
                    {
                        Service.instance.ReportScore(uiManager.timeGame.timeGame,Service.instance.idLeadboard1);

                    }else if(mission == Mission.Hard)
                    {
                        Service.instance.ReportScore(uiManager.timeGame.timeGame, Service.instance.idLeadboard2);

                    }
                    uiManager.WinGame();
                  GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                }
            }
        }
    }

    /// <summary>
    /// Outlines the usable area inside the margins in the editor, offset vertically like the board.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        float height = Camera.main.orthographicSize * 2;
        float width = height * Camera.main.pixelWidth / Camera.main.pixelHeight;
        Gizmos.DrawWireCube(new Vector3(0, (deltaBotton - deltaTop) / 2, transform.position.z), new Vector3(width - 2 * deltaHorizontal, height - deltaTop - deltaBotton, 0.1f));
    }
    public void OnEnterPicture()
    {
        // Stopping running coroutines keeps grow and shrink from fighting; each call toggles
        // between them.
        StopAllCoroutines();
        if (isScalePicture == false)
        {
            isScalePicture = true;
            StartCoroutine(ScaleMax());
        }
        else
        {
            StartCoroutine(ScaleMin());
        }
    }
    IEnumerator ScaleMin()
    {
        // Each frame covers 20% of the remaining gap, so a 0.5 gap falls under 0.01 after about 18
        // frames; isScalePicture turning false also ends the loop.
        while (isScalePicture == true && spriteNormal.transform.localScale.x - scalePicture.x > 0.01f)
        {
            spriteNormal.transform.position = Vector3.Lerp(spriteNormal.transform.position, minPicturePos, 0.2f);
            spriteNormal.transform.localScale = Vector3.Lerp(spriteNormal.transform.localScale, new Vector3(scalePicture.x, scalePicture.x, spriteNormal.transform.localScale.z), 0.2f);
            yield return new WaitForEndOfFrame();
        }
        isScalePicture = false;
        spriteNormal.transform.position = minPicturePos;
        spriteNormal.transform.localScale = new Vector3(scalePicture.x, scalePicture.x, spriteNormal.transform.localScale.z);
    }
    IEnumerator ScaleMax()
    {
        // Grows the same way toward the full-width scale, then snaps exactly onto it and
        // maxPicturePos.
        while (spriteNormal.transform.localScale.x < scalePicture.y)
        {
            spriteNormal.transform.position = Vector3.Lerp(spriteNormal.transform.position, maxPicturePos, 0.2f);
            spriteNormal.transform.localScale = Vector3.Lerp(spriteNormal.transform.localScale, new Vector3(scalePicture.y, scalePicture.y, spriteNormal.transform.localScale.z), 0.2f);
            yield return new WaitForEndOfFrame();
        }
        spriteNormal.transform.position = maxPicturePos;
        spriteNormal.transform.localScale = new Vector3(scalePicture.y, scalePicture.y, spriteNormal.transform.localScale.z);
    }
    public void SelectPicturePosi(Vector3 posi)
    {
        // Every tile is dimmed, then the one whose center lies within half a cell of posi is
        // highlighted and made current.
        foreach (Picture pic in Pictures)
        {
            pic.SetColor(unselectColor);
            if (pic.transform.position.x < posi.x + deltaSprite.x / 2
                  && pic.transform.position.x > posi.x - deltaSprite.x / 2
                  && pic.transform.position.y > posi.y - deltaSprite.y / 2
                  && pic.transform.position.y < posi.y + deltaSprite.y / 2)
            {
                SelectPicture(pic);
            }
        }
    }
    public void UnselectPicture()
    {
        // With nothing selected all tiles show selectColor, so none looks dimmed.
        foreach (Picture pic in Pictures)
        {
            pic.SetColor(selectColor);
        }
        currenPicture = null;
    }
    public bool SelectPictureHardModPosi(Vector3 posi)
    {
        foreach (Picture pic in Pictures)
        {
            if (pic.transform.position.x < posi.x + deltaSprite.x / 2
                && pic.transform.position.x > posi.x - deltaSprite.x / 2
                && pic.transform.position.y > posi.y - deltaSprite.y / 2
                && pic.transform.position.y < posi.y + deltaSprite.y / 2)
            {
                // Blank's slot minus the tapped tile's: 1 means left, -1 right, sizeGame.x below,
                // -sizeGame.x above. The column checks stop a row wrap, e.g. blank in column 0 and
                // a tile at the end of the row below. Returns true only for an adjacent tile.
                var value = currenPicture.currenIndex - pic.currenIndex;
                if (value == 1 && currenPicture.currenIndex % sizeGame.x != 0)
                {
                    MoveLeft();
                    return true;
                }
                else if (value == -1 && currenPicture.currenIndex % sizeGame.x != (int)sizeGame.x - 1)
                {
                    MoveRight();
                    return true;
                }
                else if (value == sizeGame.x)
                {
                    MoveDown();
                    return true;
                }
                else if (value == -sizeGame.x)
                {
                    MoveUp();
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }
        return false;
    }
    void SelectPicture(Picture pic)
    {
        currenPicture = pic;
        currenPicture.SetColor(selectColor);
    }
    /// <summary>
    /// Dragging: when posi is over half a cell beyond the selected tile, it steps one cell that
    /// way.
    /// </summary>
    public void MovePictureSelect(Vector3 posi)
    {
        if (currenPicture == null)
        {
            return;
        }
        if (currenPicture.transform.position.x < posi.x - deltaSprite.x / 2)
        {
            MoveRight();
        }
        else if (currenPicture.transform.position.x > posi.x + deltaSprite.x / 2)
        {
            MoveLeft();
        }
        // Checked after the horizontal step, on the tile's new position, so one call can move it
        // both across and vertically.
        if (currenPicture.transform.position.y < posi.y - deltaSprite.y / 2)
        {
            MoveUp();
        }
        else if (currenPicture.transform.position.y > posi.y + deltaSprite.y / 2)
        {
            MoveDown();
        }
    }

}
