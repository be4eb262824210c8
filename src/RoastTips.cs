/*
 * Shows one tip object at a time. ShowTips hides the previous one first, and CloseTips hides the
 * shown one but keeps the reference.
 */
using UnityEngine;

public class RoastTips : Singleton<RoastTips>
{
    public GameObject[] objTips;

    private GameObject objShow;

    public void ShowTips(int index) 
    {
        if (objShow != null) 
        {
            objShow.SetActive(false);
        }
        // index must be within objTips.
        objShow = objTips[index];
        objShow.SetActive(true);
    }
    public void CloseTips()
    {
        if (objShow != null)
        {
            objShow.SetActive(false);
        }
    }
}
