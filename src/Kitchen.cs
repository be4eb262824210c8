/*
 * Shows or hides the roasting area: RoastFood activates objRoastFood and MakeFood deactivates it,
 * while Start plays a voice prompt.
 */
using UnityEngine;

public class Kitchen : Singleton<Kitchen>
{
    public GameObject objMakeFood;
    public GameObject objRoastFood;

    private enum KitchenState 
    {
        makeFood,
        roastFood,
        wait
    }
    // Start is called before the first frame update
    void Start()
    {
        VoiceManager.Instance.PlayVoices("点击屏幕插中你喜欢的食物");
    }

    public void MakeFood() 
    {
        objRoastFood.SetActive(false);
    }

    public void RoastFood() 
    {
        objRoastFood.SetActive(true);
    }
}
