// Stands in for NGUI's widgets (UIWidget, UISprite, UITexture, UILabel): their data only, nothing
// is drawn. A label measures its text with a fixed glyph width and line height.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    // Nothing is laid out late here; UIPopup broadcasts it to settle the layout at once.
    void LateUpdate()
    {
    }

    public void MarkAsChanged()
    {
        // Nothing is drawn here, so there is nothing to redraw.
    }

    // Sets the scale to the widget's size in pixels, as the popups read it back.
    public void MakePixelPerfect()
    {
        transform.localScale = new Vector3(width, height, 1f);
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    // A glyph is half a line height wide; a line is 20 pixels high.
    const float GlyphWidth = 0.5f;
    const int LineHeight = 20;

    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            width = (int)(relativeSize.x * LineHeight);
            height = (int)(relativeSize.y * LineHeight);
        }
    }

    // The text's size in line heights: its longest line and its number of lines.
    public Vector2 relativeSize
    {
        get
        {
            if (mText.Length == 0)
                return Vector2.zero;
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest * GlyphWidth, lines.Length);
        }
    }
}
