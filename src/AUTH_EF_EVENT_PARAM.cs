using UnityEngine;

/// <summary>
/// イベントパラメーター
/// </summary>
public enum AUTH_EF_EVENT_PARAM
{
	/// <summary>
	/// The values are explicit, so reordering the members does not change their numbers.
	/// </summary>
	EFFECT = 0,
	INDEX = 1,
	CTRL = 2,

	START = 3,
	END = 4,
}
