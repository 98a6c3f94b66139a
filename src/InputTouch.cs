using UnityEngine;

/// <summary>
/// Turns the touch into play: a press on the preview zooms it, a press on the board picks a tile
/// (Normal) or slides it into the blank (Hard), and in Normal the picked tile follows the finger
/// until it lets go.
/// </summary>
public class InputTouch : MonoBehaviour {

    public GameManager gameManager;

    void Update()
    {
        Vector3 posi = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            if (gameManager.spriteNormal.GetComponent<BoxCollider2D>().OverlapPoint(posi))
            {
                gameManager.OnEnterPicture();
            }
            else if (gameManager.mission == GameManager.Mission.Normal)
            {
                gameManager.SelectPicturePosi(posi);
            }
            else
            {
                gameManager.SelectPictureHardModPosi(posi);
            }
        }
        else if (Input.GetMouseButton(0) && gameManager.mission == GameManager.Mission.Normal)
        {
            gameManager.MovePictureSelect(posi);
        }
        else if (Input.GetMouseButtonUp(0) && gameManager.mission == GameManager.Mission.Normal)
        {
            gameManager.UnselectPicture();
        }
    }
}
