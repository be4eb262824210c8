/*
 * Runs a drag-and-pour spoon built on DragonBones armatures. Update drives two state machines.
 * scoopState handles clicking objTouch, dragging, snapping to one of two pour points and returning
 * home. suShiState, once set to fill, starts the current sushi's fill animations. The shared
 * Manager.Instance().toDest counter orders these steps: its parity decides which drop zone accepts
 * the spoon, completed pour animations increment it, and specific values trigger Fill1, Fill2 and
 * the spoon's final disable. The armature completion callbacks registered in Start feed these
 * transitions.
 */
using DragonBones;
using UnityEngine;

public class Scoop : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// 速度
    /// </summary>
    public float step = 10f;

    /// <summary>
    /// 第一个摆放位置
    /// </summary>
    private Vector3 place1 = new Vector3(-2, 1, 0);

    /// <summary>
    /// 第二个摆放位置
    /// </summary>
    private Vector3 place2 = new Vector3(6.5f, 2, 0);


    /// <summary>
    /// 汤匙状态
    /// </summary>
    public ScoopState scoopState;

    /// <summary>
    /// 寿司状态
    /// </summary>
    public SuShiState suShiState;

    /// <summary>
    /// 默认位置
    /// </summary>
    private Vector3 defaultPos;

    /// <summary>
    /// 摆放第一个位置的动画
    /// </summary>
    public string animation1;

    /// <summary>
    /// 摆放第二个位置的动画
    /// </summary>
    public string animation2;

    /// <summary>
    /// 可以点击的物体
    /// </summary>
    public GameObject objTouch;

    /// <summary>
    /// 是否显示倒数第二个
    /// </summary>
    public bool toShowLastCucumber;

    /// <summary>
    /// 语音
    /// </summary>
    public string Voice; 
    #endregion

    private void Update()
    {
        switch (scoopState)
        {
            case ScoopState.wait:
                UpdateWait();
                break;
            case ScoopState.moving:
                UpdateMoving();
                break;
            case ScoopState.moveToDest:
                UpdateMoveToDest();
                break;
            case ScoopState.moveToDefaultPos:
                UpdateMoveToDefaultPos();
                break;
            case ScoopState.moveToDest2:
                UpdateMoveToDest2();
                break;
            case ScoopState.cucumber:

                break;
            case ScoopState.disable:
                break;
            default:
                break;
        }
        switch (suShiState)
        {
            case SuShiState.empty:
                break;
            case SuShiState.fill:
                UpdateToFill();
                break;
            default:
                break;
        }
    }

    private void Start()
    {
        transform.position = new Vector3(2, 0, 0);
        defaultPos = new Vector3(2f, 0, 0);
        //播放汤匙的盛空状态
        gameObject.GetComponent<UnityArmatureComponent>().animation.Play("IdleNull", 0);
        //在骨骼动画完成时监听，防止汤匙上有寿司
        gameObject.GetComponent<UnityArmatureComponent>().AddEventListener(EventObject.COMPLETE, MoveToDefaultPos);
        //在骨骼动画寿司盒子动画完成时监听
            Manager.Instance().sushi[Manager.Instance().sushiIndex].GetComponent<UnityArmatureComponent>().AddEventListener(EventObject.COMPLETE, MoveToBox);
        if(!string.IsNullOrEmpty(Voice))
        VoiceManager.Instance.PlayVoices(Voice);

    }

    #region 点击

    /// <summary>
    /// 等待中，点击时开始拖拽
    /// </summary>
    private void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit && hit.collider.gameObject == objTouch)
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
                scoopState = ScoopState.moving;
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
        gameObject.GetComponent<UnityArmatureComponent>().sortingOrder = 4;

        if (Input.GetMouseButtonUp(0))
        {
            // On release the spoon takes one jump of up to step (10 units) toward home, then waits
            // for the next click.
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, defaultPos, step);
            scoopState = ScoopState.wait;
        }
    }
    #endregion

    #region 碰撞检测
    /// <summary>
    /// 碰撞进入回调
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //第一个区域奇数次进入可放置
        if (scoopState == ScoopState.moving)
        {
            // Drop zones alternate by toDest parity: the first zone accepts odd values and the
            // second accepts even ones. Starting from 1, the spoon pours at zone one, then zone
            // two, zone one, zone two, and the fourth return finds 5.
            if (other.gameObject.tag == "目的地" && Manager.Instance().toDest % 2 != 0)
            {
                Singleton<AudioManager>.Instance.PlayEffect("摆1");
                scoopState = ScoopState.moveToDest;
            }
        }
        //第二个区域偶数次进入可放置
        if (scoopState == ScoopState.moving)
        {
            if (other.gameObject.tag == "目的地2" && Manager.Instance().toDest % 2 == 0)
            {
                Singleton<AudioManager>.Instance.PlayEffect("摆1"); 
                scoopState = ScoopState.moveToDest2;
            }
        }

    }

    /// <summary>
    /// 位置在目的地，放置到盛有海鲜酱的一侧
    /// </summary>
    private void UpdateMoveToDest()
    {
        // Runs for a single frame. The spoon snaps to the first place, pours once, fills the
        // current sauce pool and sets suShiState to fill. It then disables itself until the pour's
        // completion callback sends it home.
        transform.position = place1;
        //播放倾倒声音
        Singleton<AudioManager>.Instance.PlayEffect("通用动作1");
        //播放倾倒动画
        gameObject.GetComponent<UnityArmatureComponent>().animation.Play(animation1, 1);
        //池中少放置需要的酱
        Manager.Instance().sauce[Manager.Instance().sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Fill", 1);
        //切换为填充状态
        suShiState = SuShiState.fill;
        //当前状态为不可视
        scoopState = ScoopState.disable;

    }

    /// <summary>
    /// 位置在目的地2，放置到盛有海鲜酱的一侧
    /// </summary>
    private void UpdateMoveToDest2()
    {
        // The same one-frame pour at the second place, but it does not touch the sauce or the
        // sushi fill state.
        transform.position = place2;
        //播放倾倒声音
        Singleton<AudioManager>.Instance.PlayEffect("通用动作1");
        //播放倾倒动画
        gameObject.GetComponent<UnityArmatureComponent>().animation.Play(animation2, 1);
        //当前状态为不可视
        scoopState = ScoopState.disable;

    }

    /// <summary>
    /// 判断是否展示青瓜，以及显示青瓜盒子
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObj"></param>
    private void MoveToDefaultPos(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                // Only these four pour animations count. Each completion advances toDest by one,
                // which flips the accepted drop zone, and sends the spoon home.
                switch (eventObj.animationState.name)
                {
                    case "FillUrchin":
                    case "UnfillUrchin":
                    case "FillCaviar":
                    case "UnfillCaviar":
                        Manager.Instance().toDest++;
                        scoopState = ScoopState.moveToDefaultPos;
                        break;
                    default:
                        break;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 倒数第二个寿司展示结束后，放置青瓜
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObj"></param>
    private void MoveToBox(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObj.animationState.name)
                {
                    case "Fill2":
                        // Cucumbers appear only when doCucumberNum is 0. toDest is then reset to
                        // 1, so the first, odd-numbered zone accepts the spoon again.
                        if (Manager.Instance().doCucumberNum == 0)
                        {
                            VoiceManager.Instance.PlayVoices("加上青瓜");
                            Manager.Instance().sauce[Manager.Instance().sushiIndex].SetActive(false);
                            for (int i = 0; i < Manager.Instance().cucumbers.Length; i++)
                            {
                                var item = GameObject.Instantiate(Manager.Instance().cucumbers[i]);
                                // SetParent below keeps local coordinates, so these offsets are
                                // local to cucumbersPos. Cucumber i sits at (0.5i, 0.2i, 1), so
                                // the third one is at (1, 0.4, 1).
                                item.transform.position = new Vector3(0 + i * 0.5f, 0 + i * 0.2f, 1);
                                item.transform.SetParent(Manager.Instance().cucumbersPos, false);
                            }
                            Manager.Instance().toDest = 1;
                        }
                        break;
                    default:
                        break;
                }
                break;

            default:
                break;
        }
    }
    #endregion

    #region 填充逻辑
    /// <summary>
    /// 返回初始位置
    /// </summary>
    private void UpdateMoveToDefaultPos()
    {
        Vector2 selfPos = transform.position;
        // Moves home at 12 units per second. Arrival is detected when a frame's step shrinks to
        // 0.01 or less.
        Vector2 nextPos = Vector2.MoveTowards(selfPos, defaultPos, Time.deltaTime * 12);
        transform.position = nextPos;
        if ((selfPos -nextPos).magnitude <= 0.01f)
        {
            transform.position = defaultPos;
            // At toDest 5, after both fill rounds, the spoon is disabled and drawn behind with
            // sorting order -1, unless the sushi is already finished.
            if (Manager.Instance().toDest == 5 && Manager.Instance().isFinishSuShi == false)
            {
                scoopState = ScoopState.disable;
                gameObject.GetComponent<UnityArmatureComponent>().sortingOrder = -1;
                return;
            }
            scoopState = ScoopState.wait;
        }
    }

    /// <summary>
    /// 填充时的寿司动画播放
    /// </summary>
    private void UpdateToFill()
    {
        //进行判断，因为汤匙每次填充之后会再次进入该判断，由于骨骼动画没有完成所以寿司池会再次进入当前流程，播放这一次的动画，导致出现不同步
        if (Manager.Instance().isFinishSuShi == false)
        {
            // toDest is 2 after the first pour completes and 4 after the third, so these values
            // select the sushi's first and second fill stage.
            if (Manager.Instance().toDest == 2)
            {
                Manager.Instance().sushi[Manager.Instance().sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Fill1", 1);
                Debug.Log("Fill1");
            }
            if (Manager.Instance().toDest == 4)
            {
                Manager.Instance().sushi[Manager.Instance().sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Fill2", 1);
            }

        }

    }
    #endregion
}
