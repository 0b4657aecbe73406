/// <summary>
/// Filter and password settings as numbers with on/off flags; Initialize sets all to zero or false.
/// </summary>
public struct MatchingFilterData
{
	public int filterNum;
	public bool isFilter;
	public int passwordNum;
	public bool isPassword;

	public void Initialize()
    {
		filterNum = 0;
		isFilter = false;
		passwordNum = 0;
		isPassword = false;
	}
}
