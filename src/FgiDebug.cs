using UnityEngine;

/// <summary>
/// FGIのシーン単位でのDebug用コード.
/// </summary>
public class FgiDebug : TitleDebug 
{
	/// <summary>
	/// Adds nothing to TitleDebug.
	/// </summary>
	public FgiDebug() {
	}
}
