/*
 * Defines a command whose request carries only its command name; ProcessData parses the reply into
 * a response object but uses it no further and calls no callback.
 */
using UnityEngine;
using System;
using LitJson;
public class CbStartCmnd : AbstractCmd
{
	public CbStartCmnd() : base()
	{
	}
	public override RequestData GetRequestData()
    {
		CbStartRequest req = new CbStartRequest();
		return req;
	}
	public override void ProcessData(String str)
    {
		CbStartResponse res = JsonMapper.ToObject<CbStartResponse>(str);
	}
}

public class CbStartRequest : RequestData
{
	public CbStartRequest()
    {
		cmd = "cb_start_request";
	}
}

public class CbStartResponse : ResponseData
{
	public CbStartResponse() : base() { }
}
