/*
 * Makes one sushi garnish draggable. A click on its own collider starts a drag that follows the
 * mouse, and release returns the garnish to where it started. Touching an object whose name
 * matches the assigned collider's name makes it glide onto that object and report to SuShiManager.
 * The disable state ends all interaction.
 */
using UnityEngine;

public class SuShiDecorationAttribute : MonoBehaviour
{
    private enum SuShiState
    {
        wait,
        moving,
        disable,
        moveToDest,
    }

    #region 变量
    //速度
    private float step = 10f;

    //装饰品状态
    private SuShiState sushiState;

    //默认位置
    private Vector3 defaultPos;

    /// <summary>
    /// 目的地
    /// </summary>
    private GameObject objDest;

    /// <summary>
    /// 匹配碰撞体
    /// </summary>
    public GameObject collider;
    #endregion
    private void Start()
    {
        // The resting place is the scene position at Start, and every failed drag snaps back here.
        defaultPos = transform.position;
    }
    private void Update()
    {
        switch (sushiState)
        {
            case SuShiState.wait:
                //等待一直监听点击事件是否落在寿司柠檬上
                UpdateWait();
                break;
            case SuShiState.moving:
                //点击碰撞到之后，跟随手指移动
                UpdateMoving();
                break;
            case SuShiState.moveToDest:
                //碰撞到寿司之后，让寿司装饰品对齐
                UpdateMoveToDest();
                break;
            case SuShiState.disable:
                break;
            default:
                break;
        }
    }

    #region 点击
    /// <summary>
    /// 等待中，点击时开始拖拽
    /// </summary>
    private void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //添加射线检测
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit && hit.collider.gameObject == this.gameObject)
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
                sushiState = SuShiState.moving;
            }
        }
    }

    /// <summary>
    /// 拖拽中，鼠标抬起时返回
    /// </summary>
    private void UpdateMoving()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        transform.position = mousePos;
        // Each dragged frame raises the shared SuShiManager.orderInLayer by one and draws this
        // sprite at that order, so the held piece is above all earlier ones. Starting from 4,
        // successive frames give 5, 6 and 7.
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = SuShiManager.Instance().orderInLayer +1;
        SuShiManager.Instance().orderInLayer = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        Debug.Log(SuShiManager.Instance().orderInLayer);
        if (Input.GetMouseButtonUp(0))
        {
            gameObject.transform.position = defaultPos;
            sushiState = SuShiState.wait;
        }
    }

    /// <summary>
    /// 碰撞到，跳至目的地
    /// </summary>
    private void UpdateMoveToDest()
    {
        Vector2 selfPos = transform.position;
        Vector2 nextPos = Vector2.MoveTowards(selfPos, objDest.transform.position, Time.deltaTime * 6);
        transform.position = nextPos;
        // Glides at 6 units per second. The step falls to 0.01 or less only on arrival, and the
        // garnish then locks in place, disables itself and counts one flower.
        if ((selfPos - nextPos).magnitude <= 0.01f)
        {
            transform.position = objDest.transform.position;
            sushiState = SuShiState.disable;
            SuShiManager.Instance().FinishedFlower();
            Singleton<AudioManager>.Instance.PlayEffect("Click");
        }
    }
    #endregion
    #region 碰撞检测
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (sushiState == SuShiState.moving)
        {
            // Matching is by GameObject name, so any object named like collider counts as this
            // piece's target.
            if (other.gameObject.name == collider.gameObject.name)
            {
                objDest = other.gameObject;
                // The sprite drops back to order 4, or to 3 for the object with that name, before
                // it settles.
                gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
                if (gameObject.name == "柠檬")
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingOrder = 3;
                }
                
                // The target is deactivated so no other piece can claim it, but its transform is
                // still read while gliding.
                other.gameObject.SetActive(false);
                Debug.Log("OnTriggerEnter2D");
                sushiState = SuShiState.moveToDest;
            }
        }
    } 
    #endregion

}
