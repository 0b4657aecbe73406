/*
 * Holds an inspector-edited list of LimitOverParam stat sets. Initialize does nothing, so the list
 * holds only what serialization supplies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LimitOverParam {

    public int hp;
    public int physicsAttack;
    public int physicsDefence;
    public int magicAttack;
    public int magicDefence;

}

public class LimitOverParamList : ProjectBehaviour
{

    public List<LimitOverParam> paramList;

    public override void Initialize()
    {
      
        return ;
    }

}
