//*******************************************************
//  InputManager	 定義済みのInputデバイス状態を取得する
//*******************************************************
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Every static member except CheckDisableArea(Camera, Vector3), GetMousePosition, GetTouch and
/// GetBackButtonDown reads the inst field. Those members therefore need an InputManager that has
/// already run Awake or Initialize.
/// </summary>
public class InputManager : ProjectBehaviour {

	/// <summary>
	/// This caps how many touches are tracked at once. A new finger that begins while five are
	/// tracked is ignored until one of them is dropped.
	/// </summary>
	private const int MAX_FINGER_ID = 5;	 //マルチタッチの限界数 (デバイス依存値)

	private const string			DISABLE_TOUCH_2D	= "DisableTouchArea";
	// ---------------------------------------------------------------------
	private Camera						uiCamera = null;

	/// <summary>
	/// Only the first Initialize sets this field. Later instances return early, and the static
	/// members never read them.
	/// </summary>
	private static InputManager			inst;
	
	// TouchDataのリスト.
	private Dictionary<int,TouchData>	touchDataMap;
	/// <summary>
	/// This list holds the same TouchData objects as touchDataMap, in creation order. So
	/// GetTouchData(0) is the oldest touch still tracked.
	/// </summary>
	private List<TouchData>				touchDataList;

	/// <summary>
	/// Holds the normalized direction of a flick that ended this frame, or zero. Update rebuilds it
	/// every frame and CheckFlick reads it.
	/// </summary>
	private Vector2						flickDir;
	/// <summary>
	/// These values are handed to each TouchData created after SetFlickParam. A zero or negative
	/// value keeps the TouchData default.
	/// </summary>
	private float						flickTime;
	private float						flickDist;

	/// <summary>
	/// This is the wanted multi-touch setting. Update pushes it into Input.multiTouchEnabled
	/// whenever the two differ.
	/// </summary>
	private		bool						enableMultiTouch;			// デフォルトをシングルタッチに

	//*************************************************
	public	bool						DisableInput { get; set; }

	//*************************************************
 	void Awake(){
		Initialize();
	}
	
	// --------------------------------------------------------------
	override public void Initialize(){
		
		if ( inst != null ){ 
			return; 
		}      
		inst = this;

		// The camera is found by object name. If the object or its Camera is missing,
		// CheckDisableArea(Vector3) always returns false.
		GameObject obj = GameObject.Find ("UICamera");
		if (obj != null) {
			uiCamera = obj.GetComponent<Camera>();
		}

		touchDataMap = new Dictionary<int,TouchData>();
		touchDataList = new List<TouchData>();
		
		// マルチタッチの初期化. こっちを見るタイプに
		enableMultiTouch = Input.multiTouchEnabled;
		
	}



	public	static bool CheckDisableArea( Vector3 mousePos )
	{
		return CheckDisableArea( inst.uiCamera, mousePos );
	}
	public	static bool CheckDisableArea( Camera cam, Vector3 mousePos )
	{
		if ( cam == null )
		{
			return false;
		}
		// The screen position is taken into world space through the given camera. Only world x and
		// y are used by the 2D test.
		Vector3 pos = cam.ScreenToWorldPoint( mousePos );
		Vector2 touchPos = (Vector2)pos;
		// This is a zero-length ray from the point, so only a 2D collider lying under that point
		// can be hit.
		RaycastHit2D hit2D = Physics2D.Raycast(touchPos,-Vector2.up,0);
		if ( !hit2D ) {
			return false;
		}
		// A touch is blocked only when the hit object is named exactly DisableTouchArea. Any other
		// collider at that point lets the touch through.
		if ( !hit2D.collider.gameObject.name.Equals( DISABLE_TOUCH_2D ) )
		{
			return false;
		}
		return true;
	}

