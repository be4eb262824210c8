/*
 * Lets the player drag a bowl to the blender. A click on the bowl starts a drag, and release snaps
 * it back and replays the idle animation. Touching the blender's trigger mid-drag starts the pour,
 * during which the bowl slides to pourPos at 10 units per second. When the pour animation
 * completes, the blender's lid animation starts and the bowl destroys itself.
 */
using UnityEngine;
using DragonBones;

public class MincerBow : MonoBehaviour
{
    public UnityArmatureComponent bowBone;

    public Vector2 pourPos = Vector2.zero;
    /// <summary>
    /// Captured in Start, so a cancelled drag returns the bowl to its placed scene position.
    /// </summary>
    private Vector2 originPos = Vector2.zero;

    private enum BowState
    {
        idle,
        move,
        pour,
        finished
    }

    private BowState bowState;

    // Use this for initialization
    void Start()
    {
        originPos = transform.position;
        bowBone.AddEventListener(EventObject.COMPLETE, FinishedAnimation);

        Idle();
    }

    // Update is called once per frame
    void Update()
    {
        switch (bowState)
        {
            case BowState.idle:
                UpdateIdle();
                break;
            case BowState.move:
                UpdateMove();
                break;
            case BowState.pour:
                UpdatePour();
                break;
        }
    }

    //点击锅
    private void UpdateIdle()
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
                    bowState = BowState.move;
                }
            }
        }
    }

    private void UpdateMove()
    {
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonUp(0))
        {
            transform.position = originPos;
            Idle();
        }
    }

    private void UpdatePour()
    {
        Vector2 pos = transform.position;
        Vector2 destPos = Vector2.MoveTowards(pos, pourPos, Time.deltaTime * 10f);
        transform.position = destPos;
    }

    /// <summary>
    /// 待机动画
    /// </summary>
    private void Idle()
    {
        bowBone.animation.Play("Idle", 1);
        bowState = BowState.idle;
    }

    /// <summary>
    /// 开始倒材料，播放动画
    /// </summary>
    private void Pour()
    {
        bowBone.animation.Play("Pour", 1);
        // Leaving the move state means a later mouse release no longer returns the bowl to
        // originPos.
        bowState = BowState.pour;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The trigger is ignored unless the bowl is being dragged, so touching the blender while
        // idle or pouring does nothing.
        if (bowState != BowState.move)
            return;

        switch (collision.tag)
        {
            case "搅拌机":
                Pour();
                break;
        }
    }

    private void FinishedAnimation(string type, EventObject eventObj)
    {
        if (type == EventObject.COMPLETE)
        {
            switch (eventObj.animationState.name)
            {
                case "Pour":
                    // Starts the chain on the blender: its own LidOn completion then enables the
                    // crank.
                    Singleton<Mincer>.Instance.LidOn();

                    Destroy(gameObject);
                    break;
            }
        }
    }
}
