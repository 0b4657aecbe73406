public class ProtocolChapterInfo {
	/// <summary>
	/// Member names must match the JSON keys for LitJson to fill them.
	/// </summary>
	public int    chapterId;
	public long   endTime;
}
