// Stand-in for NGUI's UIPlaySound (a sound on a button's event); inert: no audio here.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
}
