/*
 * Draws touch feedback for the first touch. Each touch start plays a one-shot effect from a pool
 * of five, and a looping particle follows the finger while it moves. Awake registers the instance
 * for GetInstance, finds the loop particle and builds the pool. Update reads InputManager each
 * frame, converts the touch with ChangeTouchPos and hides pooled effects whose animation has left
 * its start state. Setting Suspend to true stops everything and makes Update return early until it
 * is set back to false.
 */
using UnityEngine;

public class TouchEffectController : ProjectBehaviour
{
	private GameObject loopObj;
	private ParticleSystem particle;
	private Animator[] animeList;
	private ParticleSystem[] partList;
	
	private Vector2 screenSize;
	
	private readonly int TOUCH_MAX_NUM = 5;
	
	private int nextIndex;
	private bool isPlaying;
	
	private bool isSuspend;

	private static TouchEffectController mInstance = null;
	public static TouchEffectController GetInstance(){return mInstance;}

	/// <summary>エフェクトの出現制御</summary>
	public bool Suspend
	{
		set
		{
			isSuspend = value;
			if( isSuspend )
			{
				stopAllEffect();
			}
		}
	}

	/// <summary>ループエフェクトの再生開始</summary>
	private void startParticle()
	{
		if(!isPlaying)
		{
			particle.Play();
			isPlaying = true;
		}
	}
	
	/// <summary>ループエフェクトの停止</summary>
	private void stopParticle()
	{
		particle.Stop();
		isPlaying = false;
	}
	
	/// <summary>エフェクトをすべて消去</summary>
	private void stopAllEffect() 
	{
		stopParticle();
		
		for( int index = 0; index < TOUCH_MAX_NUM; index++ ) 
		{
			if( animeList[index].gameObject.activeSelf ) 
			{
				partList[index].Stop();
				animeList[index].gameObject.SetActive( false );
			}
		}		
	}
	
	/// <summary>タッチ座標をワールド座標に変換</summary>
	private Vector3 ChangeTouchPos( Vector3 inPos ) 
	{
		Vector3 worldPos = inPos;
		worldPos.x -= Screen.width * 0.5f;
		// Maps pixels to a space centered on the screen and 720 units high. On a 1920 by 1080
		// screen, screenSize is (1280, 720) and a touch at (1920, 1080) becomes (640, 360).
		worldPos.x = worldPos.x / Screen.width * screenSize.x;
		worldPos.y -= Screen.height * 0.5f;
		worldPos.y = worldPos.y / Screen.height * screenSize.y;
		return worldPos;
	}

	public override void Initialize()
	{
		// Detaches to the scene root, keeping the local values as the new world ones.
		transform.SetParent (null, false);
	}
    public void Awake()
	{
		mInstance = this;
		
		float width = 720.0f;
		float height = Screen.width / (float)(Screen.height) * width;
		screenSize = new Vector2( height, width );
		
		loopObj = transform.Find("Touch_Particle_loop").gameObject;
		particle = loopObj.GetComponent< ParticleSystem >();
		loopObj.SetActive( true );
		stopParticle();
		
		animeList = new Animator[TOUCH_MAX_NUM];
		partList = new ParticleSystem[TOUCH_MAX_NUM];
		for( int index = 0; index < TOUCH_MAX_NUM; index++ ) {
			animeList[index] = ( Instantiate( Resources.Load("LetterBox/TouchEffect_Once") ) as GameObject ).GetComponent< Animator >();
			animeList[index].transform.SetParent( transform, false );
			animeList[index].gameObject.SetActive( false );
			partList[index] = animeList[index].transform.Find("Touch_Particle_once").GetComponent< ParticleSystem >();
			partList[index].Stop();
		}
		
		nextIndex = 0;
		isPlaying = false;
		isSuspend = false;
	}
	
    private void Update() 
	{
		if( isSuspend ) 
		{
			return;
		}
		
		if( InputManager.GetTouchDataCount() > 0 ) 
		{
			TouchData data = InputManager.GetTouchData( 0 );
			if( data.phase == INPUT_PHASE.BEGAN ) 
			{
				animeList[nextIndex].gameObject.SetActive( true );
			    //! note: HACK: unity5.3にする時にSetTriggerだと何故か出ないので対応.
				animeList[nextIndex].PlayInFixedTime( "Cmn_touch_start" );
				animeList[nextIndex].transform.localPosition = ChangeTouchPos( data.position );
				partList[nextIndex].Play();
				
				// The pool is used round robin, so a sixth tap reuses slot 0 and restarts its
				// effect even if it is still playing.
				nextIndex++;
				if( nextIndex >= TOUCH_MAX_NUM ) 
				{
					nextIndex = 0;
				}
			}
			else if( data.phase == INPUT_PHASE.MOVED ) 
			{
				loopObj.transform.localPosition = ChangeTouchPos( data.position );
				// Play is called only once per stroke, since startParticle checks isPlaying.
				startParticle();
			}
			else if( data.phase == INPUT_PHASE.ENDED ) 
			{
				stopParticle();
			}
		} 
		else 
		{
			stopParticle();
		}
		
		for( int index = 0; index < TOUCH_MAX_NUM; index++ ) 
		{
			if( animeList[index].gameObject.activeSelf ) 
			{
				if( !animeList[index].GetCurrentAnimatorStateInfo(0).IsName("Cmn_touch_start") ) 
				{
					animeList[index].gameObject.SetActive( false );
				}
			}
		}
		
		if( Time.timeScale < 0.01f ) 
		{
			// When time is almost stopped, the loop particle is advanced by unscaled time so it
			// keeps animating while the game is paused.
			particle.Simulate( Time.unscaledDeltaTime, true, false );
		}
	}
	
	public void Reset() 
	{
		loopObj.SetActive( false );
		loopObj.SetActive( true );
	}
}
