using UnityEngine;

/// <summary>
/// Swipes the map strip: its target follows the finger, and on release comes to rest on the
/// nearest map within the strip.
/// </summary>
public class InputScrollViewMobie : MonoBehaviour {

    public ScrollView scrollView;
    private float lastX;

    void Update()
    {
        float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        if (Input.GetMouseButtonDown(0))
        {
            lastX = x;
        }
        else if (Input.GetMouseButton(0))
        {
            scrollView.targetPosition.x += x - lastX;
            lastX = x;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ScrollX scrollX = scrollView.scrollX;
            float rest = Mathf.Round(scrollView.targetPosition.x / scrollX.deltaFix) * scrollX.deltaFix;
            scrollView.targetPosition.x = Mathf.Clamp(rest, scrollX.deltaScroll.x, scrollX.deltaScroll.y);
        }
    }
}
