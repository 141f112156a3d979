// Stand-in for the NGUI user interface kit: its widgets (labels, sprites, textures, panels, grids,
// progress bars). No drawing: a widget keeps its text, colour, size and sprite. Written from the
// game's calls, not NGUI's code; see README.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }
}

/// <summary>Its size follows its text: relativeSize in character widths and lines, height in pixels.</summary>
public class UILabel : UIWidget
{
    const int LineHeight = 20;

    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public Vector2 relativeSize
    {
        get
        {
            Vector2 size = TextMesh.Measure(mText);
            return new Vector2(size.x * 0.5f, size.y);
        }
    }

    public override int height { get { return (int)relativeSize.y * LineHeight; } set { } }
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int width, height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;

    public UISpriteData GetAtlasSprite() { return atlas == null ? null : atlas.GetSprite(spriteName); }

    /// <summary>Sizes the sprite, and scales its object, to the sprite's pixels in the atlas.</summary>
    public void MakePixelPerfect()
    {
        UISpriteData data = GetAtlasSprite();
        if (data == null) return;
        width = data.width;
        height = data.height;
        transform.localScale = new Vector3(data.width, data.height, 1);
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;

    /// <summary>The widgets the panel gathered to draw after the last frame's updates.</summary>
    [NonSerialized] public UIWidget[] widgets = new UIWidget[0];

    void LateUpdate() { widgets = GetComponentsInChildren<UIWidget>(); }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

/// <summary>Lays its active children out in a row of cells from its origin whenever they change.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 100f;
    int laidOut = -1;

    void Update()
    {
        if (transform.childCount != laidOut) Reposition();
    }

    void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * i++, 0, child.localPosition.z);
        laidOut = transform.childCount;
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue;

    /// <summary>Kept between 0 and 1.</summary>
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
