// Stand-in for the CRIWARE library initializer component (on the boot scene's CriWareLibraryInitializer object).
using UnityEngine;

public class CriWareInitializer : MonoBehaviour
{
	// There is no CRI library here to start.
	public void Initialize()
	{
	}
}
