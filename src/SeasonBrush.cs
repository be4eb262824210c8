/*
 * Controls one seasoning brush through a state machine. Init arms it from blank: soy after its
 * "dip" animation completes, salt and pepper at once. A click on its collider makes it follow the
 * pointer, and releasing over itself sends it home. RoastCollision calls DoSomething on contact:
 * salt and pepper pin the brush beside the fork for 1 s and then drop a seasoning, while soy
 * paints one immediately during the drag. listTouch limits each food to one seasoning per brush,
 * and listSeason keeps the created Soy objects so RemoveSeason can fade them.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class SeasonBrush : MonoBehaviour
{
    //刷子类型
    public SeasonBrushType seasonBrushType;
    //刷子容器
    public GameObject objBrush;
    public UnityArmatureComponent brush;
    //调味料预制件
    public GameObject prefSeason;
    //刷子拾起状态的默认位置
    private Vector2 originPos = Vector2.zero;

    //刷子的状态
    private enum SeasonBrushBrushState
    {
        blank,
        wait,
        move,
        touch,
        back
    }

    //实际的刷子状态
    private SeasonBrushBrushState seasonBrushBrushState;

    //已经加调料的食物，以免重复添加
    private List<GameObject> listTouch = new List<GameObject>();
    //保存正在使用的调味料，当烤好这一轮后，移除本次川内的结果
    private List<Soy> listSeason = new List<Soy>();

    public ParticleSystem ps;
    public Animator animator;
    public BoxCollider2D box;

    public string Voice;
    // Start is called before the first frame update
    void Start()
    {
        originPos = objBrush.transform.position;
        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init() 
    {
        // Once the brush has left blank, further Init calls are ignored.
        if (seasonBrushBrushState != SeasonBrushBrushState.blank)
        {
            return;
        }
        switch (seasonBrushType)
        {
            case SeasonBrushType.soyBrush:
                // Only the soy brush listens for COMPLETE; it stays blank until "dip" finishes
                // once.
                brush.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
                brush.animation.Play("dip",1);
                break;
            case SeasonBrushType.saltBrush:
                seasonBrushBrushState = SeasonBrushBrushState.wait;
                break;
            case SeasonBrushType.pepperBrush:
                seasonBrushBrushState = SeasonBrushBrushState.wait;
                break;
        }
        // After 0.5 s the animator goes to state 2, the same resting state Back uses.
        StartCoroutine(WaitToIdle(0.5f));
    }

    // Update is called once per frame
    void Update()
    {
        switch (seasonBrushBrushState)
        {
            case SeasonBrushBrushState.blank:
                break;
            case SeasonBrushBrushState.wait:
                UpdateWait();
                break;
            case SeasonBrushBrushState.move:
                UpdateMove();
                break;
            case SeasonBrushBrushState.touch:
                break;
            case SeasonBrushBrushState.back:
                break;
            default:
                break;
        }
    }

    //等待触碰中
    private void UpdateWait() 
    {
        // Only a press whose 2D raycast hits this brush's own collider picks it up.
        if(Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D)
            {
                if (hit2D.collider.gameObject == this.gameObject)
                {
                    switch (seasonBrushType)
                    {
                        case SeasonBrushType.saltBrush:
                            // Salt and pepper switch to animator state 3 on pickup; soy keeps its
                            // animation.
                            animator.SetInteger("state",3);
                            break;
                        case SeasonBrushType.pepperBrush:
                            animator.SetInteger("state", 3);
                            break;
                        case SeasonBrushType.soyBrush:
                            break;
                    }
                    AudioManager.Instance.PlayEffect("按钮");
                    seasonBrushBrushState = SeasonBrushBrushState.move;
                }
            }
        }
    }
    //移动刷子
    private void UpdateMove() 
    {
        // Follows the pointer, and the Vector2 cast puts the brush at z 0.
        objBrush.transform.position = (Vector2)Camera.main.ScreenToWorldPoint((Vector2)Input.mousePosition);
        // A release not over the brush leaves it in move, so it keeps following the pointer.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D)
            {
                if (hit2D.collider.gameObject == this.gameObject)
                {
                    Back();
                }
            }
        }
    }
   
    /// <summary>
    /// 当Brush触碰到游戏物体的时候做一些事情
    /// 1、加调味料
    /// 2、洒酱油
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="fork"></param>
    public void DoSomething(GameObject obj, Fork fork) 
    {
        switch (seasonBrushType)
        {
            case SeasonBrushType.saltBrush:
            case SeasonBrushType.pepperBrush:
                // A food that has already been touched is skipped, so repeated triggers add
                // nothing.
                if (listTouch.Contains(obj))
                {
                    return;
                }
                // The collider object is hidden during the drop and re-enabled in WaitToDrop.
                box.gameObject.SetActive(false);
                listTouch.Add(obj);
                ps.Play();
                animator.SetInteger("state", 1);
                //刷完后
                //游戏物体放在正确的地方，碰触盒也要在
                objBrush.transform.position = fork.objCollisionRoast.transform.position + new Vector3(1.5f,1.5f,0);
                AudioManager.Instance.PlayEffect("加粉末");
                StartCoroutine(WaitToDrop(1f,obj, fork));
                //状态保持
                seasonBrushBrushState = SeasonBrushBrushState.touch;
                break;
            case SeasonBrushType.soyBrush:
                AudioManager.Instance.PlayEffect("刷1");
                // MakeSeason only acts while the brush is being dragged.
                MakeSeason(obj, fork);
                break;
            default:
                break;
        }
        
    }

    private IEnumerator WaitToIdle(float seconds) 
    {
        yield return new WaitForSeconds(seconds);
        animator.SetInteger("state", 2);
    }

    private IEnumerator WaitToDrop(float seconds, GameObject obj, Fork fork) 
    {
        yield return new WaitForSeconds(seconds);
        GameObject season = Instantiate(prefSeason);
        // The seasoning is parented to the food at its origin; Grow starts the fade-in and later
        // reports to the fork.
        season.transform.SetParent(obj.transform, false);
        season.transform.localPosition = Vector3.zero;
        Soy soy = season.GetComponent<Soy>();
        listSeason.Add(soy);
        soy.Grow(fork);
        box.gameObject.SetActive(true);
        ps.Stop();
        Back();
    }

    /// <summary>
    /// 回退
    /// </summary>
    private void Back() 
    {
        animator.SetInteger("state", 2);
        objBrush.transform.position = originPos;
        // Clears any rotation left on the animator's transform.
        animator.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        seasonBrushBrushState = SeasonBrushBrushState.wait;
    }

    /// <summary>
    /// 进行下次使用，当前调味完毕，移除刷子
    /// </summary>
    public void RemoveBrush() 
    {
        // Destroys the whole brush object.
        Destroy(this.gameObject);
    }

    public void RemoveSeason() 
    {
        foreach (var soy in listSeason)
        {
            soy.StartRemove();
        }
    }

    private void MakeSeason(GameObject obj, Fork fork)
    {
        // Contacts outside the move state are ignored.
        if (seasonBrushBrushState != SeasonBrushBrushState.move)
        {
            return;
        }
        if (listTouch.Contains(obj))
        {
            return;
        }
        GameObject season = Instantiate(prefSeason);
        season.transform.SetParent(obj.transform, false);
        season.transform.localPosition = Vector3.zero;
        Soy soy = season.GetComponent<Soy>();
        listSeason.Add(soy);
        soy.Grow(fork);
        if (seasonBrushType == SeasonBrushType.soyBrush)
        {
            // Plays the brush stroke once for each newly seasoned food.
            brush.animation.Play("brush", 1);
        }
        listTouch.Add(obj);

    }

    private void FinishedAnimation(string type, EventObject eventObj) 
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObj.animationState.name)
                {
                    case "dip":
                        // Once "dip" completes, the soy brush becomes clickable.
                        seasonBrushBrushState = SeasonBrushBrushState.wait;
                        break;
                }
                break;
        }
    }
}
