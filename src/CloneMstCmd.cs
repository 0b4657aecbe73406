/*
 * Fetches one master table by id. The request carries the id cast to int, and the reply is mapped
 * as a list of T and handed directly to the constructor's callback. T fixes the row type the JSON
 * is mapped to, so it has to match the table the id selects.
 */
using System;
using System.Collections.Generic;

public class CloneMstCmd<T> : AbstractCmd
{
	public delegate void cbProcessData (Response<T> res);

	private Request 		request;		// リクエスト用パラメータ
	private Response<T> 	response;		// レスポンス用パラメータ

	private cbProcessData mCbProcessData;

	public CloneMstCmd(CloneMstData.ID id, cbProcessData cbProcessData)
	{
		this.mCbProcessData = cbProcessData;
		this.request = new Request(id);
	}

	public override RequestData GetRequestData()
	{
		return this.request;
	}

	public Response<T> GetResponseData()
	{
		return this.response;
	}

	public override void ProcessData(String str)
	{
		this.mCbProcessData (LitJson.JsonMapper.ToObject<Response<T> >(str));
	}

	/**
	 * ServerRequest用Request
	 */
	[Serializable()]
	public class Request : RequestData
	{
		/** 取得する mst のタイプ */
		public int 		mstId;
		public Request(CloneMstData.ID id)
		{
			this.cmd = "clone_mst_request";
			this.mstId = (int)id;
		}
	}
	
	/**
	 * ServerResponse用レスポンス
	 */
	[Serializable()]
	public class Response<T1> : ResponseData
	{
		public List<T1> mstDataList;
	}
}
