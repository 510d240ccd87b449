// Replaces NGUI's widgets (NGUI is not to be had here): UIWidget with color, alpha and a size,
// UISprite (spriteName) and UILabel (text). Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Snaps the widget to whole units at scale one. There is no atlas here, so the size
    /// stays as it is.</summary>
    public void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
        transform.localScale = Vector3.one;
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text;
}
