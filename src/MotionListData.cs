/*
 * Holds a 21-slot string array, which the constructor creates through Initialize, and a string
 * list that starts null here.
 */
using System.Collections.Generic;
public class MotionListData : ProjectBehaviour
{
    public MotionListData()
    {
        this.Initialize();
    }

    public override void Initialize()
    {
        // Calling Initialize again replaces the array with a new one of 21 null entries.
        this.motionList = new string[21];
    }

    public string[] motionList;

    public List<string> authMotionList;

    public enum MOTION_EDIT_TYPE
    {
        GAME_MOTION,
        AUTH_MOTION
    }

}
