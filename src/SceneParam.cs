/*
 * Declares an empty scene parameter class holding no data.
 */
using UnityEngine;


public class SceneParam {
}
