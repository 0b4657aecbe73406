/*
 * Serializable per-character level, experience and skill level, with a field-by-field copy
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class UserMediumData {
	public int				charaId;
	public int				level;
	public int				exp;
	public int				skillLevel;

	public UserMediumData(UserMediumData inData) {
		charaId			= inData.charaId;
		level			= inData.level;
		exp				= inData.exp;
		skillLevel		= inData.skillLevel;
	}

	/// <summary>
	/// Level and exp stay 0, while skillLevel starts at 1.
	/// </summary>
	public UserMediumData(int inId) {
		charaId			= inId;
		skillLevel		= 1;
	}

	public UserMediumData() {}
}
