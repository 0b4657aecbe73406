namespace AnimationOrTween
{
	// Defines what happens when the object in question gets enabled
	public enum EnableCondition
	{
		/// <summary>
		/// Explicit values 0 to 2; reordering would change any stored integers.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
