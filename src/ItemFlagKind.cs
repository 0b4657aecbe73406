/// <summary>
/// Holds a single flag kind, SCENE_ITEM_VIEW, at value 0.
/// </summary>
public enum ItemFlagKind
{
	SCENE_ITEM_VIEW = 0,
}
