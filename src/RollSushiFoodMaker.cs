/*
 * Acts as a food source. Clicking its own 2D collider plays a button sound and spawns prefFood at
 * this object's position. The new RollSushi is put straight into drag mode, so the same press
 * carries it until release.
 */
using UnityEngine;

public class RollSushiFoodMaker : MonoBehaviour
{
    public GameObject prefFood;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    Singleton<AudioManager>.Instance.PlayEffect("按钮");
                    GameObject obj = Instantiate(prefFood);
                    obj.transform.position = transform.position;
                    // prefFood needs a RollSushi component, since Move is called on it at once.
                    obj.GetComponent<RollSushi>().Move();
                }
            }
        }
    }
}
