/*
 * Resizes a UI Image's RectTransform so its aspect ratio matches its sprite's, keeping one side
 * and deriving the other. Start applies the mode chosen in the inspector, and SetSize can also be
 * called directly with any Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetNativeSizeImage : MonoBehaviour {

    public enum TypeSetNativeSize
    {
        Height,
        Width,
        LimitSize
    }

    public TypeSetNativeSize type;
	// Use this for initialization
	void Start () {
		SetSize(GetComponent<Image>(), type);
    }

    public static void SetSize(Image image, TypeSetNativeSize sizeType)
    {
        Sprite sprite = image.sprite;
        // Width over height of the sprite bounds, so a sprite 200 wide and 100 high gives 2.
        float rateSprite = sprite.bounds.size.x / sprite.bounds.size.y;

        RectTransform rect = image.GetComponent<RectTransform>();

        if (sizeType == TypeSetNativeSize.Height)
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.y * rateSprite, rect.sizeDelta.y);
        }
        else if (sizeType == TypeSetNativeSize.Width)
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.x / rateSprite);
        }
        else if (sizeType == TypeSetNativeSize.LimitSize)
        {
            // LimitSize fits the sprite inside the current box: for a 300 by 300 box and ratio 2
            // the sprite is wider, so width stays 300 and height becomes 150.
            if (rateSprite > rect.sizeDelta.x / rect.sizeDelta.y)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.x / rateSprite);
            }
            else
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.y * rateSprite, rect.sizeDelta.y);
            }
        }
    }
}
