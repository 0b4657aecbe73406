	/// <summary>
	/// フェイズ制御クラス
	/// </summary>
	public class SuPhaseManager
	{
		// 現在のフェイズ
		private SuConstans.SU_PHASE nowPhase;
		public SuConstans.SU_PHASE NowPhase { get{ return nowPhase;} }
		
		// 1つ前のフェイズ
		private SuConstans.SU_PHASE oldPhase;
		/// <summary>
		/// Changed only by RequestPhaseJump, so direct END assignments leave it as it was.
		/// </summary>
		public SuConstans.SU_PHASE OldPhase { get {return oldPhase;} }
		
		// GUIマネージャ
		private SuGUIManager guiManager;
		
		// 次
		private CmnMenu.MENU nextScene;
		public CmnMenu.MENU NextScene{ get{ return nextScene;} }

		public SuPhaseManager()
		{
		}
		
		/// <summary>
		/// 初期化処理。
		/// </summary>
		public void Initialize( SuGUIManager inGuiManager )
		{
			// Both phases start at START, and nextScene defaults to QUEST.
			nowPhase = SuConstans.SU_PHASE.START;
			oldPhase = SuConstans.SU_PHASE.START;
			guiManager = inGuiManager;

			nextScene = CmnMenu.MENU.QUEST;
		}
		
		/// <summary>
		/// フェイズジャンプ要求
		/// </summary>
		private void RequestPhaseJump(SuConstans.SU_PHASE inPhase)
		{
			// A jump to the current phase does nothing, leaving oldPhase and the GUI untouched.
			if(nowPhase == inPhase) return;
			
			// Only MAIN and CHAPTER_LIST own GUI parts; the old part is hidden before nowPhase
			// changes and the new one shown after, so switching between them never leaves both
			// visible.
			oldPhase = nowPhase;
			
			// フェイズ終了処理
			switch(nowPhase){
			case SuConstans.SU_PHASE.MAIN:
				guiManager.GetModeSelectIncetance().SetActive(false, false);
				break;
			case SuConstans.SU_PHASE.CHAPTER_LIST:
				guiManager.GetChapterListIncetance().SetActive(false);
				break;
			}
			
			nowPhase = inPhase;
			
			// フェイズ開始処理
			switch(nowPhase){
			case SuConstans.SU_PHASE.MAIN:
				guiManager.GetModeSelectIncetance().SetActive(true, false);
				break;
			case SuConstans.SU_PHASE.CHAPTER_LIST:
				guiManager.GetChapterListIncetance().SetActive(true);
				break;
			}
		}

		public void StartMain()
		{
			RequestPhaseJump(SuConstans.SU_PHASE.MAIN);
		}

		public void EndMain()
		{
			nextScene		= CmnMenu.MENU.SUGOROKU;
			// Sets END directly instead of through RequestPhaseJump, so oldPhase and GUI
			// visibility stay unchanged; SceneSugoroku sees END and leaves with nextScene
			// SUGOROKU.
			nowPhase = SuConstans.SU_PHASE.END;
		}

		public void StartChapterList()
		{
			RequestPhaseJump(SuConstans.SU_PHASE.CHAPTER_LIST);
		}

		public void FinishAllPhase()
		{
			// Going through RequestPhaseJump hides the current phase's GUI and records oldPhase,
			// but keeps whatever nextScene was last set.
			RequestPhaseJump(SuConstans.SU_PHASE.END);
		}

		public void ReturnPhase()
		{
			// From MAIN or CHAPTER_LIST the return button sets END with nextScene QUEST; START and
			// END ignore it.
			switch(nowPhase)
			{
			case SuConstans.SU_PHASE.START:
				break;

			case SuConstans.SU_PHASE.MAIN:
				nextScene	= CmnMenu.MENU.QUEST;
				nowPhase = SuConstans.SU_PHASE.END;
				break;

			case SuConstans.SU_PHASE.CHAPTER_LIST:
				nextScene	= CmnMenu.MENU.QUEST;
				nowPhase = SuConstans.SU_PHASE.END;
				break;

			case SuConstans.SU_PHASE.END:
				break;
			}
		}

		public SuGuiWindow GetSuGuiWindow()
		{
			SuGuiWindow	sugui	= guiManager.GetSuGuiWindowIncetance();
			
			return sugui;
		}


	}
