/*
 * Drives one fish as a per-frame state machine. After Init picks a random heading, the fish
 * alternates between swimming and idling through named CountTimer timers. Touching the hook while
 * Fishing reports a shot puts it into a struggle: a bar fills over time, clicks push the bar back,
 * the hook is shoved in a new direction every few seconds, and a full bar lets the fish escape.
 * Reaching the lake surface instead starts reeling, which pulls the hook to its origin and, on
 * arrival, scores the fish, asks FishManager for a replacement and destroys this one.
 */
using UnityEngine;
using DragonBones;

public class AIFish : MonoBehaviour
{
    /// <summary>
    /// Update has no case for wait, so a waiting fish stands still; wait and move both count as
    /// free to be hooked in OnTriggerEnter2D.
    /// </summary>
    private enum FishState
    {
        wait,//寻找下一个地方进发
        move,//随机移动
        beHookup,  //被鱼钩抓住
        beCatch,//被鱼钩抓到，收回到湖面
        runFast,//加速逃跑
    }
    public UnityArmatureComponent fishBone;
    public string fishName;
    public float maxStruggleTime = 3;  //最大的挣扎时间
    public float struggleSpeed = 1;   //挣扎的速度，指的是出去的速度
    public float baseWaitTime = 2.0f;  //基础的等待时间
    public float baseMoveTime = 5.0f;  //基础的移动时间
    public float moveSpeed = 1.0f;     //移动的速度
    public float beCatchSpeed = 5.0f;	//被钓上来的速度
    public float baseTurnDirectionTime = 2.0f; //刷新挣扎方向的基础时间
    public GameObject objStruggle; //挣扎条
    public SpriteRenderer struggle; //挣扎条

    private Vector2 struggleDirection = Vector2.zero; //挣扎方向
    private Vector2 fishhookDirection = Vector2.zero; //鱼钩方向
    private float curTurnTime; //刷新挣扎方向的基础时间
    private float curStruggleTime; //挣扎条的时间
    private Sprite curStruggleSprite; //上一帧生成的挣扎条图片
    /// <summary>
    /// Heading sign, -1 or 1, which multiplies horizontal speed and sets the bone's facing;
    /// RecalcStruggleDirection overwrites it from the sign of the struggle's x.
    /// </summary>
    private int dt;
    /// <summary>
    /// Starts as wait, the first enum value, until Init calls Move.
    /// </summary>
    private FishState fishState;

    void Start()
    {
    }

    public void Init()
    {
        // Integer Random.Range(0, 2) yields 0 or 1, so left and right headings are equally likely.
        dt = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        var scale = this.fishBone.transform.localScale;
        // The bone's x scale is made opposite in sign to the heading: dt 1 gives a negative scale
        // and dt -1 a positive one.
        scale.x = Mathf.Abs(scale.x)* -dt;
        this.fishBone.transform.localScale = scale;
        this.objStruggle.SetActive(false);
        Move();
    }

