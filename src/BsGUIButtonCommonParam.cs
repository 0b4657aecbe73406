using UnityEngine;

// ボタンに共通して持たせるもの.
public class BsGUIButtonCommonParam : MonoBehaviour
{
	// 生成に必要
	public int id;
	// 生成に必要
	public string str;
	// 挑戦券人数込みで足りるか
	public bool check;

}
