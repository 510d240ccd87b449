// Replaces NGUI's UIScrollView (NGUI is not to be had here). The view's clip region (NGUI keeps it
// on the UIPanel) is viewSize, centred on the view's start; moving the content shifts the clip
// offset the other way, so the region stays put on screen. The content is every UIWidget below.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public Vector2 viewSize = new Vector2(400, 100);
    [SerializeField]
    Vector2 clipOffset;

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        clipOffset.x -= relative.x;
        clipOffset.y -= relative.y;
    }

    /// <summary>Puts the content's top left corner at the region's top left corner.</summary>
    public void ResetPosition()
    {
        Vector3 min, max;
        if (ContentBounds(out min, out max))
            MoveRelative(new Vector3(clipOffset.x - viewSize.x / 2 - min.x, clipOffset.y + viewSize.y / 2 - max.y, 0));
    }

    /// <summary>There are no scrollbars here to update.</summary>
    public void UpdateScrollbars()
    {
    }

    /// <summary>Moves content that runs short of the region's edges back to them (content smaller
    /// than the region goes to its start). Always at once: nothing animates here.</summary>
    public void RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Vector3 min, max;
        if (!ContentBounds(out min, out max))
            return;
        MoveRelative(new Vector3(horizontal ? Constrain(min.x, max.x, clipOffset.x, viewSize.x) : 0,
            vertical ? Constrain(min.y, max.y, clipOffset.y, viewSize.y) : 0, 0));
    }

    static float Constrain(float min, float max, float center, float size)
    {
        float regionMin = center - size / 2, regionMax = center + size / 2;
        if (max - min > size && min <= regionMin)
            return max < regionMax ? regionMax - max : 0;
        return regionMin - min;
    }

    bool ContentBounds(out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, 0);
        max = new Vector3(float.MinValue, float.MinValue, 0);
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        foreach (var w in widgets)
        {
            Vector3 at = w.transform.position - transform.position, scale = w.transform.lossyScale;
            min = new Vector3(Math.Min(min.x, at.x - w.width * scale.x / 2), Math.Min(min.y, at.y - w.height * scale.y / 2), 0);
            max = new Vector3(Math.Max(max.x, at.x + w.width * scale.x / 2), Math.Max(max.y, at.y + w.height * scale.y / 2), 0);
        }
        return widgets.Length > 0;
    }
}
