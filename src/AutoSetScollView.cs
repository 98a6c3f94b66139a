/*
 * Lays the children of content in a row deltaFix apart along x, even in edit mode, and sets
 * scrollX.deltaScroll to minus that row's span.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoSetScollView : MonoBehaviour
{
    public ScrollView scrollView;
    public GameObject content;

    private void OnEnable()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            content.transform.GetChild(i).localPosition = new Vector3(scrollView.scrollX.deltaFix * i, content.transform.localPosition.y, content.transform.localPosition.z);
        }
        // Four children 5 apart span 15, giving (-15, 0).
        scrollView.scrollX.deltaScroll = new Vector2(-scrollView.scrollX.deltaFix * (content.transform.childCount - 1), 0);
    }
}
