/*
 * Shows and hides the main image panel with in and out clips. A hide only plays the out clip, and
 * ProjectUpdate deactivates the object once the clip stops, so ProjectUpdate must be called each
 * frame.
 */
using UnityEngine;

public class ReGUIMainTexture : ProjectBehaviour
{
    private Animation anim = null;
    private bool isOutAnim = false;

    public override void Initialize()
    {
        this.gameObject.SetActive(false);
        anim = GetComponent<Animation>();
        isOutAnim = false;
    }

    public void ProjectUpdate()
    {
        if (isOutAnim && !anim.isPlaying)
        {
            SetActive(false, false);
            isOutAnim = false;
        }
    }
    public void SetActive(bool isActive, bool isAnim = true)
    {
        // Without isAnim the object is toggled at once and no clip plays.
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                anim.Play("Recollect_Main_in");
                isOutAnim = false;
            }
            else
            {
                anim.Play("Recollect_Main_out");
                isOutAnim = true;
            }
        }
        else
        {
            this.gameObject.SetActive(isActive);
        }
    }
}
