namespace View
{
	/// <summary>
	/// Base of a view that exists once; the view's own constructor is protected.
	/// </summary>
	public abstract class SingleView<T> where T : SingleView<T>
	{
		protected SingleView()
		{
		}
	}
}
