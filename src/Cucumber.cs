/*
 * Makes a spawned cucumber draggable. A click on it makes it follow the mouse, and releasing the
 * button sends it back toward its start point. Touching the target-tagged trigger while it is
 * being dragged consumes it. Each consumed cucumber increments Manager.doCucumberNum and raises
 * nowShouldPlayAnim, which Manager.Update turns into the Fill3 or Fill4 animation; the second
 * consumed cucumber also sets isFinishSuShi.
 */
using UnityEngine;

public class Cucumber : MonoBehaviour
{

    /// <summary>
    /// Largest distance, in world units, that a release moves the cucumber back toward defaultPos;
    /// a cucumber released within 10 units returns fully.
    /// </summary>
    public float step = 10;
    enum CucumberState
    {
        wait,
        moving,
        moveToDest,
        disable,
    }
    CucumberState cucumberState = CucumberState.wait;
    Vector3 defaultPos;
    // Use this for initialization
    void Start()
    {
        // Captured in Start, after the spawner has already parented and placed the object, so this
        // is the cucumber's resting world position.
        defaultPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        switch (cucumberState)
        {
            case CucumberState.wait:
                UpdateWait();
                break;
            case CucumberState.moving:
                UpdateMoving();
                break;
            case CucumberState.moveToDest:
                UpdateMoveToDest();
                break;
            case CucumberState.disable:
                break;
        }
    }



    private void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D) //碰撞到物体
            {
                if (hit2D.collider.gameObject == this.gameObject)
                {
                    AudioManager.Instance.PlayEffect("按钮",false);
                    cucumberState = CucumberState.moving;
                }
            }
        }
    }

    private void UpdateMoving()
    {
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 5;
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint yields the camera's depth, so z is flattened to 0 to keep the
        // cucumber on the 2D plane.
        mousePos.z = 0;
        transform.position = mousePos;

        if (Input.GetMouseButtonUp(0))
        {
            this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, defaultPos, step); ;
            cucumberState = CucumberState.wait;
        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (cucumberState == CucumberState.moving)
        {
            if (other.gameObject.tag == "目的地2")
            {
                AudioManager.Instance.PlayEffect("摆1", false);
                cucumberState = CucumberState.moveToDest;
            }
        }
    }
    private void UpdateMoveToDest()
    {
        // The state is switched to disable before counting, so this method cannot run and
        // increment the counter a second time before Destroy takes effect.
        cucumberState = CucumberState.disable;
        Manager.Instance().doCucumberNum++;
        if (Manager.Instance().doCucumberNum == 2)
        {
            Manager.Instance().isFinishSuShi = true;
        }
        Manager.Instance().nowShouldPlayAnim = true;
        Destroy(this.gameObject);
    }

}
