/*
 * Makes an NGUI UIButton act as a toggle by swapping its normal and hover sprite and color between
 * the pressed look and the cached original look. A click only forwards to the callback, which must
 * call set itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class NGUIToggle : ProjectBehaviour
{
	// コールバック
	public delegate void Callback(NGUIToggle tgl);
	private Callback mCallback = null;
	
	private UIButton mBtn = null; // 親
	private string mNormSpr;
	private Color mNormCol;
	
	private void init()
	{
		if(mBtn == null)
		{
			mBtn = gameObject.GetComponent< UIButton >();
			mNormSpr = mBtn == null ? null : mBtn.normalSprite;
			mNormCol = mBtn == null ? Color.white : mBtn.defaultColor;
			// Without a pressed sprite, a pressed toggle would be given a null sprite, so the
			// normal sprite is reused.
			if( mBtn != null && mBtn.pressedSprite == null )
			{
				mBtn.pressedSprite = mNormSpr;
			}
		}
	}

	/// <summary>初期化</summary>
	public override void Initialize(){}

	/// <summary>コールバック登録</summary>
	public void add( Callback cb ) { mCallback = cb; }

	/// <summary>有効状態設定</summary>
	public bool isEnabled
	{
		get
		{
			return mBtn == null ? false : mBtn.isEnabled;
		}
		set
		{
			if ( mBtn != null )
			{
				mBtn.isEnabled = value;
			}
		}
	}

	/// <summary>押下状態設定</summary>
	public void set( bool pressed )
	{
		init();
		
		if ( mBtn != null )
		{
			mBtn.normalSprite = mBtn.hoverSprite = pressed ? mBtn.pressedSprite : mNormSpr;
			mBtn.defaultColor = mBtn.hover = pressed ? mBtn.pressed : mNormCol;
		}
	}
	
	/// <summary>押下状態取得</summary>
	public bool get()
	{
		// The state is read back from the sprites, so it is true whenever the normal sprite equals
		// the pressed one.
		return mBtn != null && mBtn.normalSprite == mBtn.pressedSprite;
	}

	private void OnClick()
	{
		if( mCallback != null )
		{
			mCallback( this );
		}
	}
	
	private void Awake()
	{
		init();
	}
}
