/*
 * Holds an ItemAccessory reference on a ProjectBehaviour; Initialize does nothing, so param stays
 * null until something assigns it.
 */
using UnityEngine;

public class AccessoryData : ProjectBehaviour
{
    public ItemAccessory param = null;

    public override void Initialize()
    {
        //none
    }

}