	void Update()
	{
		// Every flag is cleared first. Entries that are not flagged again below are removed at the
		// end of this Update.
		foreach (TouchData t in touchDataMap.Values) {
			t.enable = false;
		}

		// フリック判定をリセット.
		flickDir = Vector2.zero;
		
		int cnt = 0;
		// When the wanted setting has changed, this frame resets the axes, applies the setting and
		// handles no touches. So every tracked TouchData is dropped this frame.
		if (Input.multiTouchEnabled != enableMultiTouch) {
			Input.ResetInputAxes();
			Input.multiTouchEnabled = enableMultiTouch;
		}
		else {
			// GetTouchCount returns 0 while DisableInput is set, which also empties all tracked
			// touches.
			cnt = GetTouchCount();
		}

		for (int i=0; i<cnt; ++i) {
			
			INPUT_PHASE phase = INPUT_PHASE.NONE;
			Vector2 pos = new Vector2();
			TouchData data = null;
			
			// TouchDataのキーとなるfingerIdを取得.
			int tmpId = 0;
			
			Touch t = Input.GetTouch(i);
			pos = t.position;
			switch (t.phase) {
			case TouchPhase.Began:      // 押した.
				phase = INPUT_PHASE.BEGAN;
				break;
				
			case TouchPhase.Stationary: // 指が移動していない.
				phase = INPUT_PHASE.STATIONARY;
				break;
				
			case TouchPhase.Moved:      // 指が移動した.
				phase = INPUT_PHASE.MOVED;
				break;
				
			case TouchPhase.Ended:      // 離した.
				phase = INPUT_PHASE.ENDED;
				break;
			// Canceled, and any other phase, maps to NONE.
			default:
				phase = INPUT_PHASE.NONE;
				break;
			}

			// タッチ情報がない場合の処理.
			tmpId = t.fingerId;
			
			// A finger seen for the first time gets a TouchData only if it is beginning now and
			// fewer than MAX_FINGER_ID touches are tracked.
			if (!touchDataMap.ContainsKey(tmpId)) {

				// なのに終了判定ならスキップ.
				if (phase != INPUT_PHASE.BEGAN) {
					continue;
				}

				// 用意できるタッチ情報が最大に達していたらスキップ.
				if (touchDataMap.Count >= MAX_FINGER_ID) {
					continue;
				}

				// タッチ情報を追加.
				data = new TouchData (tmpId);
				// The TouchData defaults are overridden only by positive values from
				// SetFlickParam.
				if (flickTime > 0) {
					data.flickTime = flickTime;
				}
				if (flickDist > 0) {
					data.flickDist = flickDist;
				}
				touchDataMap.Add (tmpId, data);
				touchDataList.Add( data );
			}
			else {
				
				// すでにTouchDataをすでに持っていた.
				data = touchDataMap [tmpId];
			}

			// タップ終わってるならスキップ
			if ((phase == INPUT_PHASE.NONE) && (data.tapCount <= 0)) {
				continue;
			}
			
			// フラグ設定.
			data.enable = true;
			
			// 更新.
			data.ProjectUpdate (phase, pos);
			
			// フリック判定.
			if (data.phase == INPUT_PHASE.ENDED && data.flickDir != Vector2.zero) {
				// If several touches flick in the same frame, the last one in Input order wins.
				flickDir = data.flickDir.normalized;
			}
		}

		// フラグが立っていないデータを削除.
		List<int> removeKey = new List<int> ();
		// Keys are collected first because removing from a Dictionary while enumerating it throws.
		// The list entry can be removed at once, since the list is not being enumerated.
		foreach (int key in touchDataMap.Keys) {
			if (!touchDataMap [key].enable) {
				removeKey.Add (key);
				touchDataList.Remove (touchDataMap[key]);
			}
		}
		foreach (int key in removeKey) {
			touchDataMap.Remove (key);
		}
	}
	
	public static int GetTouchDataCount()
	{
		return inst.touchDataList.Count;
	}

	public static TouchData GetTouchData()
	{
		return GetTouchData( 0 );
	}
	/// <summary>
	/// Returns null while input is disabled, or when the index is outside 0 to Count-1.
	/// </summary>
	public static TouchData GetTouchData( int index )
	{
		if ( inst.DisableInput ) {
			return null;
		}
		if ( index < 0 ) {
			return null;
		}
		if ( inst.touchDataList.Count <= index ) {
			return null;
		}
		return inst.touchDataList[ index ];
	}

	public static TouchData GetTouchDataByFingerId(int fingerId) {
		
		// 操作禁止がかかっていれば無効.
		if (inst.DisableInput){
			return null;
		}
		
		if ( !inst.touchDataMap.ContainsKey(fingerId) ){
			return null;
		}
		
		return inst.touchDataMap[ fingerId ];
	}

