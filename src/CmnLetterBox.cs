using UnityEngine;

/// <summary>
/// Marks the letter box object (black bars around the 16:9 area and the fade texture) that
/// SceneManager loads at boot; the bars are art and it has nothing to compute.
/// </summary>
public class CmnLetterBox : MonoBehaviour
{
}
