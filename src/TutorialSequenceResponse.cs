/// <summary>
/// レスポンス:チュートリアル進行
/// </summary>
internal class TutorialSequenceResponse : ResponseData
{
	/// <summary>
	/// The reply carries no fields of its own beyond ResponseData.
	/// </summary>
	public TutorialSequenceResponse() {
	}
}
