/*
 * Once an AuthManager instance exists, draws a debug button near the top right showing
 * AuthManager's frame info; each click flips its text between black and white. DebugAuthData and
 * its two serializable classes hold inspector-editable lists of names, indices and kinds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuthTestInfo : MonoBehaviour
{

    bool isBlack;

    void OnGUI()
    {
		if (AuthManager.GetInstance() == null)
		{
			return;
		}
        GUIStyleState normalGUISytle = new GUIStyleState();
        GUIStyle buttonStyle = new GUIStyle();
        normalGUISytle.textColor = isBlack ? Color.black : Color.white;
        buttonStyle.normal = normalGUISytle;

        if (GUI.Button(new Rect(Screen.width - 60, 20, 100, 20), AuthManager.GetFrameInfo(), buttonStyle))
        {
            isBlack = !isBlack;
        }
    }
}
public class DebugAuthData : MonoBehaviour
{
    public DebugAuthMainData[] DebugAuthMain;
}
[System.Serializable]
public class DebugAuthMainData
{
    public string AuthName;

    public DebugAuthCharaData[] DebugAuthCharaData;
}
[System.Serializable]
public class DebugAuthCharaData
{
    public string CharaName;
    public int index;
    public string CharaKind;
}
