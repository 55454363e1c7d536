// Stands in for NGUI's widgets: UIWidget (colour, alpha, depth, size, anchoring to another object) and its
// kinds UISprite (atlas and sprite name), UITexture and UI2DSprite, with UIAtlas and UISpriteData. Nothing
// is drawn: the values are kept. Missing art is blank: an atlas answers any sprite name with a blank sprite.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Transform mAnchor;	// SetAnchor の相手: 位置と大きさをそれに合わせる

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}
	public int depth { get { return mDepth; } set { mDepth = value; } }
	/// <summary>
	/// The width and height are kept as given, even zero or negative. NGUI raises a widget's width
	/// or height to its minimum, which is 2 for a plain widget.
	/// </summary>
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public Transform cachedTransform { get { return transform; } }
	/// <summary>描く矩形 (xMin, yMin, xMax, yMax): 中心が原点</summary>
	public Vector4 drawingDimensions
	{
		get { var r = localRect; return new Vector4(r.xMin, r.yMin, r.xMax, r.yMax); }
	}
	internal Rect localRect { get { return new Rect(-width * 0.5f, -height * 0.5f, width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>四辺を go に合わせる (go のウィジェットの矩形に重なる)</summary>
	public void SetAnchor(GameObject go)
	{
		mAnchor = go == null ? null : go.transform;
		UpdateAnchors();
	}
	public void ResetAndUpdateAnchors() { UpdateAnchors(); }

	void Update() { if (mAnchor != null) UpdateAnchors(); }

	void UpdateAnchors()
	{
		if (mAnchor == null) return;
		var target = NGUITools.Find<UIWidget>(mAnchor.gameObject);
		if (target == this) return;
		var p = mAnchor.position;
		transform.position = new Vector3(p.x, p.y, transform.position.z);
		if (target != null) SetDimensions(target.width, target.height);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	/// <summary>アトラスにあるスプライトの大きさにする</summary>
	public void MakePixelPerfect()
	{
		var data = mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
		if (data != null && data.width > 0 && data.height > 0) SetDimensions(data.width, data.height);
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>テクスチャの大きさにする</summary>
	public void MakePixelPerfect()
	{
		if (mTexture != null && mTexture.width > 0 && mTexture.height > 0) SetDimensions(mTexture.width, mTexture.height);
	}
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	/// <summary>名前のスプライト (絵が無いので、リストに無い名前には空白のスプライトを返す)</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		// An unknown name gets a new blank UISpriteData with width and height 0, where NGUI's
		// UIAtlas gives null. MakePixelPerfect then leaves the size as it was.
		return mSprites.Find(s => s != null && s.name == name) ?? new UISpriteData { name = name };
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "";
	public int width;
	public int height;
}
