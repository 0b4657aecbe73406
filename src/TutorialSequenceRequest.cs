using LitJson;

/// <summary>
/// リクエスト:チュートリアル進行
/// </summary>
internal class TutorialSequenceRequest : RequestData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TutorialSequenceRequest()
	{
		// The server learns tutorial progress only through this command name.
		cmd = "tutorial_sequence_request";
	}

	// 現在のチュートリアル番号
	public int nowTutNo;
}