	/// <summary>
	/// For a unit-length inDir, the dot product is the cosine of the angle, so 0.87 accepts
	/// directions within roughly 30 degrees. For example, a flick of (1,0) checked against
	/// (0.8,0.6) gives 0.8 and fails.
	/// </summary>
	public static bool CheckFlick(Vector2 inDir) {
		
		if (inst.flickDir == Vector2.zero) {
			return false;
		}
		
		// 指定の角度内である.
		if (Vector2.Dot(inst.flickDir,inDir) < 0.87f) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// This affects only touches that begin after the call. Touches already tracked keep their
	/// limits.
	/// </summary>
	public static void SetFlickParam(float inTime, float inDist) {
		inst.flickTime = inTime;
		inst.flickDist = inDist;
	}

	public static	float FlickTime{ get{return inst.flickTime;} }
	public static	float FlickDist{ get{return inst.flickDist;} }
	/// <summary>
	/// The next Update applies this and skips touch handling for that frame.
	/// </summary>
	public static bool EnableMultiTouch{ set{inst.enableMultiTouch = value; }}


	//************************************************************
	//************************************************************
	public static bool GetAnyTouch()
	{
		// These checks ignore DisableInput themselves, but the list is empty after the first
		// Update that runs while input is disabled.
		TouchData p = inst.touchDataList.Find( item => item.phase != INPUT_PHASE.NONE );
		return (p != null);
	}
	public static bool GetAnyTouchDown()
	{
		TouchData p = inst.touchDataList.Find( item => item.phase == INPUT_PHASE.BEGAN );
		return (p != null);
	}
	public static bool GetAnyTouchUp()
	{
		TouchData p = inst.touchDataList.Find( item => item.phase == INPUT_PHASE.ENDED );
		return (p != null);
	}


	//************************************************************
	//************************************************************
	//************************************************************
	//インプット情報取得
	//地味な関数たち、でも利用頻度が高く、余計な記述を避けるためのよきメソッドとなる
	//************************************************************
	public static bool GetKey( string key ){	//指定キーが押されている
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetKey( key );
		return ret;
	}
	public static bool GetKeyDown( string key ){	//指定キーが押された瞬間
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetKeyDown( key );
		return ret;
	}
	public static bool GetKeyUp( string key ){		//指定キーが離された瞬間
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetKeyUp( key );
		return ret;
	}
	public static float GetAxis( string axisName ){
		if ( inst.DisableInput ){
			return 0;
		}
		float	ret = Input.GetAxis( axisName );
		return ret;
	}
	public static float GetAxisRaw( string axisName ){
		if ( inst.DisableInput ){
			return 0;
		}
		float	ret = Input.GetAxisRaw( axisName );
		return ret;
	}
	public static bool GetButton(string buttonName){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetButton( buttonName );
		return ret;
	}
	public static bool GetButtonUp(string buttonName){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetButtonUp( buttonName );
		return ret;
	}
	public static bool GetButtonDown(string buttonName){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetButtonDown( buttonName );
		return ret;
	}
	public static bool GetMouseButton(int button){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetMouseButton( button );
		return ret;
	}
	public static bool GetMouseButtonDown(int button){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetMouseButtonDown( button );
		return ret;
	}
	public static bool GetMouseButtonUp(int button){
		if ( inst.DisableInput ){
			return false;
		}
		bool	ret = Input.GetMouseButtonUp( button );
		return ret;
	}
	public static Vector3 GetMousePosition(){
		// ここでは制御しない
		Vector3	ret = Input.mousePosition;
		return ret;
	}
	public static int GetTouchCount(){
		if ( inst.DisableInput ){
			return 0;
		}
		int	ret = Input.touchCount;
		return ret;
	}
	/// <summary>
	/// Unlike GetTouchCount, this is not gated by DisableInput.
	/// </summary>
	public static Touch GetTouch( int index ){
		Touch	ret = Input.GetTouch( index );
		return ret;
	}
	/// <summary>
	/// In Unity, Escape also reports the Android back key. Like GetMousePosition and GetTouch, this
	/// ignores DisableInput.
	/// </summary>
	public static bool GetBackButtonDown(){
		return Input.GetKeyDown( KeyCode.Escape );
	}
	
}
