using UnityEngine;

[System.Serializable]
public class SpriteData
{
    public Sprite sprite;
    // The slot where the tile belongs.
    public int indexBegin;
    public Vector3 positionTrue;
}

/// <summary>
/// One tile of the board: its piece of the picture, and currenIndex, the slot it is in now.
/// </summary>
public class Picture : MonoBehaviour {

    public SpriteData spriteData;
    public int currenIndex;

    public void GetSprite()
    {
        GetComponent<SpriteRenderer>().sprite = spriteData.sprite;
    }

    public void SetColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }
}
