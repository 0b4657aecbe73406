/*
 * Tracks one finger across frames. InputManager feeds each frame's phase and position to
 * ProjectUpdate, which derives movement, drag, tap count, double tap and flick from them.
 * Distances are compared as fractions of Screen.height, so the thresholds scale with resolution. A
 * flick is measured from the last point where the finger rested, over the time it has since been
 * moving. It is stored as a raw vector in flickDir when the touch ends.
 */
using UnityEngine;

public enum INPUT_PHASE {
	NONE,
	BEGAN,			// 押した.
	STATIONARY,		// 動かしてない.
	MOVED,			// 移動した.
	ENDED,			// 離した.
}

public class TouchData {

	/// <summary>
	/// A BEGAN within this many seconds of the last ENDED raises tapCount and sets isDouble.
	/// </summary>
	private const float TAP_DELAY = 0.5f;           // タップからタップまでの時間[sec]
	/// <summary>
	/// This is about 0.0234 of the screen height. On a 1080-pixel-high screen, a drag starts beyond
	/// about 25 pixels from the start point.
	/// </summary>
	private const float DRAG_DIST = (1.0f/768.0f * 18.0f); // ドラッグ判定となる移動距離[dp]
	public const float FLICK_TIME = 3f;           // フリックとみなす最大の時間[sec]
	/// <summary>
	/// This is about 0.0078 of the screen height, roughly 8.4 pixels on a 1080-pixel-high screen.
	/// </summary>
	public const float FLICK_DIST = (1.0f/768.0f * 6.0f); // フリックとみなす最低の移動距離[dp]

	public TouchData(int fingerId) {
		Initialize(fingerId);
	}
	
	public Vector2 startPosition { get; set; }      // タッチが開始された位置.
	public float tapUpTime { get; set; }            // タッチが終了した時間.
	public bool isDrag { get; set; }                // ドラッグ中かどうか.
	public bool isDouble { get; set; }              // ダブルタップかどうか.
	public bool enable { get; set; }                // 有効かどうか.

	// Touch から Copy
	public Vector2 deltaPosition { get; set; }
	public float deltaTime { get; set; }
	public int fingerId { get; set; }
	public INPUT_PHASE phase { get; set; }
	public Vector2 position { get; set; }
	public Vector2 rawPosition { get; set; }
	public int tapCount { get; set; }
	
	// フリック中の開始地点.
	private Vector2 flickStartPos { get; set; }

	// フリック中かどうかのカウント.
	private float flickedTime { get; set; }

	public Vector2 flickDir { get; set; }

	public float flickTime { get; set; }
	
	public float flickDist { get; set; }
	
	// 初期化.
	public void Initialize(int fingerId) {
		deltaPosition = Vector2.zero;
		deltaTime = 0.0f;
		this.fingerId = fingerId;
		phase = INPUT_PHASE.NONE;
		position = Vector2.zero;
		rawPosition = Vector2.zero;
		tapCount = 0;
		flickDir = Vector2.zero;
		flickStartPos = Vector2.zero;
		flickedTime = 0.0f;
		flickTime = FLICK_TIME;
		flickDist = FLICK_DIST;
		startPosition = Vector2.zero;
		tapUpTime = 0.0f;
		isDrag = false;
		isDouble = false;
		enable = false;
	}

	/// <summary>
	/// Takes tapCount from the platform touch and leaves phase, flick and tap-timing state
	/// unchanged.
	/// </summary>
	public void Copy(Touch t) {
		deltaPosition = t.deltaPosition;
		deltaTime = t.deltaTime;
		fingerId = t.fingerId;
		position = t.position;
		rawPosition = t.rawPosition;
		tapCount = t.tapCount;
	}
	
