/*
 * Lets a food piece be dragged onto its matching shadow. A press that raycasts onto the piece
 * starts matching: the piece follows the mouse and is drawn above all earlier sprites, and release
 * sends it back toward its start. While dragging, touching a trigger whose tag is this piece's tag
 * plus a fixed suffix hides that trigger, sets the animator's isFinish flag and counts a match in
 * the manager. The piece then glides to that trigger's position and locks there.
 */
using UnityEngine;

public class JigsawPuzzle_Food : MonoBehaviour
{
    FoodState foodState;

    Vector3 defaultPos;
    private float step = 10;

    GameObject objDest;

    // Update is called once per frame
    void Update()
    {
        switch (foodState)
        {
            case FoodState.wait:
                UpdateWait();
                break;
            case FoodState.matching:
                UpdateMatching();
                break;
            case FoodState.moveToDest:
                UpdateMoveToDest();
                break;
            case FoodState.matched:
                break;
            case FoodState.disable:
                break;
        }
    }

    void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit && hit.collider.gameObject == gameObject)
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
                defaultPos = hit.collider.gameObject.transform.position;
                foodState = FoodState.matching;
            }
        }
    }

    void UpdateMatching()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        transform.position = mousePos;

        // The shared order rises by one on every dragged frame, so the held piece stays on top of
        // everything placed before it.
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = JigsawPuzzleManager.Instance().orderInLayer + 1;
        JigsawPuzzleManager.Instance().orderInLayer = gameObject.GetComponent<SpriteRenderer>().sortingOrder;


        if (Input.GetMouseButtonUp(0))
        {
            // Moves at most step units toward defaultPos in one jump on release.
            gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, defaultPos, step);

            foodState = FoodState.wait;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A match is only counted while dragging, so a matched or gliding piece can never add a
        // second match.
        if (foodState == FoodState.matching)
        {
            if (other.gameObject.tag == gameObject.tag + "阴影")
            {
                objDest = other.gameObject;

                other.gameObject.SetActive(false);

                GetComponent<Animator>().SetBool("isFinish", true);
                JigsawPuzzleManager.Instance().matchedNum++;

                foodState = FoodState.moveToDest;
            }
        }
    }

    void UpdateMoveToDest()
    {
        Vector2 selfPos = transform.position;
        // Moves at 6 units per second and finishes once a frame moves less than 0.01 units, then
        // snaps exactly onto the target.
        Vector2 nextPos = Vector2.MoveTowards(selfPos, objDest.transform.position, Time.deltaTime * 6);
        transform.position = nextPos;
        if((selfPos - nextPos).magnitude <= 0.01f)
        {
            
            Singleton<AudioManager>.Instance.PlayEffect("摆1");
            transform.position = objDest.transform.position;
            foodState = FoodState.matched;
        }
    }



    enum FoodState
    {
        wait,
        matching,
        matched,
        disable,
        moveToDest,
    }
}
