// Stand-in for NGUI's TypewriterEffect: active while its label's text would still be typing (charsPerSecond, engine time); the text itself is left whole.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	bool mActive = false;
	float mTyped = 0f;

	public bool isActive { get { return mActive; } }

	void OnEnable()
	{
		ResetToBeginning();
	}

	void Update()
	{
		if (!mActive) return;
		mTyped += charsPerSecond * Time.deltaTime;
		UILabel label = GetComponent<UILabel>();
		if (label == null || mTyped >= label.text.Length) mActive = false;
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mTyped = 0f;
	}

	public void Finish()
	{
		mActive = false;
	}
}
