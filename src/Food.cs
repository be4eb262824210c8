/*
 * Runs one thrown food item. The food is launched across the screen by physics and spins until a
 * fork in its attack state touches it. It then eases into that fork's container slot, and later
 * fades in its cooked sprites as roasting phases advance. Update dispatches on the hover,
 * waitToBeCatch and beCatch states. FoodsManager spawns and lists foods, Fork.ForkFood reparents
 * one and calls WaitToBeCatch, and FoodsManager.NextRoastPhase calls NextRoastPhase on each listed
 * food.
 */
using System.Collections;
using UnityEngine;

public class Food : MonoBehaviour
{
    public Animator animator;
    //飞出的速度
    public float maxMoveSpeed = 2f;
    public float rotateSpeed = 100f;
    //出现的距离
    public float dis = 1f;
    public float radius = 0.5f;
    public Rigidbody2D rb2d;

    public GameObject objFood;
    public GameObject objShow;
    //插入木叉之前展示
    public SpriteRenderer[] spriteShow;
    public SpriteRenderer[] spriteUp;
    public SpriteRenderer[] spriteDown;

    public SpriteRenderer cookedSpriteUp;
    public SpriteRenderer cookedSpriteDown;

    public Fork toFork;

    private Vector2 velocity = Vector2.zero;
    private int rotateDt = 1;
    public bool stay;

    enum FoodState
    {
        hover,
        waitToBeCatch,
        beCatch,
    }

    private FoodState foodState;

    private GameObject objContainer;

    private int roastPhase;


    private void Start()
    {
        if (!stay)
        {
            float xPos = UnityEngine.Random.Range(12, 14);
            //是左边还是右边
            int side = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
            //顺时针还是逆时针旋转
            rotateDt = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
            xPos *= side;
            float yPos = UnityEngine.Random.Range(-4, 4);
            transform.position = new Vector3(xPos, yPos, 0);
            //向屏幕另一侧抛出
            velocity.x = -UnityEngine.Random.Range(0.5f, maxMoveSpeed) * side * 10;
            velocity.y = 15;

            Singleton<FoodsManager>.Instance.eventForkFinished += Stop;
        }
        else
        {
            velocity = Vector2.zero;
        }

        objShow.SetActive(true);
        objFood.SetActive(false);

        rb2d.AddForce(velocity * 100);

        // Both cooked overlays start fully transparent, and WaitToRoast raises this alpha later.
        // The colour read from the upper sprite is written to both.
        Color color = cookedSpriteUp.color;
        color.a = 0;
        cookedSpriteUp.color = color;
        cookedSpriteDown.color = color;
    }

    private void Update()
    {
        switch (foodState)
        {
            case FoodState.hover:
                UpdateHover();
                break;
            case FoodState.waitToBeCatch:
                UpdateWaitToBeCatch();
                break;
            case FoodState.beCatch:
                break;
            default:
                break;
        }
    }


    private void UpdateHover()
    {
        transform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed * rotateDt);
    }

    private void UpdateWaitToBeCatch()
    {
        Vector2 vec2Start = transform.position;
        Vector2 vec2End = objContainer.transform.position;
        // Eases toward the slot by a share of the remaining gap each frame, about 0.17 at 60 fps,
        // so it slows as it nears. The 0.1 check uses the position before this move.
        transform.position = Vector2.Lerp(vec2Start, vec2End, Time.deltaTime * 10);

        if ((vec2Start - vec2End).magnitude <= 0.1f)
        {
            BeCatch();
        }
    }

    public void NextRoastPhase()
    {
        roastPhase++;
        Debug.Log(roastPhase);
        StartCoroutine(WaitToRoast(Time.deltaTime, roastPhase));
    }

    IEnumerator WaitToRoast(float seconds, int curPhase)
    {
        yield return new WaitForSeconds(seconds);
        int maxRoastProgress = Singleton<ForkManager>.Instance.GetMaxRoastProgress();
        float curCookedPro = curPhase / (float)maxRoastProgress;
        Color color = cookedSpriteUp.color;
        // Alpha rises by the waited time per step, and the target is phase divided by maximum.
        // With a maximum of 3, phase 1 targets about 0.33, which takes some 20 frames at 0.017 s
        // each. The coroutine restarts itself until it reaches the target, then clamps to it.
        color.a += seconds;
        if(color.a >= curCookedPro)
        {
            color.a = curCookedPro;
        }
        else
        {
            StartCoroutine(WaitToRoast(Time.deltaTime, curPhase));
        }
        cookedSpriteUp.color = color;
        cookedSpriteDown.color = color;
    }

    public void WaitToBeCatch(GameObject obj)
    {
        objShow.SetActive(false);
        objFood.SetActive(true);

        //转换为等待状态
        objContainer = obj;
        rb2d.velocity = Vector2.zero;
        rb2d.gravityScale = 0;
        animator.SetInteger("state", 0);
        foodState = FoodState.waitToBeCatch;
    }

    private void BeCatch()
    {
        foodState = FoodState.beCatch;
    }

    /// <summary>
    /// Handler for FoodsManager.eventForkFinished: a food still flying when a fork finishes is
    /// unlisted and destroyed.
    /// </summary>
    private void Stop(object sender, System.EventArgs e)
    {
        Singleton<FoodsManager>.Instance.RemoveFood(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// 碰撞检测，防止提前刷出
    /// </summary>
    /// <param name="collision"></param>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            // Touching this tag spawns a replacement and drops the event subscription, so the
            // destroyed object is not called later. It then unlists and destroys the food.
            case "空气墙":
                Singleton<FoodsManager>.Instance.MakeFood();
                Singleton<FoodsManager>.Instance.eventForkFinished -= Stop;
                Singleton<FoodsManager>.Instance.RemoveFood(this);
                Destroy(gameObject);
                break;
            case "木叉":
                if (foodState != FoodState.hover)
                    return;
                Fork fork = Singleton<ForkManager>.Instance.GetCurFork();
                // The fork must have a free slot, be attacking, and this food must not already
                // have a container. A replacement is spawned before the food is handed to the
                // fork.
                if (!fork.IsFullContainer() && fork.IsAttack() && objContainer == null)
                {
                    Singleton<FoodsManager>.Instance.MakeFood();
                    toFork = fork;
                    fork.ForkFood(this);
                    Singleton<FoodsManager>.Instance.eventForkFinished -= Stop;
                }
                break;
            case "调味刷":
                int curRoastProgress = Singleton<ForkManager>.Instance.GetCurRoastProgress();
                if (curRoastProgress == 1)
                {
                    // The enum cast binds before the subtraction, so progress 1 selects the brush
                    // whose enum value is 0. That brush is then applied to this food and its fork.
                    SeasonBrush brush = Singleton<SeasonBrushManager>.Instance.GetBrush((SeasonBrushType)curRoastProgress - 1);
                    brush.DoSomething(gameObject,toFork);
                }
                break;
            default:
                break;
        }
    }
}
