// Stand-in for the Standard Assets blur camera effect (UnityStandardAssets.ImageEffects.Blur): nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : MonoBehaviour
	{
	}
}