    // Update is called once per frame
    private void Update()
    {
        switch (this.fishState)
        {
            case FishState.move:
                this.UpdateMove();
                break;

            case FishState.beHookup:
                this.UpdateBeHookup();
                break;

            case FishState.beCatch:
                this.UpdateBeCatch();
                break;

            case FishState.runFast:
                this.UpdateRunFast();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 移动的更新
    /// </summary>
    private void UpdateMove()
    {
        Vector3 targetPos = transform.position;
        targetPos.x += this.moveSpeed * this.dt * Time.deltaTime;
        // Crossing -14 or 14 shifts the fish 24 units across, which lands it inside the band so it
        // does not wrap again next frame; for example, x -14.01 becomes 9.99.
        if (targetPos.x <= -14.0f)
        {
            targetPos.x += 24.0f;
        }
        else if (targetPos.x >= 14.0f)
        {
            targetPos.x -= 24.0f;
        }
        this.transform.position = targetPos;
    }


    /// <summary>
    /// 被钓上来
    /// </summary>
    private void UpdateBeCatch()
    {
        // destPos holds the hook's current position and targetPos its origin; MoveTowards steps at
        // most beCatchSpeed times deltaTime toward the origin without overshooting.
        Vector3 destPos = Singleton<Fishing>.Instance.objFishhook.transform.position;
        Vector3 targetPos = Singleton<Fishing>.Instance.GetFishhookOriginPos();
        Singleton<Fishing>.Instance.objFishhook.transform.position = Vector2.MoveTowards(destPos, targetPos, Time.deltaTime * this.beCatchSpeed);

        // 如果距离便回到鱼竿上
        if ((destPos - targetPos).magnitude <= 0.1f)
        {
            // The distance was measured before this frame's step, so completion fires on the frame
            // after the hook comes within 0.1 of its origin.
            Singleton<Fishing>.Instance.Suspend();
            Singleton<PlayerController>.Instance.Success();
            // IsMainFish also raises FishManager's catch counter and label when it returns true,
            // so this call both tests and scores.
            if (Singleton<FishManager>.Instance.IsMainFish(this.fishName))
            {
                Singleton<DataManager>.Instance.RequireFish(this.fishName, 1);

                //钓出主角鱼的时候额外加一个金币
                Singleton<GoldManager>.Instance.AddGold(1);
            }
            Singleton<FishManager>.Instance.AddFish(this.gameObject);
            // The replacement is spawned before Destroy, which keeps the number of fish in the
            // lake steady.
            Singleton<FishManager>.Instance.MakeFish();
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 被钓上来中的挣扎更新
    /// </summary>
    private void UpdateBeHookup()
    {
        Texture2D curTexture2D = this.struggle.sprite.texture;
        this.curStruggleTime += Time.deltaTime;
        // Clamps the bar time to maxStruggleTime, so the sprite width below never exceeds the
        // texture.
        this.curStruggleTime = this.curStruggleTime >= this.maxStruggleTime ? this.maxStruggleTime : this.curStruggleTime;
        float textureHeight = curTexture2D.height;
        float textureWidth = curTexture2D.width * this.curStruggleTime / this.maxStruggleTime;
        // A new Sprite is made each frame, cropped from the left edge, and the last frame's one is
        // released; with maxStruggleTime 3 and 1.5 seconds spent the bar is half the texture's width.
        Sprite curSprite = Sprite.Create(curTexture2D, new Rect(0, 0, textureWidth, textureHeight), new Vector2(0, 0.5f));
        Destroy(this.curStruggleSprite);
        this.curStruggleSprite = curSprite;
        this.struggle.sprite = curSprite;

        //如果成功挣扎到上限，则会逃离
        if (this.curStruggleTime >= this.maxStruggleTime)
        {
            transform.SetParent(Singleton<FishManager>.Instance.transform);
            Singleton<TipsFinger>.Instance.Close();
            this.RunFast();
            Singleton<Fishing>.Instance.Suspend();
            Singleton<PlayerController>.Instance.Fail();
        }

        //尝试进行方向改变
        this.curTurnTime -= Time.deltaTime;
        if (this.curTurnTime <= 0)
        {
            // Using += keeps this frame's overshoot. Integer Random.Range(0, 3) adds 0, 1 or 2, so
            // with a base of 2 the next turn comes 2 to 4 seconds later.
            this.curTurnTime += this.baseTurnDirectionTime + Random.Range(0, 3);
            // On a turn frame the hook is not nudged; the new direction applies from the next
            // frame.
            this.RecalcStruggleDirection();
        }
        else //否则根据挣扎方向，不断改变鱼钩的方向
        {
            Vector2 targetPos = Singleton<Fishing>.Instance.objFishhook.transform.position;
            // struggleDirection has length struggleSpeed, so the hook drifts struggleSpeed units
            // per second.
            targetPos += this.struggleDirection * Time.deltaTime;
            Singleton<Fishing>.Instance.objFishhook.transform.position = targetPos;
        }

        var scale = this.fishBone.transform.localScale;
        // Facing is reset every frame from dt alone, without the handler sign that
        // RecalcStruggleDirection folds in.
        scale.x = -Mathf.Abs(scale.x)* dt;
        this.fishBone.transform.localScale = scale;
    }

    /// <summary>
    /// 逃跑更新
    /// </summary>
    private void UpdateRunFast()
    {
        Vector3 targetPos = transform.position;
        // Escaping runs at ten times moveSpeed with no wraparound, until the destroy scheduled by
        // RunFast takes effect.
        targetPos.x += this.moveSpeed * this.dt * Time.deltaTime * 10;
        this.transform.position = targetPos;
    }

    /// <summary>
    /// 重新计算挣扎方向
    /// </summary>
    private void RecalcStruggleDirection()
    {
        this.fishhookDirection = Singleton<Fishing>.Instance.GetFishhookDirection();
        float distance = this.fishhookDirection.magnitude;
        this.struggleDirection = -this.fishhookDirection;
        // Acos gives 0 to 180 degrees from the x component, and the sign of y extends this to -180
        // to 180. For example, a hook direction of (0, -1) gives a struggle of (0, 1), acos(0) =
        // 90, and y > 0 keeps 90.
        float angle = Mathf.Acos(this.struggleDirection.x / distance) * 180 / 3.1415926f;
        angle = this.struggleDirection.y < 0 ? -angle : angle;

        //开始随机
        int directionAround = Random.Range(0, 180);
        // Adds a whole 0 to 179 degrees, turning counterclockwise from the direction straight away
        // from the hook; 90 + 45 = 135 gives about (-0.71, 0.71) times struggleSpeed.
        angle += directionAround;

        //重新计算得出方向
        float x = angle * 3.1415926f / 180;
        this.struggleDirection = new Vector2(this.struggleSpeed * Mathf.Cos(x), this.struggleSpeed * Mathf.Sin(x));

        //固定鱼钩方向，和鱼的方向
        int dt2 = Singleton<Fishing>.Instance.objFishHandler.transform.localScale.x < 0 ? -1 : 1;
        this.dt = this.struggleDirection.x < 0 ? -1 : 1;

        var scale = this.fishBone.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * -dt * dt2;
        this.fishBone.transform.localScale = scale;
        Debug.Log(this.gameObject.name + " " + dt);

    }

    private void Wait()
    {
        this.fishBone.animation.Play("Move", 0);
        // Float Random.Range includes both ends, so the pause lasts between 0 and baseWaitTime + 1
        // seconds. The fishMove timer calls Move, which in turn schedules fishWait, so the two
        // alternate until the timers are removed.
        Singleton<CountTimer>.Instance.AddTimer("fishMove" + this.gameObject.name, this.baseWaitTime + Random.Range(-this.baseWaitTime, 1), Move, false);
        this.fishState = FishState.wait;
    }

    private void Move()
    {
        this.fishBone.animation.Play("Move", 0);
        // With a base of 5, swimming lasts 0 to 6 seconds before Wait.
        Singleton<CountTimer>.Instance.AddTimer("fishWait" + this.gameObject.name, this.baseMoveTime + Random.Range(-this.baseMoveTime, 1), Wait, false);
        this.fishState = FishState.move;
    }

    private void RunFast()
    {
        this.fishBone.animation.Play("Move", 0);
        Singleton<TipsFinger>.Instance.Close();
        this.objStruggle.SetActive(false);
        // The replacement is spawned at the moment of escape; this fish is removed 3 seconds
        // later.
        Singleton<FishManager>.Instance.MakeFish();
        Destroy(this.gameObject, 3.0f);
        this.fishState = FishState.runFast;
    }

    public void BeHookup()
    {
        this.fishBone.animation.Play("Hook", 0);
        Singleton<TipsFinger>.Instance.Show(Vector2.zero);
        this.objStruggle.SetActive(true);
        this.fishState = FishState.beHookup;
    }

    public void OnHookupClick(float demage)
    {
        // The sign of demage decides whether the bar shrinks or grows. The result is floored at 0
        // here, and any excess over maxStruggleTime is clamped and treated as an escape on the
        // next UpdateBeHookup.
        curStruggleTime += demage;
        curStruggleTime = curStruggleTime < 0 ? 0 : curStruggleTime;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "鱼钩")
        {
            // Only a free fish can be hooked, and only while Fishing reports a shot; any other
            // contact is ignored.
            if ((this.fishState == FishState.wait || this.fishState == FishState.move))
            {
                if (!Singleton<Fishing>.Instance.IsShoot())
                {
                    return;
                }
                // Both cycle timers are cancelled, so a pending Move or Wait cannot overwrite the
                // beHookup state.
                Singleton<CountTimer>.Instance.RemoveTimer("fishWait" + this.gameObject.name);
                Singleton<CountTimer>.Instance.RemoveTimer("fishMove" + this.gameObject.name);

                this.BeHookup();
                Singleton<PlayerController>.Instance.Hookup();
                Singleton<Fishing>.Instance.Hookup(this.gameObject);
                this.RecalcStruggleDirection();
                // The first turn after hooking comes after exactly baseTurnDirectionTime, with no
                // random extra.
                this.curTurnTime = this.baseTurnDirectionTime;
            }
        }

        // A separate check: reaching the surface while hooked ends the struggle, while an escaped
        // fish is in runFast and is ignored.
        if (collision.tag == "湖面" && this.fishState == FishState.beHookup)
        {
            //进入被收回的阶段
            Singleton<CountTimer>.Instance.RemoveTimer("fishWait" + this.gameObject.name);
            Singleton<CountTimer>.Instance.RemoveTimer("fishMove" + this.gameObject.name);
            Singleton<TipsFinger>.Instance.Close();
            this.fishBone.animation.Play("Move", 0);
            this.objStruggle.SetActive(false);
            this.fishState = FishState.beCatch;
            // PlayerController.Success is called here on surfacing and again in UpdateBeCatch when
            // the hook arrives home.
            Singleton<PlayerController>.Instance.Success();
        }
    }
}
