using UnityEngine;

/// <summary>
/// The quest selector's top page (mode select), shown in the MODE_SELECT phase. IsJumpRequest asks
/// the selector to leave for the board-game event.
/// </summary>
public class BsGUIModeSelect : ProjectBehaviour
{
	BsPhaseManager phaseManager;

	// アニメーション
	Animation anim;
	bool isOutAnim;

	bool isJumpRequest;

	public bool IsJumpRequest
	{
		get { return isJumpRequest; }
		set { isJumpRequest = value; }
	}

	//--------------------------------------------
	// 初期化
	//--------------------------------------------
	public override void Initialize()
	{
		// 何もしない
	}

	public void Initialize(BsPhaseManager inPhaseManager)
	{
		phaseManager = inPhaseManager;
		isJumpRequest = false;

		// The page starts hidden; the MODE_SELECT phase shows it.
		gameObject.SetActive(false);

		anim = GetComponent<Animation>();
		isOutAnim = false;
	}

	//------------------------------------------------------------
	// プロジェクト固有の時間変化による更新
	//------------------------------------------------------------
	public void ProjectUpdate()
	{
		// 移動アニメーションが終了していたら非表示
		if (isOutAnim && !anim.isPlaying) {
			SetActive(false, false);
			isOutAnim = false;
		}
	}

	public void SetActive(bool isActive, bool isAnim = true)
	{
		if (isAnim) {
			if (isActive) {
				gameObject.SetActive(true);
				anim.Play("Sq_Cmn_in");
				isOutAnim = false;
			}
			else {
				// Stays shown until ProjectUpdate sees the out-animation end.
				anim.Play("Sq_Cmn_out");
				isOutAnim = true;
			}
		}
		else {
			gameObject.SetActive(isActive);
		}
	}
}
