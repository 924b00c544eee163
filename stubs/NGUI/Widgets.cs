// Stand-in for the NGUI library (not the real library): widgets and panels. They keep their
// state and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>
	/// Nothing is laid out from the anchors, so there is nothing to update.
	/// </summary>
	public void Update()
	{
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField]
	protected Color mColor = Color.white;
	[SerializeField]
	protected int mWidth = 100;
	[SerializeField]
	protected int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
	}
}

public class UIBasicSprite : UIWidget
{
	[SerializeField]
	protected float mFillAmount = 1f;

	/// <summary>
	/// Clamped to 0..1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UISpriteData
{
	public int width;
	public int height;
}

public class UISprite : UIBasicSprite
{
	[SerializeField]
	protected string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>
	/// No atlas is loaded, so the sprite is taken to be the size of the widget.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		UISpriteData data = new UISpriteData();
		data.width = mWidth;
		data.height = mHeight;
		return data;
	}
}

public class UILabel : UIWidget
{
	[SerializeField]
	protected string mText = "";

	/// <summary>
	/// Null is kept as an empty text.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField]
	protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UIPanel : UIRect
{
	[SerializeField]
	protected float mAlpha = 1f;
	/// <summary>
	/// Size of NGUI's default clip region; there is no screen to measure.
	/// </summary>
	[SerializeField]
	protected Vector2 mClipSize = new Vector2(300f, 200f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public Vector2 GetViewSize()
	{
		return mClipSize;
	}

	/// <summary>
	/// No bounds are computed, so the target is never moved.
	/// </summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		return false;
	}
}
