// Stand-in for NGUI's widgets (no renderer): UIWidget with colour and alpha, UILabel, UITexture, UISprite.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	// Nothing is drawn here, so there is nothing to rebuild.
	public void MarkAsChanged()
	{
	}
}

public class UILabel : UIWidget
{
	public string text { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UISprite : UIWidget
{
}
