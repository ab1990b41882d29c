// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIAtlas, UIFont).
// Not NGUI's code: nothing is drawn; a widget keeps the state the game sets (text, sprite name,
// texture, size, colour...) in serialized fields, so the host can read it and Instantiate copies it.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, Center }

    public Color color = Color.white;
    public int depth;
    public Pivot pivot = Pivot.Center;
    public bool autoResizeBoxCollider;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;

    public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
    public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
        if (autoResizeBoxCollider) ResizeCollider();
    }

    /// <summary>Fits the object's BoxCollider to the widget's rectangle around its pivot.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        float px = (int)pivot % 3 * 0.5f;
        float py = 1f - (int)pivot / 3 * 0.5f;
        box.center = new Vector3((0.5f - px) * mWidth, (0.5f - py) * mHeight, box.center.z);
        box.size = new Vector3(mWidth, mHeight, 0f);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont bitmapFont;
    public int fontSize = 16;
    public int spacingX;
    public int spacingY;

    /// <summary>The printed text's size: each character is fontSize wide and each line fontSize
    /// high, with the spacing between them.</summary>
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(text)) return Vector2.zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * (fontSize + spacingX) - spacingX, lines.Length * (fontSize + spacingY) - spacingY);
        }
    }

    /// <summary>NGUI readies its text engine here; printedSize is worked out when it is read.</summary>
    public void UpdateNGUIText() { }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Material material;
    [SerializeField] Texture mTexture;

    /// <summary>The texture set on the widget, else its material's.</summary>
    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : material != null ? material.mainTexture : null; }
        set { mTexture = value; }
    }

    /// <summary>Takes the texture's size.</summary>
    public void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null) SetDimensions(tex.width, tex.height);
    }
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector4 baseClipRegion;
    [SerializeField] float mAlpha = 1f;

    /// <summary>Clamped to 0..1, as NGUI does.</summary>
    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Math.Max(0f, Math.Min(1f, value)); }
    }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
