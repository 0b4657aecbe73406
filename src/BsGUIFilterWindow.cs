/*
 * Runs a popup for the matching filter options: a filter number, a four-digit password and a
 * checkbox for each. Initialize(Callback) must run before anything else, because it caches the
 * inputs and check buttons that every other method uses. SetActive(true) copies the saved option
 * data into the labels and checkboxes and plays the open animation. CloseButton writes the labels
 * and checkbox states back into the option data, saves them and hands the two flags to the
 * callback. ProjectUpdate is polled to deactivate the object once the close animation has
 * finished, and to pad the password.
 */
using UnityEngine;

public class BsGUIFilterWindow : ProjectBehaviour
{
	public delegate void Callback(bool isfilter,bool isPass);

	/// <summary>
	/// Only read when the window opens, where true hides the "Cover" object, so set it before
	/// calling SetActive(true).
	/// </summary>
	public bool IsFilter
	{
		set
		{ 
			isFilter = value;
		}
	}

	private Animation anim;
	/// <summary>
	/// True from the start of the close animation until ProjectUpdate sees it has stopped and
	/// deactivates the object.
	/// </summary>
	private bool isOutAnim;
	private Callback decide;
	private UIInput filterInput;
	private GameObject filterBtnObj;
	private UIInput passwordInput;
	private GameObject passwordBtnObj;
	private bool isFilter;

	/// <summary>
	/// Does nothing and leaves the cached fields null, so the callback overload is the one to use.
	/// </summary>
	public override void Initialize()
	{
	}

	public void Initialize(Callback inDecide)
	{
		ProjectUtil.findObj(transform, "btn_yes").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);

		GameObject filterObj = ProjectUtil.findObj(transform, "Left").gameObject;
		filterInput = filterObj.transform.Find("Btn_num").GetComponent<UIInput>();
		filterBtnObj = filterObj.transform.Find("Btn_filter_check").gameObject;
		filterBtnObj.AddComponent<NGUIOnClick>().add(FilterCheckButton);

		GameObject passwordObj = ProjectUtil.findObj(transform, "Right").gameObject;
		passwordInput = passwordObj.transform.Find("Btn_num").GetComponent<UIInput>();
		passwordBtnObj = passwordObj.transform.Find("Btn_filter_check").gameObject;
		passwordBtnObj.AddComponent<NGUIOnClick>().add(PasswordCheckButton);

		anim = GetComponent<Animation>();
		isOutAnim = false;

		decide = inDecide;
	}

	public void ProjectUpdate()
	{
		//アニメが終了したらウィンドウを閉じる
		if(isOutAnim && anim.isPlaying == false)
		{
			// Passing false for isAnim deactivates the object at once instead of starting the
			// close animation again.
			SetActive(false,false);
			isOutAnim = false;
		}

		//数値が4に満たない場合は4桁になるように先頭に0を入れる
		if(passwordInput.transform.Find("num_filter").GetComponent<UILabel>().text.Length < 4 && !passwordInput.isSelected )
		{
			// Pads a shorter password label with leading zeros, e.g. "7" becomes "0007". Skipped
			// while the field has focus so typing is not disturbed; an empty label becomes "0000".
			int num;
			int.TryParse(passwordInput.transform.Find("num_filter").GetComponent<UILabel>().text, out num);

			passwordInput.transform.Find("num_filter").GetComponent<UILabel>().text = num.ToString("D4");
		}
	}

	public void CloseButton(GameObject obj)
	{
		// Only starts the close animation, so the labels read below are still present.
		SetActive(false);

		// The labels are parsed; an empty field is saved as 0.
		int.TryParse(filterInput.transform.Find("num_filter").GetComponent<UILabel>().text, out DataManager.GetOptionData().matchingFilter.filterNum);
		int.TryParse(passwordInput.transform.Find("num_filter").GetComponent<UILabel>().text, out DataManager.GetOptionData().matchingFilter.passwordNum);
		// A checkbox's state is whether its img_check child is active; no separate field holds it.
		DataManager.GetOptionData().matchingFilter.isFilter = filterBtnObj.transform.Find("img_check").gameObject.activeSelf;
		DataManager.GetOptionData().matchingFilter.isPassword = passwordBtnObj.transform.Find("img_check").gameObject.activeSelf;

		//デリゲート引数に保存したデータを送りつける
		if(decide != null)
		{
			MatchingFilterData filter =  DataManager.GetOptionData().matchingFilter;
			// The callback gets only the two flags, taken from the option data just written.
			decide(filter.isFilter,filter.isPassword);
		}
		SoundManager.Play("srb_se_decide");
		DataManager.SaveOptionData();
	}

	public void FilterCheckButton(GameObject obj)
	{
		//チェックボックス切り替え
		filterBtnObj.transform.Find("img_check").gameObject.SetActive(!filterBtnObj.transform.Find("img_check").gameObject.activeSelf);
		SoundManager.Play("srb_se_click");
	}

	public void PasswordCheckButton(GameObject obj)
	{
		//チェックボックス切り替え
		passwordBtnObj.transform.Find("img_check").gameObject.SetActive(!passwordBtnObj.transform.Find("img_check").gameObject.activeSelf);

		SoundManager.Play("srb_se_click");
	}

	public void SetActive(bool isActive,bool isAnim = true)
	{
		if(isAnim)
		{
			if(isActive)
			{
				this.gameObject.SetActive(true);
				isOutAnim = false;

				anim.Play("cmn_window_open_black");

				SoundManager.Play("srb_se_dialog_disp");

				filterInput.transform.Find("num_filter").GetComponent<UILabel>().text = DataManager.GetOptionData().matchingFilter.filterNum.ToString();
				// The password is shown padded, so 42 becomes "0042", while the filter number is
				// shown as is.
				passwordInput.transform.Find("num_filter").GetComponent<UILabel>().text = DataManager.GetOptionData().matchingFilter.passwordNum.ToString("D4");

				filterBtnObj.transform.Find("img_check").gameObject.SetActive(DataManager.GetOptionData().matchingFilter.isFilter);
				passwordBtnObj.transform.Find("img_check").gameObject.SetActive(DataManager.GetOptionData().matchingFilter.isPassword);

				ProjectUtil.findObj(transform, "Cover").gameObject.SetActive(!isFilter);
			}
			else
			{
				anim.Play("cmn_window_close_black");

				SoundManager.Play("srb_se_dialog_close");

				isOutAnim = true;
			}
		}
		else
		{
			// The isOutAnim flag is left unchanged on this path.
			this.gameObject.SetActive(isActive);
		}
	}
}
