/*
 * Aims and launches the fishing hook. While hovering, the arrow sweeps its z angle between -180
 * and 0 degrees and tells Fishing which way to face. OnCharge freezes the direction and grows a
 * preview line with held time, capped at maxWaitTime and reported to CutFoodCharge. OnShoot turns
 * the charge into a target point for Fishing.Shoot. OnCharge acts only in hover, OnShoot only in
 * charge, and Init returns the arrow to hover.
 */
using UnityEngine;

public class Arrow : Singleton<Arrow>
{
    protected enum ArrowState
    {
        charge,     //正在蓄力中
        shoot,      //飞出中
        hover,      //悬浮中
    }

    public float shootSpeed = 1.0f;
    public float rotateSpeed = 1.0f;
    public float startAngle = -90.0f;
    public float maxWaitTime = 2.0f;
    public LineRenderer line1;
    public LineRenderer line2;

    private float curAngle;
    private float waitTime;
    /// <summary>
    /// Sweep direction sign; only its sign is reset at the bounds, so its magnitude scales
    /// rotateSpeed.
    /// </summary>
    public int dt = -1;
    private Vector2 curDirection = Vector2.zero;
    private ArrowState arrowState = ArrowState.hover;

    // Start is called before the first frame update
    private void Start()
    {
        this.curAngle = startAngle;
        this.curDirection = Vector2.zero;
        this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, curAngle));
    }

    // Update is called once per frame
    private void Update()
    {
        switch (this.arrowState)
        {
            case ArrowState.charge:
                this.UpdateCharge();
                break;

            case ArrowState.hover:
                this.UpdateHover();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 当位于充能阶段
    /// </summary>
    private void UpdateCharge()
    {
        this.waitTime += Time.deltaTime;

        //计算蓄力
        this.waitTime = this.waitTime >= maxWaitTime ? maxWaitTime : this.waitTime;
        Singleton<CutFoodCharge>.Instance.SetValue(this.waitTime, this.maxWaitTime);

        //修改蓄力时的线条
        Vector3 targetPos = this.curDirection * waitTime * this.shootSpeed + (Vector2)this.transform.position;
        this.line1.SetPosition(1, targetPos);
        this.line2.SetPosition(1, targetPos);
    }

    /// <summary>
    /// 悬浮的时候
    /// </summary>
    private void UpdateHover()
    {
        // The bounds are checked before stepping, so the angle may pass -180 or 0 by one frame's
        // step; past -180 it turns up and past 0 down, so it never flips back outward.
        if (this.curAngle <= -180 || this.curAngle >= 0)
        {
            this.dt = this.curAngle <= -180 ? Mathf.Abs(this.dt) : -Mathf.Abs(this.dt);
        }
        this.curAngle += this.dt * this.rotateSpeed * Time.deltaTime;

        // Angles from -90 to 0 point down to right and give 1; anything below -90 points left and
        // gives -1.
        Singleton<Fishing>.Instance.Turn(this.curAngle >= -90 ? 1 : -1);

        this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, curAngle));
    }

    /// <summary>
    /// 开始活动
    /// </summary>
    public void Init()
    {
        this.waitTime = 0;
        this.arrowState = ArrowState.hover;
    }

    /// <summary>
    /// 充能
    /// </summary>
    public void OnCharge()
    {
        if (this.arrowState == ArrowState.hover)
        {
            // Degrees to radians; -90 gives the unit vector (0, -1), straight down.
            float angle = this.curAngle * 3.1415926f / 180;

            this.curDirection = new Vector2(1.0f * Mathf.Cos(angle), 1.0f * Mathf.Sin(angle));
            this.waitTime = 0;

            //渲染箭头线条
            this.line1.positionCount = 2;
            // line1 starts at the arrow and line2 at the hook, and both share the same end point
            // set in UpdateCharge.
            this.line1.SetPosition(0, this.transform.position);
            this.line2.positionCount = 2;
            this.line2.SetPosition(0, Singleton<Fishing>.Instance.objFishhook.transform.position);

            this.arrowState = ArrowState.charge;
        }
    }

    /// <summary>
    /// 发射
    /// </summary>
    public void OnShoot()
    {
        if (this.arrowState == ArrowState.charge)
        {
            //获取终点
            this.curDirection = curDirection * waitTime * this.shootSpeed;
            Vector2 destPos = this.curDirection + (Vector2)this.transform.position;
            this.line1.positionCount = 0;
            this.line2.positionCount = 0;
            Singleton<Fishing>.Instance.Shoot(destPos);

            // Update has no shoot case, so the arrow stays frozen until Init sets hover again.
            this.arrowState = ArrowState.shoot;
        }
    }
}
