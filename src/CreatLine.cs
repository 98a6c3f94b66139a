/*
 * Draws the puzzle's grid as LineRenderer children of this object. StartLine stores the
 * GameManager, Creat makes the active child count match the lines needed, and SetLine places them
 * from the manager's posiBegin, deltaSprite, sizePosition and sizeGame, which CreatData must
 * already have computed. The first sizeGame.x + 1 active children are the vertical lines, left to
 * right; the rest are horizontal, bottom to top.
 */
using UnityEngine;

public class CreatLine : MonoBehaviour
{
    private GameManager gameManager;
    public GameObject linePrefab;
    [HideInInspector]
    private Vector3 posiBegin;
    /// <summary>
    /// Half the drawn line width; lines are 2 * sizeLine wide and run sizeLine past the grid at
    /// each end so the corners close.
    /// </summary>
    public float sizeLine = 0.02f;

    public  void StartLine(GameManager gameM)
    {
        gameManager = gameM;
        Creat();
        SetLine();
    }
    void Creat()
    {
        // Width is set on the prefab before cloning, so every new line starts at that width.
        linePrefab.GetComponent<LineRenderer>().SetWidth(sizeLine * 2, sizeLine * 2);
        // One line per column edge and row edge (x+1 plus y+1), plus one for hard mode's extra
        // row; 3x4 needs 9, or 10 in hard mode.
        int countLine = (int)gameManager.sizeGame.x + (int)gameManager.sizeGame.y + (gameManager.mission == GameManager.Mission.Hard ? 3 : 2);
        // Surplus children are hidden rather than destroyed, so a smaller grid can reuse them; a
        // hidden one is shown again for a larger grid.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        if (transform.childCount < countLine)
        {
            for (int i = transform.childCount; i < countLine; i++)
            {
                GameObject line = (GameObject)Instantiate(linePrefab, Vector3.zero, transform.rotation);
                line.transform.SetParent(transform);
            }
        }
        else
        {
            for (int i = countLine; i < transform.childCount;i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
      
    }
    void SetLine()
    {
       
        // Moves from the center of the bottom-left cell back half a cell to that cell's
        // bottom-left corner, the grid's origin; z is 0.1 less than the tiles'.
        posiBegin = new Vector3(gameManager.posiBegin.x - gameManager.deltaSprite.x / 2, gameManager.posiBegin.y - gameManager.deltaSprite.y / 2, gameManager.posiBegin.z - 0.1f);
       if (gameManager.mission == GameManager.Mission.Normal)
        {
            MissionNormal();
        }
        else if (gameManager.mission == GameManager.Mission.Hard)
        {
            MissionHard();
        }

    }
    void MissionNormal()
    {
        for (int i = 0; i <= gameManager.sizeGame.x; i++)
        {
            // GetComponentsInChildren skips inactive objects by default, so index i counts only
            // the lines Creat left active.
            LineRenderer line = transform.GetComponentsInChildren<LineRenderer>()[i];
            line.SetPosition(0, new Vector3(posiBegin.x + i * gameManager.deltaSprite.x, posiBegin.y - sizeLine, posiBegin.z));
            line.SetPosition(1, new Vector3(posiBegin.x + i * gameManager.deltaSprite.x, posiBegin.y + gameManager.sizePosition.y + sizeLine, posiBegin.z));

        }
        for (int i = 0; i <= gameManager.sizeGame.y; i++)
        {
            // Horizontal lines follow the sizeGame.x + 1 vertical ones; with x = 3, row i uses
            // line i + 4.
            LineRenderer line = transform.GetComponentsInChildren<LineRenderer>()[i + (int)gameManager.sizeGame.x + 1];
            line.SetPosition(0, new Vector3(posiBegin.x - sizeLine, posiBegin.y + i * gameManager.deltaSprite.y, posiBegin.z));
            line.SetPosition(1, new Vector3(posiBegin.x + gameManager.sizePosition.x + sizeLine, posiBegin.y + i * gameManager.deltaSprite.y, posiBegin.z));

        }
    }
    void MissionHard()
    {
        for (int i = 0; i <= gameManager.sizeGame.x; i++)
        {
            LineRenderer line = transform.GetComponentsInChildren<LineRenderer>()[i];
            line.SetPosition(0, new Vector3(posiBegin.x + i * gameManager.deltaSprite.x, posiBegin.y - sizeLine, posiBegin.z));
            // Only the two leftmost vertical edges, i = 0 and 1, rise one more cell to enclose the
            // extra slot above column 0.
            line.SetPosition(1, new Vector3(posiBegin.x + i * gameManager.deltaSprite.x, i < 2 ? posiBegin.y + gameManager.sizePosition.y + gameManager.deltaSprite.y + sizeLine : posiBegin.y + gameManager.sizePosition.y + sizeLine, posiBegin.z));

        }
        for (int i = 0; i <= gameManager.sizeGame.y + 1; i++)
        {
            LineRenderer line = transform.GetComponentsInChildren<LineRenderer>()[i + (int)gameManager.sizeGame.x + 1];
            line.SetPosition(0, new Vector3(posiBegin.x - sizeLine, posiBegin.y + i * gameManager.deltaSprite.y, posiBegin.z));
            // The final horizontal line, i = sizeGame.y + 1, tops the extra slot, so it spans one
            // cell instead of the full width.
            line.SetPosition(1, new Vector3(i > gameManager.sizeGame.y ? posiBegin.x + gameManager.deltaSprite.x + sizeLine : posiBegin.x + gameManager.sizePosition.x + sizeLine, posiBegin.y + i * gameManager.deltaSprite.y, posiBegin.z));
        }
    }
}
