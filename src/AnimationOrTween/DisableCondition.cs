namespace AnimationOrTween
{
	// Defines what happens when the tweens' direction reaches the specified value
	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction (-1 reverse, 1 forward), so a direction can be compared directly
		/// against this.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
