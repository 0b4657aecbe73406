/*
 * Runs a per-frame state machine that hands a custom scheme, a PlayerPrefs key and a delimiter to
 * AppPreference, then waits until AtomHandler has parsed the scheme and reports ready. After that
 * it sends stored URL entries one at a time through DataManager.RequestAtomReward, removing each
 * entry from PlayerPrefs once a response arrives or valid turns false. The pending list is one
 * delimiter-joined string under PrefsKeyCustomScheme, read and written by getURLSchemeList and
 * setURLSchemeList. Returning to the foreground restarts at INIT unless a request is in flight.
 */
using UnityEngine;
using System;
public class AtomManagerSRZ : ProjectBehaviour
{
    private enum STEP
    {
        INIT,
        WAIT,
        REWARD,
        CONNECT,
        FINISH,
    }

    /// <summary>
    /// Gates the whole reward loop: while false, REWARD sends nothing, and in CONNECT it drops the
    /// pending entry without waiting for a response.
    /// </summary>
    public static bool valid = false;

    private string CustomScheme { get { return "com.dorbetor.srzero.atom"; } }
    private string PrefsKeyCustomScheme { get { return "AtomScheme"; } }
    private string CustomSchemeDelimiter { get { return ";"; } }

    private STEP step;
    private string url = string.Empty;

    public override void Initialize()
    {
    }

    // Use this for initialization
    void Start()
    {
        step = STEP.INIT;
    }

    // Update is called once per frame
    void Update()
    {
        switch (step)
        {
            case STEP.INIT:
                AppPreference.AtomDefinition_setCustomScheme(CustomScheme);
                AppPreference.AtomDefinition_setPrefsKeyCustomScheme(PrefsKeyCustomScheme);
                AppPreference.AtomDefinition_setCustomSchemeDelimiter(CustomSchemeDelimiter);
                // Until AnalyzeCustomScheme succeeds the step stays INIT, so the three setters run
                // again every frame.
                if (AtomHandler.AnalyzeCustomScheme())
                {
                    step = STEP.WAIT;
                }
                break;
            case STEP.WAIT:
                if (AtomHandler.IsReady())
                {
                    step = STEP.REWARD;
                }
                break;
            case STEP.REWARD:
                // A non-null last response holds REWARD here, so no new request goes out until
                // DataManager clears it.
                if (valid && DataManager.GetLastAtomRewardRespons() == null)
                {
                    string[] urlStrings = this.getURLSchemeList();
                    if (urlStrings != null && urlStrings.Length > 0)
                    {
                        url = urlStrings[0];		// 送る物は１つのみ
                        DataManager.RequestAtomReward(url);
                        step = STEP.CONNECT;
                    }
                    else
                    {
                        // FINISH does nothing, so only OnApplicationPause can restart the loop.
                        step = STEP.FINISH;
                    }
                }
                break;
            case STEP.CONNECT:
                if (!valid || DataManager.GetLastAtomRewardRespons() != null)
                {
                    string[] urlStrings = this.getURLSchemeList();

                    if (urlStrings != null && urlStrings.Length > 0)
                    {
                        // 送った物を削除
                        urlStrings = Array.FindAll(urlStrings, (string s) => s != url);
                        // FindAll drops every entry equal to url, duplicates included; e.g.
                        // "a;b;a" after sending "a" is stored as "b".
                        this.setURLSchemeList(urlStrings);
                    }
                    url = string.Empty;
                    // Going back to REWARD sends the next entry; once the list is empty the key is
                    // deleted, getURLSchemeList returns null and the step becomes FINISH.
                    step = STEP.REWARD;
                }
                break;
            case STEP.FINISH:
                break;
        }
    }

    // アプリが前面に来た時に初期化する
    private void OnApplicationPause(bool pauseStatus)
    {
        // CONNECT is skipped so a request already sent still gets its entry removed before the
        // loop restarts.
        if (!pauseStatus && step != STEP.CONNECT)
        {
            step = STEP.INIT;
        }
    }

    private string[] getURLSchemeList()
    {
        if (PlayerPrefs.HasKey(PrefsKeyCustomScheme))
        {
            // RemoveEmptyEntries drops blank items, e.g. "a;;b;" splits into ["a","b"].
            return PlayerPrefs.GetString(PrefsKeyCustomScheme).Split(new string[] { CustomSchemeDelimiter }, StringSplitOptions.RemoveEmptyEntries);
        }
        return null;
    }

    private void setURLSchemeList(string[] urlStrings)
    {
        if (urlStrings != null && urlStrings.Length > 0)
        {
            PlayerPrefs.SetString(PrefsKeyCustomScheme, string.Join(CustomSchemeDelimiter, urlStrings));
        }
        else
        {
            // Deleting the key, rather than storing an empty string, makes getURLSchemeList return
            // null.
            PlayerPrefs.DeleteKey(PrefsKeyCustomScheme);
        }
    }

}
