using UnityEngine;

[System.Serializable]
public class ScrollX
{
    // The distance between two maps on the strip.
    public float deltaFix;
    // The lowest (x) and the highest (y) position of the strip.
    public Vector2 deltaScroll;
}

/// <summary>
/// The map strip: each frame it glides along x toward targetPosition.
/// </summary>
public class ScrollView : MonoBehaviour {

    public ScrollX scrollX;
    public Vector3 targetPosition;

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(targetPosition.x, transform.position.y, transform.position.z), 0.2f);
    }
}
