using System.IO;
using UnityEngine;

/// <summary>
/// A character cast in a cut-scene: its model asset (e.g. "CharBattle/Char/ch_0046_a"), its slot
/// (index and kind) and the model object once made or handed over.
/// </summary>
public class AuthCharaData {
	public string Name { get; private set; }
	public int charaId { get; private set; }
	public GameObject Obj { get; private set; }

	// The slot in the cut-scene; the cut-scene art that binds it isn't here.
	private int mIndex;
	private string mKind;

	public AuthCharaData(string name, int index, string kind) {
		Name = name;
		mIndex = index;
		mKind = kind;

		// The id is the digits of the file name. Example: "ch_0046_a" gives 46.
		string digits = string.Empty;
		foreach (char c in Path.GetFileName(name ?? string.Empty)) {
			if (char.IsDigit(c)) {
				digits += c;
			}
		}
		int id = 0;
		int.TryParse(digits, out id);
		charaId = id;
	}

	public void SetCharaObj(GameObject obj) {
		Obj = obj;
	}
}
