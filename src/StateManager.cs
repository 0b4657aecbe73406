/*
 * Runs a small state machine keyed by integer ids, each registered with optional init, end and
 * update callbacks. SetNextState queues a change that takes effect at the end of the next
 * StateUpDate: the current state's update runs first, then ChangeState ends the old state and
 * inits the new one. ChangeState can also be called directly for an immediate switch. The value -1
 * in nowState and nextState means no state, and StateInit resets both to it after ending any
 * current state.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateManager {

	//Funcメソッド－－－－－－－－－－－－－－－－－－－－
	public delegate void InitStateFunc();
	public delegate void UpdateStateFunc();
	public delegate void EndStateFunc();

	//StateInfoクラス－－－－－－－－－－－－－－－－－－－－
	public class StateInfo {
		int stateId;
		InitStateFunc initFunc;
		EndStateFunc endFunc;
		UpdateStateFunc updateFunc;
		public StateInfo(int _StateId,InitStateFunc _InitStateFunc,EndStateFunc _EndStateFunc,UpdateStateFunc _UpdateStateFunc){
			stateId	= _StateId;
			initFunc	= _InitStateFunc;
			endFunc	= _EndStateFunc;
			updateFunc	= _UpdateStateFunc;
		}
		public int StateId {
			get{return stateId;}
		}
		public InitStateFunc InitFunc {
			get{return initFunc;}
		}
		public EndStateFunc EndFunc {
			get{return endFunc;}
		}
		public UpdateStateFunc UpdateFunc {
			get{return updateFunc;}
		}
	}

	//メンバ変数－－－－－－－－－－－－－－－－－－－－
	
	int			nowState;
	/// <summary>
	/// -1 means no pending change; a pending id is accepted only if it is registered and differs
	/// from nowState.
	/// </summary>
	int			nextState;
	//各ステートのステートのが何かは使用する人が特定idをisにつき合わせてください
	public List<StateInfo>	stateInfoList;
	
	//初期化－－－－－－－－－－－－－－－－－－－－
	public StateManager () {
		nowState = -1;
		nextState = -1;

		stateInfoList	= new List<StateInfo>();
		
	}
	public void AddState(int _StateId,InitStateFunc _InitStateFunc,EndStateFunc _EndStateFunc,UpdateStateFunc _UpdateStateFunc){
		// Negative ids are refused because -1 marks no state, and duplicates are refused so each
		// id has one entry.
		if(_StateId < 0){
			string strErr	= "[Error][StateManager::AddState]登録する_StateIdは0以上の値にしてください。";
			Debug.LogError(strErr);
			return;
		}
		StateInfo info	= SearchListInfo(_StateId);
		if(info != null){
			string strErr	= "[Error][StateManager::AddState]すでに追加されているStateIdが追加されました。";
			Debug.LogError(strErr);
			return;
		}
		stateInfoList.Add(new StateInfo(_StateId,_InitStateFunc,_EndStateFunc,_UpdateStateFunc));
	}
	
	//Stateを開始する際には一度はstateInit()を呼んでください
	public void StateInit()
	{
		if(nowState >= 0){
			EndFunc(nowState);
		}
		nowState = -1;
		nextState = -1;
	}
	
	//一番最初に実行したいステートはここでセットしておく
	public void SetNextState(int _NextStateId){
		// Requests for the current state or an unregistered id are ignored; a later valid call
		// overwrites an earlier pending one.
		if(nowState != _NextStateId){//今と違うステートか
			if(null != SearchListInfo(_NextStateId)){//登録済みのステート側に対して処理を行っているか
				nextState = _NextStateId;
			}
		}

	}
	
	//次のステートでなければ動作を行わなかったので実行をしてあげる。		
	public void ChangeState (int _NextStateId) {
		// The check and init both use the argument; a request made from a callback stays pending.
		if(nowState != _NextStateId){//今と違うステートか
			if(null != SearchListInfo(_NextStateId)){//登録済みのステート側に対して処理を行っているか
				nextState = -1;
				if(nowState >= 0){
					EndFunc(nowState);
				}
				InitFunc(_NextStateId);
				// Set only after the init callback returns, so inside that callback GetNowState
				// still reports the old state.
				nowState = _NextStateId;
			}
		}
	}
	
	//この関数を呼び出してあげれば自動的に動きます
	public void StateUpDate() {

		if(nowState >= 0){
			// Example: after SetNextState(2) with state 1 active, this call runs state 1's update,
			// then ends 1 and inits 2; state 2's update first runs on the next call.
			UpdateFunc(nowState);//実際に処理を行うのは一フレーム前に変更されたインテックス
		}
		// With nextState at -1 no registered state matches, so nothing changes.
		ChangeState(nextState);
		
	}

	//リストの中身を探す
	private StateInfo SearchListInfo(int _StateId){
		// Linear search in registration order; returns null when the id was never added.
		if(null!=stateInfoList){
			foreach(StateInfo _StateInfo in stateInfoList){
				if(_StateInfo.StateId == _StateId){
					return _StateInfo;
				}
			}
		}
		return null;
	}
	
	private void InitFunc(int _StateId){
		StateInfo info	= SearchListInfo(_StateId);
		if(info != null){
			// A null callback is allowed and skipped; only an unregistered id logs an error.
			if(info.InitFunc != null)
			info.InitFunc();
		}else{
			string strErr	= "[Error][StateManager::InitFunc]登録されていないStateです。";
			Debug.LogError(strErr);
			return;
		}
	}
	private void UpdateFunc(int _StateId){
		StateInfo info	= SearchListInfo(_StateId);
		if(info != null){
			if(info.UpdateFunc != null)
			info.UpdateFunc();
		}else{
			string strErr	= "[Error][StateManager::UpdateFunc]登録されていないStateです。";
			Debug.LogError(strErr);
			return;
		}
	}
	private void EndFunc(int _StateId){
		StateInfo info	= SearchListInfo(_StateId);
		if(info != null){
			if(info.EndFunc != null)
			info.EndFunc();
		}else{
			string strErr	= "[Error][StateManager::EndFunc]登録されていないStateです。";
			Debug.LogError(strErr);
			return;
		}
	}
	public int GetNowState(){
		return nowState;
	}
	
}
