using UnityEngine;

public class ForkButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Acts on release of the left button, and only when the topmost 2D collider under the
        // pointer belongs to this object.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D)
            {
                if (hit2D.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                }
            }
        }
    }
}
