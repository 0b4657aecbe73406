/*
 * Sends a parameterless request under the command name time_config_request. Each GetRequestData
 * call builds a new request object.
 */
using UnityEngine;
using LitJson;

/// このゲームのコマンドは
/// Request生成は実装先で行う方が都合がいいため、AbstractCmdの関数をオーバーライドしています
public class GachaStartCmd : AbstractCmd
{
	public GachaStartCmd()
	{
	}

	public override RequestData GetRequestData() 
	{
		return new NoParameterRequest("time_config_request");
	}

	public override void ProcessData(string str)
	{
	}
}
