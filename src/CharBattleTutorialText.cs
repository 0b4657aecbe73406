/*
 * Holds the battle tutorial strings in one public array indexed by the No enum; Initialize is
 * empty, so nothing here fills or changes the text.
 */
using UnityEngine;

public class CharBattleTutorialText : ProjectBehaviour {

	/// <summary>
	/// Sized to No.NUM so every enum entry has a slot; read an entry as Text[(int)No.CHAIN_01].
	/// </summary>
	public string[] Text = new string[(int)No.NUM];


	//=============================
	// public
	//=============================

	//初期化
	public override void Initialize() {
	}


	/// <summary>
	/// NUM counts the entries and must stay last; inserting a value shifts the index of every value
	/// after it.
	/// </summary>
	public enum No {
		TITLE_AUTOATTACK,
		AUTOATTACK_01,
		AUTOATTACK_02,
		AUTOATTACK_03,
		AUTOATTACK_04,
		TITLE_ACTIONSKILL,
		ACTIONSKILL_01,
		ACTIONSKILL_02,
		ACTIONSKILL_03,
		ACTIONSKILL_04,
		ACTIONSKILL_05,
		TITLE_SUMMARY1,
		SUMMARY1_01,
		TITLE_CHAIN,
		CHAIN_01,
		CHAIN_02,
		CHAIN_03,
		CHAIN_04,
		CHAIN_05,
		CHAIN_06,
		CHAIN_07,
		CHAIN_08,
		CHAIN_09,
		CHAIN_10,
		TITLE_SOULARTS,
		SOULARTS_01,
		SOULARTS_02,
		SOULARTS_03,
		SOULARTS_04,
		SOULARTS_05,
		SOULARTS_06,
		SOULARTS_07,
		SOULARTS_08,
		SOULARTS_09,
		TITLE_BREAK,
		BREAK_01,
		BREAK_02,
		BREAK_03,
		BREAK_04,
		BREAK_05,
		BREAK_06,
		BREAK_07,
		BREAK_08,
		BREAK_09,
		BREAK_10,
		BREAK_11,
		BREAK_12,

		NUM,
	}
}
