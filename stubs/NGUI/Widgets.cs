// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture), written from the game's callers:
// headless, they keep what the game sets (text, sprite name, fill, texture, colour with its alpha) and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	// The widget's size in pixels (NGUI's default 100), what the layouts (UITable) measure.
	public int width = 100, height = 100;
	public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

