/*
 * Keeps a scenario's data on a component: sheet rows, character entries, a title and lists of
 * animation, window, effect, stage, sky and cue settings. Its Initialize does nothing. WaitParam
 * separately records what a running scenario is waiting for.
 */
using UnityEngine;
using System.Collections.Generic;

public struct WaitParam{
	// 1つでも命令されていたら、全て消化されるまで待つ
	// 全部終わった時点で全て命令を破棄する
	public ScenarioConstans.ORDER_TYEP type;
	//入力待ち（左クリック押されるまで待つ）
	public bool isWaitInput;
	//テキスト表示完了待ち（テキストの文字送りが終わるまで待つ）
	public bool isWaitDispText;
	//指定した時間だけ待つ（時間が過ぎたら終わり）
	public float waitTime;
	//指定待ち（カーソルで分岐）
	public int[] jumpRows;
	public string[] jumpText;


	// 待ちパラメータ初期化
	public void ResetParam(){
		// LABEL is the neutral type after a reset.
		type = ScenarioConstans.ORDER_TYEP.LABEL;
		isWaitInput = false;
		isWaitDispText = false;
		waitTime = 0;
		if (this.jumpRows == null) {
			this.jumpRows = new int[3];
			this.jumpText = new string[3];	// 選択肢 1 2　＋　キャンセル
		} else {
			for (int i = 0; i <  this.jumpRows.Length; ++i) {
				this.jumpRows[i] = -1;
				this.jumpText[i] = string.Empty;
			}
		}
	}

	// 何か待つものがあるかどうか
	public bool IsAnyWait(){
		bool isWait = false;
		isWait |= isWaitInput;
		isWait |= isWaitDispText;
		isWait |= waitTime > 0;
		return isWait;
	}
}

public class ScenarioData : ProjectBehaviour {

	// Excelのデータ
	public List<ScenarioSheetData>	seatDatas;

	// ビルド時に生成する キャラ情報
	public List<ScenarioCharData>	charDatas;

	public string titleName = "DummyTitle";

	public List<ScenarioConstans.ALL_ANIME_TYPE> allAnimeList;
	public List<ScenarioConstans.WINDOW_TYPE> windowList;
	public List<ScenarioConstans.ALL_OVER_EFFECT_TYPE> allEffectList;
	public List<ScenarioConstans.BG_ADD_EFFECT_TYPE> bgEffectList;

	//SA演出用データ
	public List<ScenarioConstans.AUTH_STAGE_TYPE> authStageList;
	public List<ScenarioConstans.AUTH_SKY_TYPE> authSkyList;
	public List<int> authCueList;

	//BGSE管理
	public bool			ImpossibleSkip;
	public List<string> cueSheetList;
 
	public override void Initialize() {

	}

}
