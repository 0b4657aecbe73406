/*
 * Hooks a UIButton, if the object has one, so each click shares the stored score unless a
 * connection is already in progress.
 */
using UnityEngine;

public class BattleResultSns : ShareSocial
{
	private bool  isProve;
	private long  score;

	public BattleResultSns(){}

	public bool InProcess
	{
		get{ return IsConnect; }
	}

	public void Initialize( bool inProve, long inScore )
	{
		Initialize();
		isProve = inProve;
		score = inScore;
		
		UIButton button = GetComponent<UIButton>();
		if( button != null  )	
		{
			EventDelegate.Add(button.onClick, ClickButton);
		}
	}

	//ボタンクリック時の通知
	private void ClickButton()
	{
		if( IsConnect == true )
		{
			return;
		}

		// The scene value is 3 when isProve is set, otherwise 2, and the long score is cast to
		// int.
		ShareTwitter((SELECT_SCENE)(isProve?3:2), (int)score);
	}
}
