namespace AnimationOrTween
{
	/// <summary>
	/// Activation type for tween functionality.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants narrow OnHover, OnPress, OnActivate and OnSelect to one
		/// state each.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	} 
}