	// 現在のタッチ状態と位置を入力して、更新を行う.
	public void ProjectUpdate(INPUT_PHASE phase, Vector2 pos) {

		this.phase = phase;

		switch (phase) {

			// ------------------------------------------------------------
			// 開始したとき.
			// ------------------------------------------------------------
			case INPUT_PHASE.BEGAN:
				                                          
				// 位置.
				position = pos;

				// 移動変化量をリセット.
				deltaPosition = Vector2.zero;
				deltaTime = 0.0f;

				// 開始位置を記憶.
				startPosition = pos;
				
				// フリック判定を初期化.
				flickDir = Vector2.zero;
				flickStartPos = pos;
				flickedTime = 0.0f;
				
				// ドラッグフラグオフ、ダブルフラグをセット.
				isDrag = false;

				// For example, a touch that ended at 10.0 and began again at 10.3 gives 0.3, which
				// is under 0.5, so tapCount goes up.
				if ( Time.time - tapUpTime < TAP_DELAY ) {
					++tapCount;
					isDouble = true;
				}
				else {
					tapCount = 1;
				}
				break;


			// ------------------------------------------------------------
			// 静止したとき、移動したとき.
			// ------------------------------------------------------------
			case INPUT_PHASE.STATIONARY:
			case INPUT_PHASE.MOVED:

				// デルタタイム.
				deltaTime = Time.deltaTime;
				
				// 移動量を算出.
				if ((position.x != pos.x) || (position.y != pos.y)) {
					deltaPosition = pos - position;
					// 移動したとする.
					this.phase = INPUT_PHASE.MOVED;
				}
				else {
					// 移動なしを明記
					deltaPosition = Vector2.zero;
					// 静止したとする.
					this.phase = INPUT_PHASE.STATIONARY;
				}

				// ドラッグのチェック.
				if (!isDrag && DRAG_DIST < (Vector2.Distance(startPosition, pos) / Screen.height)) {
					isDrag = true;
				}

				// フリック判定.
				if (this.phase == INPUT_PHASE.STATIONARY) {
					// Any resting frame restarts the flick from here, so only the last unbroken
					// movement counts.
					flickedTime = 0.0f;
					flickStartPos = pos;
				}
				else {
					flickedTime += deltaTime;
				}
				
				// 位置.
				position = pos;

				// ダブルタップをリセット.
				isDouble = false;
				break;
				
			// ------------------------------------------------------------
			// 終了したとき.
			// ------------------------------------------------------------
			case INPUT_PHASE.ENDED:

				// フリック判定.
				if (flickedTime > 0 && flickedTime < flickTime
				    &&
				    flickDist < (Vector2.Distance(flickStartPos, pos) / Screen.height)) {
					flickDir = pos - flickStartPos;
				}

				// 位置.
				position = pos;
				
				// 移動変化量をリセット.
				deltaPosition = Vector2.zero;
				deltaTime = 0.0f;
				
				// 開始位置をリセット.
				startPosition = Vector2.zero;

				// フリック判定をリセット.
				flickedTime = 0.0f;

				// ダブルタップをリセット.
				isDouble = false;
				
				// タッチのおわり時
				tapUpTime = Time.time;
				break;
				
			// ------------------------------------------------------------
			// 入力が無いとき.
			// ------------------------------------------------------------
			case INPUT_PHASE.NONE:
				// With a pending tap, NONE keeps tapCount until TAP_DELAY has passed since
				// release, but it clears position, drag and flick state at once.
				if ( 0 == tapCount ) {
					// すでに完了している
					break;
				}
				if ( TAP_DELAY <= Time.time - tapUpTime )
				{
					// 完了してない
					// だけど、インターバルが終わっている [NONE]に到達したならこちらへ
					tapCount		= 0;
					tapUpTime		= 0.0f;
				}
				deltaPosition	= Vector2.zero;
				deltaTime		= 0.0f;	
				fingerId		= 0;
				position	 	= Vector2.zero;
				rawPosition	 	= Vector2.zero;
				startPosition	= Vector2.zero;
				flickDir		= Vector2.zero;
				flickedTime		= 0.0f;
				isDrag = false;
				isDouble = false;
				break;
		}
	}

	public bool isTouch() {
		// Returns true only while the finger is down; ENDED and NONE return false.
		if ((phase == INPUT_PHASE.BEGAN) || (phase == INPUT_PHASE.STATIONARY)|| (phase == INPUT_PHASE.MOVED)) {
			return true;
		}
		return false;
	}
}
