// Stand-in for the DebugCamera component the test scenes look up on the main camera.
using UnityEngine;

public class DebugCamera : MonoBehaviour
{
}
