namespace CommonDefine
{
	/// <summary>
	/// 街の季節. Season index of SceneCity.getSeason() (the order of SceneCity.FieldSeason).
	/// </summary>
	public enum CitySkinId
	{
		WINTER = 3,
	}
}
