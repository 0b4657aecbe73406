/*
 * Shows a window of five battle options, each a pair of off/on toggles, and writes the choices
 * into the shared option data. Initialize wires the toggles and the close button, and must run
 * before anything else uses btnList or anim. ClickButton works out which toggle was hit and passes
 * it to ChangeParam, which updates the data and redraws that toggle pair. SetActive opens or
 * closes the window and, on opening, re-syncs every toggle from stored data. CloseButton saves the
 * data before closing, and ProjectUpdate finishes an animated close.
 */
using UnityEngine;

public class BsGUIOptionWindow : ProjectBehaviour {
	/// <summary>
	/// Indexed [row][0] for the off toggle and [row][1] for the on toggle, with five rows built in
	/// Initialize.
	/// </summary>
	private NGUIToggle[][] btnList;
	
	private Animation anim;
	/// <summary>
	/// Set while the close animation plays, so ProjectUpdate can deactivate the object once the
	/// animation stops.
	/// </summary>
	private bool isOutAnim;
	
	
	/// <summary>
	/// Returns true only when the stored value actually changes, so ClickButton plays its sound
	/// only then; the toggle pair is redrawn either way. Rows 3 and 4 are stored inverted: for row
	/// 3 the on toggle (isCheck true) sets skipSoulArtsAuth to false, and isUpdate is true only if
	/// the old value was true.
	/// </summary>
	private bool ChangeParam( int index, bool isCheck )
	{
		bool isUpdate = false;
		switch( index )
		{
		case 0:
			isUpdate = DataManager.GetOptionData().battleOption.autoBattle != isCheck;
			DataManager.GetOptionData().battleOption.autoBattle = isCheck;
			break;
		case 1:
			isUpdate = DataManager.GetOptionData().battleOption.autoSoulArts != isCheck;
			DataManager.GetOptionData().battleOption.autoSoulArts = isCheck;
			break;
		case 2:
			isUpdate = DataManager.GetOptionData().battleOption.battleSpeedUp != isCheck;
			DataManager.GetOptionData().battleOption.battleSpeedUp = isCheck;
			break;
		case 3:
			isUpdate = DataManager.GetOptionData().battleOption.skipSoulArtsAuth == isCheck;
			DataManager.GetOptionData().battleOption.skipSoulArtsAuth = !isCheck;
			break;
		case 4:
			isUpdate = DataManager.GetOptionData().battleOption.disableActionSkillCamera == isCheck;
			DataManager.GetOptionData().battleOption.disableActionSkillCamera = !isCheck;
			break;
		}

		btnList[index][0].set( !isCheck );
		btnList[index][1].set( isCheck );

		return isUpdate;
	}

	public override void Initialize()
	{
		btnList = new NGUIToggle[5][];
		for( int i = 0; i < btnList.Length; i++ )
		{
			btnList[i] = new NGUIToggle[2];
			// Rows are found by two-digit names, so row 0 is "01" and row 4 is "05".
			GameObject obj = ProjectUtil.findObj(transform, (i+1).ToString("D2")).gameObject;
			
			btnList[i][0] = obj.transform.Find("Btn_off").gameObject.AddComponent<NGUIToggle>();
			btnList[i][0].gameObject.AddComponent<NGUIOnClick>().add(ClickButton);
			// Ids encode row*10 plus 0 for off and 1 for on, so row 2 gives 20 and 21.
			btnList[i][0].gameObject.AddComponent<BsGUIButtonCommonParam>().id = i * 10;
			
			btnList[i][1] = obj.transform.Find("Btn_on").gameObject.AddComponent<NGUIToggle>();
			btnList[i][1].gameObject.AddComponent<NGUIOnClick>().add(ClickButton);
			btnList[i][1].gameObject.AddComponent<BsGUIButtonCommonParam>().id = i * 10 + 1;
		}
		
		ProjectUtil.findObj(transform, "btn_yes").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);
		
		anim = GetComponent<Animation>();
		isOutAnim = false;
	}
	
	public void ProjectUpdate() {
		if( isOutAnim && !anim.isPlaying )
		{
			SetActive(false, false);
			isOutAnim = false;
		}
	}
	
	public void ClickButton( GameObject obj )
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		
		// Decodes the id set in Initialize: 31 gives row 31/10 = 3 and 31%2 = 1, so the on toggle.
		// The %2 test works because row*10 is always even.
		if( ChangeParam( param.id/10, param.id%2==1 ) )
		{
			SoundManager.Play("srb_se_click");
		}
	}
	
	public void CloseButton( GameObject obj )
	{
		// Saves before the close animation starts, so the stored options already hold the chosen
		// values.
		DataManager.SaveOptionData();
		SetActive(false);
		SoundManager.Play("srb_se_decide");
	}
	
	public void SetActive( bool isActive, bool isAnim = true )
	{
		if( isAnim )
		{
			if( isActive ) {
				gameObject.SetActive(true);
				isOutAnim = false;
				
				anim.Play ("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				
			}
			else {
				
				anim.Play ("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close");
				isOutAnim = true;
			}
		}
		else
		{
			isOutAnim = false;
			gameObject.SetActive(isActive);
		}
		
		// Feeds the stored values back through ChangeParam so the toggles match the data. Rows 3
		// and 4 pass the negated value to undo their inverted storage. The returned flags are
		// ignored because no value changes.
		if( isActive )
		{
			ChangeParam( 0, DataManager.GetOptionData().battleOption.autoBattle );
			ChangeParam( 1, DataManager.GetOptionData().battleOption.autoSoulArts );
			ChangeParam( 2, DataManager.GetOptionData().battleOption.battleSpeedUp );
			ChangeParam( 3, !DataManager.GetOptionData().battleOption.skipSoulArtsAuth );
			ChangeParam( 4, !DataManager.GetOptionData().battleOption.disableActionSkillCamera );
		}
	}
}
