/*
 * Resets an NGUI scroll view, grid and center-on-child on the same GameObject and tracks which
 * panel-width page is shown. It can also slide toward a requested page and wrap the children into
 * an endless row. Reset arms a reset that Update repeats, and each of those frames records the
 * start position that pages are measured from.
 */
using UnityEngine;

public class ResetScrollGrid : MonoBehaviour
{
	private UIScrollView mScroll = null;
	private UIGrid mGrid = null;
	private UICenterOnChild mCenter = null;
	private int mReset = 0;
	private bool mWrap = false;
	private Vector3 mStart = Vector3.zero;
	private int mPage = 0;
	private int mSlidePage = 0;
	private bool mSlide = false;
	private Transform mTgt = null;
	
	public bool Wrap
	{
		set{ mWrap = value; }
	}
	
	public int Page
	{
		get { return mPage; }
		set
		{
			mSlidePage = value;
			mSlide = true;
		}
	}

	/// <summary>リセット</summary>
	public void Reset( Transform tgt = null )
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
		
		// Update repeats the reset for three frames, each time storing the new local start
		// position and cancelling any pending slide.
		mReset = 3;
		if ( mGrid != null )
		{
			mGrid.repositionNow = true;
		}
		mTgt = tgt;
		if ( mScroll != null )
		{
			UIScrollBar bar = mScroll.horizontalScrollBar as UIScrollBar;
			if ( bar != null )
			{
				bar.barSize = 1;
				bar.value = 0;
			}
			bar = mScroll.verticalScrollBar as UIScrollBar;
			if ( bar != null )
			{
				bar.barSize = 1;
				bar.value = 0;
			}
		}
	}
	
	void Start()
	{
		mScroll = GetComponent< UIScrollView >();
		mGrid = GetComponent< UIGrid >();
		mCenter = GetComponent< UICenterOnChild >();
		Reset();
		
		if(mScroll != null)
		{
			mStart = mScroll.transform.position;
		}
	}
	
	void Update()
	{
		if ( mReset > 0 )
		{
			if ( mScroll != null )
			{
				mScroll.ResetPosition();
			}
			if ( mGrid != null )
			{
				mGrid.repositionNow = true;
			}			
			if ( mCenter != null )
			{
				if ( mTgt == null )
				{
					mCenter.Recenter();
				}
				else
				{
					mCenter.CenterOn( mTgt );
				}
			}
			--mReset;
			if ( mScroll != null )
			{
				mStart = mScroll.transform.localPosition;
			}
			mSlide = false;
		}
		if ( mScroll != null )
		{
			float ofs = mStart.x - mScroll.transform.localPosition.x;
			// Negative offsets are pushed down one page: with a 720 wide panel, an offset of 1000
			// gives page 1 and -100 gives -1.
			mPage = (int)(ofs / mScroll.panel.width);
			if( ofs < 0 )
			{
				 --mPage;
			}
			if( mSlide )
			{
				// Adding a tenth of a width makes a view that is that far short of a page count as
				// on it. The slide ends there, or as soon as the user drags.
				ofs += mScroll.panel.width * 0.1f;
				int page = (int)(ofs / mScroll.panel.width);
				if( ofs < 0 )
				{
					 --page;
				}
				if ( mSlidePage == page || mScroll.isDragging )
				{
					mSlide = false;
				}
				else
				{
					float of = TimeManager.DeltaTime * 3.0f / mScroll.scrollWheelFactor;
					mScroll.Scroll( mSlidePage > page ? of : -of );
				}
			}
			if ( mWrap && mScroll.panel != null && mScroll.transform.childCount > 1)
			{
				int cnt = 0;
				int siteP = mPage;
				if(siteP >= 0)
				{
					++siteP;
				}
				foreach(Transform tf in mScroll.transform)
				{
					// 中央からちょっとだけ戻った時に中央から開始するように調整.
					int gap = (siteP - cnt) / mScroll.transform.childCount;
					gap = gap * mScroll.transform.childCount + cnt;
					tf.localPosition = new Vector3( gap * mScroll.panel.width, 0.0f, 0.0f );
					++cnt;
				}
			}
		}
	}
}
