/*
 * Holds a news ID and finds its master record by linear search, returning the default when none
 * matches.
 */
using LitJson;

public class NewsInfoData
{
    public int newsInfoId;
	
	public NewsInfoData(int id)
	{
		this.newsInfoId = id;
	}

	public MstNewsInfo GetMstData()
    {
        return CloneMstManager.GetInstance().cloneMstData.mNewsInfo.getList().Find(item => item.newsId == this.newsInfoId);
    }
}
