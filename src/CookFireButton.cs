/*
 * Turns a left click on this object's 2D collider into one step of heat change on the cooking
 * singleton: the add type raises it and the reduce type lowers it. Clicks are ignored once the
 * dish is cooked. The ray test means a click counts only when this object's collider is the one
 * hit.
 */
using UnityEngine;

public class CookFireButton : MonoBehaviour
{
    public CookFireButtonType cookFireButtonType;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Singleton<CookShow>.Instance.IsCooked())
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                
                if (hit.collider.gameObject == gameObject)
                {
                    switch (cookFireButtonType)
                    {
                        case CookFireButtonType.add:
                            Singleton<CookHandler>.Instance.AddFire();
                            break;
                        case CookFireButtonType.reduce:
                            Singleton<CookHandler>.Instance.ReduceFire();
                            break;
                    }
                }
            }
        }
    }
}
