/*
 * Lets one sushi be dragged onto a target tagged Circle. A click on its own collider starts the
 * drag, and release elsewhere snaps it back. A hit makes it glide to the target and report to
 * SuShiManager.FinishedSushi. It matches by tag and leaves sorting order alone.
 */
using UnityEngine;

public class SushiAttribute : MonoBehaviour
{
    private enum SuShiState
    {
        wait,
        moving,
        disable,
        moveToDest,
    }

    /// <summary>
    /// 速度
    /// </summary>
    private float step = 10f;


    //寿司状态
    private SuShiState sushiState;

    //默认位置
    private Vector3 defaultPos;

    /// <summary>
    /// 目的地
    /// </summary>
    private GameObject objDest;

    private void Start()
    {
        defaultPos = transform.position;
    }
    private void Update()
    {
        switch (sushiState)
        {
            case SuShiState.wait:
                //等待一直监听点击事件是否落在寿司上
                UpdateWait();
                break;
            case SuShiState.moving:
                //点击碰撞到之后，跟随手指移动
                UpdateMoving();
                break;
            case SuShiState.moveToDest:
                //碰撞到目的地之后，让寿司对齐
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
            // The ray must hit this object itself, so a click that first hits another collider
            // does not pick it up.
            if (hit && hit.collider.gameObject == this.gameObject)
            {
                sushiState = SuShiState.moving;
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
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
        if (Input.GetMouseButtonUp(0))
        {
            // Release before reaching a target returns the sushi instantly to its Start position.
            gameObject.transform.position = defaultPos;
            sushiState = SuShiState.wait;
        }
    }
    #endregion

    #region 碰撞检测
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (sushiState == SuShiState.moving)
        {
            if (other.gameObject.tag == "Circle")
            {
                objDest = other.gameObject;
                // Deactivating the target stops any other sushi from taking it, while its position
                // still guides the glide.
                other.gameObject.SetActive(false);
                Debug.Log("OnTriggerEnter2D");
                sushiState = SuShiState.moveToDest;
            }
        }
    }

    /// <summary>
    /// 碰撞到，跳至目的地
    /// </summary>
    private void UpdateMoveToDest()
    {
        Vector2 selfPos = transform.position;
        // Moves at 15 units per second. Arrival, a step of 0.01 or less, locks the sushi in place,
        // disables it and counts one sushi.
        Vector2 nextPos = Vector2.MoveTowards(selfPos, objDest.transform.position, Time.deltaTime * 15);
        transform.position = nextPos;
        if ((selfPos - nextPos).magnitude <= 0.01f)
        {
            transform.position = objDest.transform.position;
            sushiState = SuShiState.disable;
            Singleton<AudioManager>.Instance.PlayEffect("摆1");
            SuShiManager.Instance().FinishedSushi();
        }
    } 
    #endregion
}
