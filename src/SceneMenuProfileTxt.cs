/*
 * Handles the profile text-entry window for either the user name or the comment. ChangeInputField
 * reads InputKind, so set the kind first; it shows the matching input, writes title and hint
 * labels, and seeds both the field and Txt from stored user data. While the window is active,
 * Update copies the focused field's value into Txt each frame.
 */
using UnityEngine;

/*
	プロフィールのテキスト入力処理
*/
public class SceneMenuProfileTxt : ProjectBehaviour {

	public enum INPUT_KIND {
		USERNAME = 0,
		COMMENT = 1,
		MAX
	}

	[SerializeField]
	GameObject mWindow;

	[SerializeField]
	private UIInput mInputName;
	[SerializeField]
	private UIInput mInputComment;

	[SerializeField]
	UILabel m_txtInfo02;
	[SerializeField]
	UILabel m_txtInfo01;

	INPUT_KIND m_kind;
	string m_txt;

	public INPUT_KIND InputKind{
		get {
			return m_kind;
		}
		set {
			m_kind = value;
		}
	}

	public string Txt{
		get {
			return m_txt;
		}
	}


	/*
		初期化
	*/
	public override void Initialize(){
		
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if( mWindow.activeSelf ){
			switch(m_kind){
				case INPUT_KIND.USERNAME:
					// Txt updates only while the field has focus, so it keeps the last value typed
					// once focus leaves.
					if( mInputName.isSelected ){
						m_txt = mInputName.value;					
					}
					break;
				case INPUT_KIND.COMMENT:
					if( mInputComment.isSelected ){
						m_txt = mInputComment.value;					
					}
					break;
			}
		}
	}

	public void ChangeInputField(){
		// MAX falls through both cases and changes nothing.
		switch(m_kind){
			case INPUT_KIND.USERNAME:{
					mInputName.gameObject.SetActive(true);			
					mInputComment.gameObject.SetActive(false);	
					ProjectUtil.findObj(mWindow.transform, "txt_title").GetComponent<UILabel>().text = "名前変更";		
					m_txtInfo01.text = "名前を入力してください。";		
					m_txtInfo02.text = "全角10文字以内で入力してください。";		
					// The chained assignment seeds Txt too, so reading it before any typing
					// returns the stored name.
					mInputName.value = m_txt = DataManager.GetUserData().name;
				}break;
			case INPUT_KIND.COMMENT:{
					mInputName.gameObject.SetActive(false);			
					mInputComment.gameObject.SetActive(true);	
					ProjectUtil.findObj(mWindow.transform, "txt_title").GetComponent<UILabel>().text = "コメント変更";		
					m_txtInfo01.text = "コメントを入力してください。";		
					m_txtInfo02.text = "全角30文字以内で入力してください。";		
					mInputComment.value = m_txt = DataManager.GetUserData().comment;
				}break;
		}
	}

}
