/*
 * Command object wrapping a TitleEndRequest; the response string is ignored, and the error,
 * timeout and maintenance callbacks all go through one shared internal handler.
 */
using LitJson;

/// <summary>
/// Cmd:ログイン
/// </summary>
public class TitleEndCmd : AbstractCmd
{
	TitleEndRequest req;

	public TitleEndCmd()
	{
		req = new TitleEndRequest();
	}

	public override RequestData GetRequestData()
	{
		return req;
	}

	public override void ProcessData(string str)
	{
	}

	public override void ErrorProcess()
	{
		this.ErrorProcessInternal();
	}

	public override void TimeoutProcess()
	{
		this.ErrorProcessInternal();
	}

	public override void MainteProcess()
	{
		this.ErrorProcessInternal();
	}

	/*
	 * ErrorProcessInternal
	 */
	private void ErrorProcessInternal()
	{
	}
}
