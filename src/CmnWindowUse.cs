/*
 * Shows a confirm dialog for using an item, with the count before and after use, and reports the
 * answer through mClickYesFlag, mClickNoFlag and CmnWindow's mWindowUseStep. SetUseItemInfo fills
 * in the icon and labels and stores the item id and use count for later. In stamina mode
 * (mIsStamina), Yes starts a request that Update drives one phase per frame: it calls
 * DataManager.RecoveryStamina, checks DataManager.IsUpdating, then closes the window. Otherwise
 * Yes and No only set the step to FINISH while it is LIVE. Update also treats a CmnWindow close as
 * No.
 */
using UnityEngine;


public class CmnWindowUse : ProjectBehaviour {

	[SerializeField] private UISprite mItemIcon = null;

	[SerializeField] private UILabel mNumBefore = null;
	[SerializeField] private UILabel mNumAfter = null;
	[SerializeField] private UIButton mYesBtn = null;
	[SerializeField] private UIButton mNoBtn = null;
	
	public bool mClickYesFlag;
	public bool mClickNoFlag;
    public bool mIsStamina;

    /// <summary>
    /// Gates the phase sequence in Update; ClickYes sets it in stamina mode and phase 2 clears it.
    /// </summary>
    bool isRequest = false;

    /// <summary>
    /// Phase 0 sends the recovery, phase 1 checks DataManager, phase 2 closes; ClickYes resets it
    /// to 0.
    /// </summary>
    int mConnectPhase = 0;
    int staminaItemId;
    public UserData.StaminaInfoType staminaInfoType;
    int staminaUseNum;

    public override void Initialize()
    {
        
    }
    // デリゲート登録.
	void Start () {
		EventDelegate.Add(mYesBtn.onClick, new EventDelegate.Callback(ClickYes));
		EventDelegate.Add(mNoBtn.onClick, new EventDelegate.Callback(ClickNo));
		
		mClickYesFlag = false;
		mClickNoFlag = false;
	}
	
	void Update () {
       if(isRequest){
           switch (mConnectPhase)
           {
               case 0:
                   // Passed to RecoveryStamina; it is false only for the three item ids listed
                   // below.
                   bool addFlag = true;
                   if (staminaItemId == 20002 || staminaItemId == 20006
                       || staminaItemId == 20005 )
                   {
                       addFlag = false;
                   }

                   DataManager.RecoveryStamina(addFlag, staminaItemId, staminaInfoType, staminaUseNum);
                   mConnectPhase++;
                   break;

               case 1:
                   if (!DataManager.IsUpdating())
                   {
                       mClickYesFlag = true;
                       CmnWindow.GetInstance().mWindowUseStep = CmnWindow.INFO_OPEN_STEP.FINISH;
                       SoundManager.Play("srb_se_decide");
                   }
                   mConnectPhase++;
                   break;

               // Runs one frame after phase 1. mConnectPhase then goes past 2, and the default
               // case ignores it from then on.
               case 2:
                   CloseWindow();
                   isRequest = false;
                   mConnectPhase++;
                   break;
               default:
                   break;
           }
       }
        
		// Runs every frame, even during a stamina request; ClickNo acts only while the step is
		// LIVE, so after FINISH this does nothing.
		if (CmnWindow.GetInstance().isClose()) {
			ClickNo();
		}
	}
	
	public void SetUseItemInfo(int id, int beforeNum, int useNum) {

		ItemIcon.setItemIcon(mItemIcon.transform, ItemUtil.GetItemModel(id));
        staminaItemId = id;
        staminaUseNum = useNum;
		mNumBefore.text = beforeNum.ToString() + ItemDef.ItemId2UnitString(id);
		// No clamping is applied: beforeNum 5 and useNum 2 show "3" plus the unit string, and a
		// use count above the stock shows a negative number.
		int afterNum = beforeNum - useNum;
		mNumAfter.text = afterNum.ToString() + ItemDef.ItemId2UnitString(id);
	}
	
	public void CloseWindow() {
       		CmnWindow.GetInstance().mWindowUseStep = CmnWindow.INFO_OPEN_STEP.FINISH;
	}
	
	void ClickYes() {
        if (mIsStamina)
        {
            // Ignores repeated taps so the request starts only once; in this branch the LIVE step
            // check is not made.
            if (mClickYesFlag) return;
            isRequest = true;
            mConnectPhase = 0;
            mClickYesFlag = true;
            SoundManager.Play("srb_se_decide");
        }
        else if (CmnWindow.GetInstance().mWindowUseStep == CmnWindow.INFO_OPEN_STEP.LIVE)
        {
            mClickYesFlag = true;
		    CmnWindow.GetInstance().mWindowUseStep = CmnWindow.INFO_OPEN_STEP.FINISH;

            SoundManager.Play("srb_se_decide");
        }
	}

	void ClickNo() {
		// Only a LIVE window accepts cancel, so the cancel sound and flag happen at most once per
		// opening.
		if (CmnWindow.GetInstance().mWindowUseStep == CmnWindow.INFO_OPEN_STEP.LIVE) {
			mClickNoFlag = true;
			CmnWindow.GetInstance().mWindowUseStep = CmnWindow.INFO_OPEN_STEP.FINISH;
		
			SoundManager.Play("srb_se_cancel");
		}
	}


}
