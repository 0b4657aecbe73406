/*
 * Holds public lists of illustrator, cast and writer names; Initialize does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class NameListData : ProjectBehaviour {

    public List<string> illustratorNameList;
    public List<string> castNameList;
    public List<string> writerNameList;

    public override void Initialize(){}
}
