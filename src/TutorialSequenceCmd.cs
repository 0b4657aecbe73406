/*
 * Sends the given tutorial number to the server and deserialises the reply with LitJson;
 * getResponseData returns null until ProcessData has run.
 */
using LitJson;

/// <summary>
/// Cmd:チュートリアル進行
/// </summary>
internal class TutorialSequenceCmd : AbstractCmd
{
	TutorialSequenceRequest req;
	TutorialSequenceResponse res;

	public TutorialSequenceCmd(int nowTutNo)
	{
		req = new TutorialSequenceRequest();
		req.nowTutNo = nowTutNo;
	}

	public override RequestData GetRequestData()
	{
		return req;
	}

	public override void ProcessData(string str)
	{
		res = JsonMapper.ToObject<TutorialSequenceResponse> (str);
	}

	public TutorialSequenceResponse getResponseData(){
		return res;
	}
}
