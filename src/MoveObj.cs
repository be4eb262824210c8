/*
 * Lets the player drag a block along one axis. A press on a waiting block records the grab offset
 * and frees only the allowed axis, then FixedUpdate moves the Rigidbody2D to follow the pointer.
 * Releasing or leaving the block freezes it again. Finished puts it in a final state where it
 * slides right by itself and ignores input.
 */
using UnityEngine;
using UnityEngine.EventSystems;


//移动
public class MoveObj : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    public GameObject objMove;
    public GameObject objTips;
    public MoveDirection moveDirection;

    enum MoveObjState
    {
        wait,
        moving,
        finished,
    }
    /// <summary>
    /// Starts as wait through Start; presses move wait to moving, release or exit moves moving to
    /// wait, and Finished sets finished from any state.
    /// </summary>
    MoveObjState moveObjState;

    float finishedMoveSpeed = 4.0f;
    Vector2 finishedMoveDt = Vector2.zero;
    Vector2 right = new Vector2(1, 0);
    Vector3 dis = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        Wait();
    }

    void FixedUpdate()
    {
        switch(moveObjState)
        {
            case MoveObjState.wait:
                {
                    UpdateWait();
                    break;
                }
            case MoveObjState.moving:
                {
                    UpdateMoving();
                    break;
                }
            case MoveObjState.finished:
                {
                    UpdateFinished();
                    break;
                }
        }
    }

    void UpdateWait()
    {
    }

    void UpdateMoving()
    {
        // The grab offset in dis is added so the block keeps its position relative to the pointer
        // instead of snapping its center under it.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint((Vector2)Input.mousePosition);
        Vector3 targetPos = objMove.transform.position;
        switch(moveDirection)
        {
            case MoveDirection.leftRight:
                {
                    targetPos.x = mousePos.x;
                    targetPos.x += dis.x;
                    break;
                }
            case MoveDirection.UpDown:
                {
                    targetPos.y = mousePos.y;
                    targetPos.y += dis.y;
                    break;
                }
        }

        // MovePosition moves the body through the physics step, so other blocks can stop it, while
        // the frozen axis keeps it on its track.
        objMove.transform.GetComponent<Rigidbody2D>().MovePosition(targetPos);
    }

    void UpdateFinished()
    {
        Vector3 pos = objMove.transform.position;
        // Moves 4 units per second along finishedMoveDt. In FixedUpdate, Time.deltaTime is the
        // fixed step, so at 0.02 s this is 0.08 per step. Only moveRight sets a direction;
        // otherwise it stays zero and the block stays put.
        pos = (Vector2)pos + finishedMoveDt * Time.deltaTime * finishedMoveSpeed;
        objMove.transform.GetComponent<Rigidbody2D>().MovePosition(pos);
    }

    void Wait()
    {
        dis = Vector3.zero;
        objTips.SetActive(false);
        // FreezeAll keeps the block from being pushed while nobody drags it.
        objMove.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        moveObjState = MoveObjState.wait;
    }

    public void Finished(FinishedDirection moveDt)
    {
        if(moveDt== FinishedDirection.moveRight)
        {
            finishedMoveDt = right;
        }
        dis = Vector3.zero;
        objTips.SetActive(false);
        moveObjState = MoveObjState.finished;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (moveObjState != MoveObjState.wait)
            return;

        // 寿司华容道移动音效
        Singleton<AudioManager>.Instance.PlayEffect("寿司华容道移动");

        dis = (Vector2)objMove.transform.position - (Vector2)Camera.main.ScreenToWorldPoint(eventData.position);
        switch (moveDirection)
        {
            case MoveDirection.leftRight:
                {
                    objMove.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
                    break;
                }
            case MoveDirection.UpDown:
                {
                    objMove.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
                    break;
                }
        }
        objTips.SetActive(true);
        moveObjState = MoveObjState.moving;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (moveObjState != MoveObjState.moving)
            return;
        Wait();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (moveObjState != MoveObjState.moving)
            return;
        Wait();
    }
}
