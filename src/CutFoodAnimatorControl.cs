using UnityEngine;

public class CutFoodAnimatorControl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region ActionEvent
    private void Appear()
    {
	    // Animation event; the CutFood must sit on the parent object.
	    transform.parent.GetComponent<CutFood>().Init();
    }
    private void Disappear()
    {
        transform.parent.GetComponent<CutFood>().FinishedCut();
    }
    #endregion
}
