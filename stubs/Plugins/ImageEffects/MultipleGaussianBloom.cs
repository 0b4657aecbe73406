// Stand-in for the MultipleGaussianBloom camera effect: nothing is drawn.
using UnityEngine;

public class MultipleGaussianBloom : MonoBehaviour
{
}
