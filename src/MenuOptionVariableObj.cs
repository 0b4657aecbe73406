/*
 * A numeric stepper: the left and right buttons move an integer down or up by one inside a min and
 * max range, and a label shows the value. Each button is hidden once the value reaches its end of
 * the range. Initialize must run first, because it looks up the widgets and clears the callback.
 * So CbChangeValFunc has to be assigned after Initialize. The callback runs after each button
 * click, but not after a direct SetVal call.
 */
using UnityEngine;


public class MenuOptionVariableObj : ProjectBehaviour
{
	private UIButton btnLeft;
	private UIButton btnRight;
	private UILabel valText;
	
	private int val   = 0;
	private int valMin  = 0;
	private int valMax  = 0;
	
	public int Val { get { return val; } }
	
	public delegate void CbChangeVal(int inVal);
	
	private CbChangeVal cbChangeValFunc = null;
	public CbChangeVal CbChangeValFunc { set { cbChangeValFunc = value; } }
	
	public override void Initialize()
	{
		btnLeft = ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_01");
		btnRight = ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_02");
		valText = ProjectUtil.GetComponentFromObj<UILabel>(transform.Find("num"), "txt");
		EventDelegate.Add(btnLeft.onClick, ClickLeft);
		EventDelegate.Add(btnRight.onClick, ClickRight);
		
		cbChangeValFunc = null;
	}
	
	/// <summary>
	/// A negative inMin or inMax keeps the previous bound and leaves that button's visibility
	/// alone. Visibility is tested against inVal before clamping, so SetVal(5, 0, 5) hides the
	/// right button.
	/// </summary>
	public void SetVal(int inVal, int inMin = -1, int inMax = -1)
	{
		if (inMin >= 0)
		{
			valMin = inMin;
			btnLeft.gameObject.SetActive(inVal == inMin ? false : true);
		}
		if (inMax >= 0)
		{
			valMax = inMax;
			btnRight.gameObject.SetActive(inVal == inMax ? false : true);
		}
		
		val = Mathf.Clamp(inVal, valMin, valMax);
		valText.text = val.ToString();
	}
	
	private void ClickLeft()
	{
		// SetVal without bounds does not touch visibility, so the buttons are shown or hidden here
		// instead.
		SetVal(val - 1);
		if (val == valMin)
		{
			btnLeft.gameObject.SetActive(false);
		}
		else
		{
			btnRight.gameObject.SetActive(true);
		}
		if (cbChangeValFunc != null)
		{
			cbChangeValFunc(val);
		}
	}
	private void ClickRight()
	{
		SetVal(val + 1);
		if (val == valMax)
		{
			btnRight.gameObject.SetActive(false);
		}
		else
		{
			btnLeft.gameObject.SetActive(true);
		}
		if (cbChangeValFunc != null)
		{
			cbChangeValFunc(val);
		}
	}
}
