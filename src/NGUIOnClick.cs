/*
 * Turns NGUI press, click and drag events on its GameObject into optional callbacks for tap, press
 * start, long press, repeat while held, and drag. OnPress clears the moved and long flags and the
 * timers, Update counts time from that press, and then OnClick or Update fires at most one of the
 * tap or long-press callbacks. Each of those sets mLong when it fires, and any drag sets mMove,
 * which blocks both. Awake, OnEnable and OnDisable set both flags, so neither fires until a fresh
 * press.
 */
using UnityEngine;

public class NGUIOnClick : ProjectBehaviour
{
	// 0.5秒以上経ったら、長押し可能とする.
	private const float LongTime = 0.5f;
	
	// コールバック.
	public delegate void Callback(GameObject obj);
	/// <summary>
	/// Each add method replaces the single stored callback of its kind, and a null callback is
	/// skipped when its event occurs.
	/// </summary>
	private Callback mCallback = null;
	private Callback mCallbackPress = null;
	private Callback mCallbackLong = null;
	private Callback mCallbackLoop = null;
	
	// その他コールバック.
	public delegate void CallbackDrag(GameObject obj, Vector2 delta);
	private CallbackDrag mCallbackDrag = null;
	
	private float mTime = 0;
	private float mLoopCntTime = 0;
	/// <summary>
	/// While held, the first repeat comes after 0.5 seconds and the next ones every 0.1 seconds.
	/// Each firing resets the count to zero, so the overshoot of that frame is dropped.
	/// </summary>
	private float mLoopStartTime = 0.5f;
	private float mLoopProcessTime = 0.1f;
	private bool mMove = false;
	private bool mLong = false;
	private bool mIsLoopStart = false;

	private bool mIsPress = false;
	private Vector2 mPos;

	/// <summary>押下しているフラグ取得</summary>
	public bool IsPress{ get{ return mIsPress; } }
	/// <summary>座標取得</summary>
	public Vector2 pos { get { return mPos; } }

	/// <summary>初期化</summary>
	public override void Initialize(){}

	/// <summary>コールバック登録 : 通常</summary>
	public void add(Callback cb)
	{
		mCallback = cb;
	}
	
	/// <summary>コールバック登録 : 押された時点</summary>
	public void addPress(Callback cb)
	{
		mCallbackPress = cb;
	}

	/// <summary>コールバック登録 : 動作したあと反応して長押ししたか</summary>
	public void addLong(Callback cb)
	{
		mCallbackLong = cb;
	}

	/// <summary>コールバック登録 : ループ押しのcallbackの登録.</summary>
	public void addLoop(Callback cb)
	{
		mCallbackLoop = cb;
	}
	
	/// <summary>コールバック登録 : ドラッグ.</summary>
	public void addDrag(CallbackDrag cb)
	{
		mCallbackDrag = cb;
	}

	private void OnClick()
	{
		if(enabled == false)
		{
			return;
		}
		
		mPos = UICamera.lastTouchPosition;

        // Skipped once a long press has already fired, or after any drag since the press.
        if( !mLong && !mMove )
		{
			mLong = true;
			if( mCallback != null )
			{
				mCallback( gameObject );
			}
		}
	}
	
	private void OnPress(bool isDown)
	{
		if(enabled == false)
		{
			return;
		}
		
		mPos = UICamera.lastTouchPosition;
		
		mIsPress = isDown;
		
		if(isDown)
		{
			// 押下フレーム.
			mTime = 0;
			mLoopCntTime = 0;
			mIsLoopStart = false;
			
			mMove = false;
			mLong = false;
			if ( mCallbackPress != null)
			{
				mCallbackPress(gameObject);
			}
		}
	}

	/// <summary>ドラッグ回調</summary>
	private void OnDrag( Vector2 delta )
	{
		if( enabled == false )
		{
			return;
		}

		mMove = true;
		mPos = UICamera.lastTouchPosition;

		if( mCallbackDrag != null )
		{
			Vector2 v = delta;
			// Normalizes the delta to fractions of the screen: a 96 by 54 pixel drag on a 1920 by
			// 1080 screen gives (0.05, 0.05).
			v.x /= Screen.width;
			v.y /= Screen.height;
			mCallbackDrag( gameObject, v );
		}
	}

	// アクティブ/非アクティブの切り替わり.
	private void OnEnable()
	{
		mMove = true;		// 動いたフラグ.
		mLong = true;		// 長押しフラグ.
		mIsLoopStart = false;	// ループスタートしたかのフラグ.

		mIsPress = false;
	}
	private void OnDisable()
	{
		mMove = true;		// 動いたフラグ.
		mLong = true;		// 長押しフラグ.
		mIsLoopStart = false;	// ループスタートしたかのフラグ.

		mIsPress = false;

		// 非アクティブになったら、カウント時間を初期化する.
		mLoopCntTime = 0;
	}

	void Update()
	{
		mPos = UICamera.lastTouchPosition;
		
		// mTime keeps growing between presses and only OnPress resets it, so the long-press test
		// relies on a press clearing mLong.
		mTime += TimeManager.DeltaTime;

        // 長押し状態でない,移動してない,時間以上経過した.
        if(!mLong && !mMove && mTime > LongTime)
		{
			mLong = true;
			if( mCallbackLong != null )
			{
				mCallbackLong( gameObject );
			}
		}

		// ループ処理条件( ループ用のコールバック != null かつ 押下が行われているかどうか ).
		if(mCallbackLoop != null && IsPress)
		{
			// 押下可能カウントへ時間を加算.
			mLoopCntTime += TimeManager.DeltaTime;
			
			// コールバック実行フラグ.
			bool isDoCallback = false;
			
			// ループのスタートフラグの判定.
			if(!mIsLoopStart)
			{
				if(mLoopCntTime >= mLoopStartTime)
				{
					// スタート時間.
					mIsLoopStart = true;
					// 起動.
					isDoCallback = true;
					// 反応する時間をリセット.
					mLoopCntTime = 0;
				}
			}
			else
			{
				if(mLoopCntTime >= mLoopProcessTime)
				{
					// 起動.
					isDoCallback = true;
					// 反応する時間をリセット.
					mLoopCntTime = 0;
				}
			}
			
			// コールバックの起動.
			if(isDoCallback)
			{
				mCallbackLoop(gameObject);
			}
		}
	}

	void Awake()
	{
		mMove = true;
		mLong = true;
		mIsLoopStart = false;
	}
}
