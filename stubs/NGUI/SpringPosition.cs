// Stand-in for NGUI's SpringPosition (springs an object to a position); src only removes it, so it holds nothing.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
