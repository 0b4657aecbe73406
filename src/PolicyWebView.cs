/*
 * Derives from ActionWebView without adding or overriding any members.
 */
using UnityEngine;

public class PolicyWebView : ActionWebView
{
}
