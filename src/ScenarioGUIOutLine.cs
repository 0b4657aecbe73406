/*
 * Drives the story-outline dialog, which shows a title and wrapped story text. The dialog is
 * hidden by moving it off-screen rather than by deactivating it. Its Next button sets a skip flag
 * that callers read through IsSkip. Its Cancel button hides the dialog. Its text-mode button asks
 * ScenarioManager to build a skip log, opens the log window at the returned index, and then hides
 * the dialog. SetText re-wraps the text with the label's own wrapping. When a wrapped line would
 * start with a character from the forbidden list, the character before it moves down to that line,
 * and the loop repeats until wrapping the text changes nothing.
 */
using UnityEngine;

public class ScenarioGUIOutLine : ProjectBehaviour
{
    private bool isSkip;
    public bool IsSkip{ get{ return isSkip; } }
    /// <summary>
    /// The hidden position is local y 2000, and the shown position is y 0. The x and z values are
    /// kept.
    /// </summary>
    private readonly float OFFSET_Y = 2000f;

    private UILabel TitleText;
    private UILabel outLineText;
    private ScenarioGUILog logWindow;
    private ScenarioManager scenarioManager;
    private bool isDisp;
    public bool IsDisp{ get{ return isDisp; } }

    public override void Initialize()
    {

    }

    public void Initialize(ScenarioGUILog inSkipLog, ScenarioManager inScenarioManager)
    {
        logWindow = inSkipLog;
        scenarioManager = inScenarioManager;
        isSkip = false;
        isDisp = false;

        Vector3 tempPos = transform.localPosition;
        tempPos.y = OFFSET_Y;
        transform.localPosition = tempPos;

        gameObject.SetActive(true);

        TitleText = transform.Find("txt_title").gameObject.GetComponent<UILabel>();

        // The story label is optional. When it is missing, outLineText stays null and SetText does
        // nothing.
        if (transform.Find("txt_story") != null)
        {
            outLineText = transform.Find("txt_story").gameObject.GetComponent<UILabel>();
        }
        else
        {
            outLineText = null;
        }

        UIEventTrigger skipButton = transform.Find("Btn_next").gameObject.AddComponent<UIEventTrigger>();
        EventDelegate.Add(skipButton.onPress, SkipButton);

        UIEventTrigger cancelButton = transform.Find("Btn_cancel").gameObject.AddComponent<UIEventTrigger>();
        EventDelegate.Add(cancelButton.onPress, CancelButton);

        UIEventTrigger skiplogButton = transform.Find("Btn_textmode").gameObject.AddComponent<UIEventTrigger>();
        EventDelegate.Add(skiplogButton.onPress, SkipLogButton);

        transform.Find("num_title").gameObject.SetActive(false);

        SetText(string.Empty);
    }

    public void SkipButton()
    {
        // The flag latches. Within this class only Initialize clears it.
        isSkip = true;
        SoundManager.Play("srb_se_click");
    }

    public void CancelButton()
    {
        SetDisp(false);
        SoundManager.Play("srb_se_cancel");
    }

    public void SkipLogButton()
    {
        // The index returned by MakeSkipLog is where the log window scrolls to.
        int skipIndex = scenarioManager.MakeSkipLog();
        logWindow.SetButtonActive(true);
        logWindow.SetActive(true, true);
        logWindow.SetPositionIndex(skipIndex);
        SetDisp(false);
        SoundManager.Play("srb_se_click");
    }

    public void SetDisp(bool inDisp)
    {
        // Repeated calls with the same state return early, so the open and close sounds play only
        // when the state really changes.
        if (isDisp == inDisp) { return; }

        Vector3 tempPos = transform.localPosition;
        tempPos.y = (inDisp == true) ? 0 : OFFSET_Y;
        transform.localPosition = tempPos;
        isDisp = inDisp;

        if (isDisp)
        {
            SoundManager.Play("srb_se_dialog_disp");
        }
        else
        {
            SoundManager.Play("srb_se_dialog_close");
        }
    }



