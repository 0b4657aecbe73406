/*
 * Fills one nickname entry from a NicknameUserData. SetTitleData writes the release state,
 * condition text, progress gauge, New flag and the title display. A click sets isClick only once
 * the entry is released. Kinds 1 and 2 use the small label title; other kinds use the large
 * ControlUserTitle one, and each path hides the other size.
 */
using UnityEngine;

/*
	称号ボタン処理
*/
public class SceneMenuTitleBox : ProjectBehaviour {
	[SerializeField]
	private GameObject mThisObj;

	public bool isClick;

	public int thisNicknameId;

	public override void Initialize(){
	}

	// Use this for initialization
	void Start () {
		mThisObj.transform.Find("menu_light").gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	}

	/**
	 * ニックネームデータのセット
	 */
	public void SetTitleData(NicknameUserData data)
	{
		ProtocolMstNicknameData mst = data.getMstData();

		// With no master data the method returns before touching any object, so thisNicknameId and
		// all labels keep their earlier values.
		if( mst == null ) return;

		thisNicknameId = mst.nicknameId;

		// 解放されているか
		mThisObj.transform.Find("window_disable").gameObject.SetActive(!data.isRelease);
		// ネームバナー／解放条件文
		mThisObj.transform.Find("txt_Requirement_title").Find("txt_Requirement").GetComponent<UILabel>().text = mst.releaseTermsStr;

		// The clear marker shows only for released entries, the reverse of window_disable above.
		mThisObj.transform.Find("txt_rate_title").Find("rate_gage_clear").gameObject.SetActive(data.isRelease);
		// 解放状況
		mThisObj.transform.Find("txt_rate_title").Find("rate_gage_number").GetComponent<UILabel>().text = "(" + data.progressString + ")";
		// ゲージ量
		mThisObj.transform.Find("txt_rate_title").Find("rate_gage_meter").GetComponent<UISprite>().fillAmount = data.progressRatio;
		
		// Newフラグ
		mThisObj.transform.Find("img_New").gameObject.SetActive(data.isDispNew);

		Transform title;

		// 称号
		if( mst.kind == 1 || mst.kind == 2 ){
			//小サイズ
			title = mThisObj.transform.Find("UserTitle").Find("UserTitle_mini");
			title.gameObject.SetActive(true);
			title.Find("txt_Usertitle").GetComponent<UILabel>().text = mst.nicknameStr;
			//無効かどうか
			title.Find("UserTitle_disable").gameObject.SetActive(!data.isRelease);
			//大サイズ
			mThisObj.transform.Find("UserTitle").Find("UserTitle").gameObject.SetActive(false);
		}else{
			title = mThisObj.transform.Find("UserTitle").Find("UserTitle");
			//ニックネーム有効化
			title.gameObject.SetActive(true);
			// The disabled effect flag mirrors the release state and is set before the nickname
			// id.
			if (!data.isRelease) {
				title.GetComponent<ControlUserTitle>().mEffDisable = true;
			} else {
				title.GetComponent<ControlUserTitle>().mEffDisable = false;
			}
			// This path passes data.nicknameId, not the master's id stored in thisNicknameId.
			title.GetComponent<ControlUserTitle>().SetNickNameID(0,0,data.nicknameId);

			//無効かどうか
			title.Find("UserTitle_disable").gameObject.SetActive(!data.isRelease);
			//小サイズ
			mThisObj.transform.Find("UserTitle").Find("UserTitle_mini").gameObject.SetActive(false);
		}

	}

	private void OnClick() {
		// window_disable is active exactly when the entry is unreleased, so clicks on locked
		// entries leave isClick unchanged; nothing here resets it to false.
		if( !mThisObj.transform.Find("window_disable").gameObject.activeSelf ){
			isClick = true;
		}
	}
}