    public void SetTitle(string inText)
    {
        TitleText.text = inText;
    }

    //おせっかいで禁則処理入りの改行処理をバシっと
    public void SetText(string inText)
    {
        string text = inText;
        //改行の位置が有れば一行ずつチェックする
        if (outLineText == null)
        {
            return;
        }

        //処理する文字列はネットに落ちている禁則文字をそのままです、ちゃんと書かれてない事もあると思います、、
        string NOT_LINE_END = "。、』ぁぃぅぇぉゃゅょゎっァィゥェォャュョヮッ";       //改行コードの禁則文字、これを行頭に持ってきます。

        string checkText = string.Empty;

        //上記のが最後まであったら終了
        do
        {
            //改行コードで行を分ける
            string[] lines = text.Split('\n');
            string retText = string.Empty;  //自分のテキスト
            bool beforeLinebrack = false;       //前の行で\nを消したか

            //一行ずつチェックして禁則文字を戻していきます。
            for (var i = 0; i < lines.Length; ++i)
            {


                //行を移動
                if (!beforeLinebrack && i > 0)
                {
                    // The separator before a source line is written only on that line's first
                    // visit. When the line is reprocessed after a character has moved, its
                    // separator has already been written.
                    retText += "\n";
                }


                //改行コードの初期化
                beforeLinebrack = false;

                string lineText = lines[i];

                //NGUIの標準折り返し処理を使って折り返してもらいます。
                if (!outLineText.Wrap(lineText, out checkText))
                {
                    // If Wrap reports failure, the line is used as it is, so it counts as
                    // unwrapped and is appended unchanged.
                    checkText = lineText;
                }

                //折り返し前と後では一文字も変わってなかったら折り返し要素無し
                if (checkText.Equals(lineText))
                {
                    retText += lineText;
                    continue;
                }

                //折り返してくれるので、改行コード\nで分けていきます。
                string[] checkLines = checkText.Split('\n');
                string workText = string.Empty;


                //行をチェック
                for (var j = 0; j < checkLines.Length; ++j)
                {

                    //前行で1文字持っていった場合はチェックしない、次の行を足してく
                    if (beforeLinebrack)
                    {
                        // After a character has moved, the remaining wrapped pieces are joined
                        // without '\n', so the next pass wraps them again from the new break.
                        workText += checkLines[j];
                        continue;
                    }
                    //てきすとを入れ、禁則文字だったら戻し次行を立てる                    
                    string inputText = checkLines[j];
                    // For example, with the wrapped text "ABC\nっDE", "っ" is forbidden at a line
                    // start. "C" moves down, giving "AB\nCっDE".
                    string topText = inputText[0].ToString();

                    if (workText.Length > 0 && NOT_LINE_END.IndexOf(topText) >= 0)
                    {
                        //ひとつ戻すよ
                        string moveString = workText.Substring(workText.Length - 1, 1);
                        workText = workText.Substring(0, workText.Length - 1);
                        inputText = moveString + inputText;

                        beforeLinebrack = true;
                    }

                    //行を足すよ
                    if (workText.Length > 0)
                    {
                        workText += "\n";
                    }

                    //そして足されたよ
                    workText += inputText;

                }

                //前行に戻したら行を入れ替え
                if (beforeLinebrack)
                {
                    lines[i] = workText;
                    // Stepping i back makes the loop process the rewritten line again. Its
                    // explicit '\n' stays, and the rest is wrapped anew.
                    i--;
                }
                else
                {
                    retText += workText;
                }

            }

            //ここまでのループを上から下まで調べたら、終了
            text = retText;
            // The whole result is wrapped once more. One move can push later breaks onto another
            // forbidden character, so the loop ends only when the wrap leaves the text unchanged.
            if (!outLineText.Wrap(text, out checkText))
            {
                checkText = text;
            }

        } while (!text.Equals(checkText));

        //おわり
        outLineText.text = text;
    }

}
