/*
 * Casts a fishhook along a computed arc and draws the line behind it. Shoot picks a launch
 * velocity whose arc ends on the target after a time proportional to the distance, precomputes
 * pointCount arc points and pushes the rigidbody, and FixedUpdate then dispatches on the state.
 * While shooting, points are revealed over time until the arc runs out; Suspend then stops the
 * hook and it reels back until the player resets it. Hookup parents the catch to the hook, and
 * each click pulls the hook hookForce closer to the origin.
 */
using UnityEngine;

public class Fishing : Singleton<Fishing>
{
    private enum FishingState
    {
        wait,
        shoot,
        suspend,
        hookup,

    }

    
    public GameObject objFishhook;
    public float gravityScale = 1;
    public int pointCount = 100;
    public float friction = 10;
    public Rigidbody2D rb2d;
    public float backSpeed = 1;
    public float hookForce = 1;

    public GameObject objFishHandler;

    public LineRenderer lineRenderer;

    private float moveTime = 3f;
    private Vector3 originPos = Vector3.zero;
    private Vector2 velocity = Vector2.zero;

    private GameObject objHookup;

    private int curIndex;
    private float maxWaitTime;
    private float waitTime;

    Vector3[] points;

    FishingState fishingState;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public void Init()
    {
        moveTime = 3f;

        curIndex = 0;
        maxWaitTime = 0;
        waitTime = 0;

        originPos = Vector3.zero;

        velocity = Vector2.zero;

        originPos = objFishhook.transform.position;

        fishingState = FishingState.wait;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateWait()
    {

    }

    void UpdateShoot()
    {
        Vector2 bodyVelocity = rb2d.velocity;
        // Gravity is applied by hand as 10 × gravityScale units/s², which matches the 5 ×
        // gravityScale × t² (half of it) used for the arc points.
        bodyVelocity.y += -10f * Time.fixedDeltaTime * gravityScale;
        rb2d.velocity = bodyVelocity;

        lineRenderer.positionCount = curIndex;

        for(int i = 0; i < curIndex; ++i)
        {
            lineRenderer.SetPosition(i, points[i]);
        }

        waitTime += Time.fixedDeltaTime;
        // One more point is revealed every maxWaitTime seconds, several in one step when the
        // interval is shorter than the step; subtracting keeps the leftover time.
        while(waitTime >= maxWaitTime && curIndex <= points.Length) 
        {
            waitTime -= maxWaitTime;
            curIndex++;
        }
        // Running past the last point ends the cast: the hook stops and starts reeling back.
        if(curIndex > points.Length)
        {
            Suspend();
        }
    }

    void UpdateSuspend()
    {
        Vector3 nowPos = objFishhook.transform.position;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the hook returns at backSpeed
        // units per second.
        Vector2 nextPos = Vector2.MoveTowards(nowPos, originPos, Time.deltaTime * backSpeed);

        objFishhook.transform.position = nextPos;

        // Index 1 is the line's free end, since Suspend reduced the line to two points with index
        // 0 at the origin.
        lineRenderer.SetPosition(1, nextPos);

        // The test uses the position from before this step's move. Within 0.1 units the hook snaps
        // home and the player is reset, and the player's Init calls Init here and returns to wait.
        if ((nowPos - originPos).magnitude <= 0.1f)
        {
            objFishhook.transform.position = originPos;

            PlayerController.Instance.Init();
        }
    }

    void UpdateHookup()
    {
        lineRenderer.SetPosition(1, objFishhook.transform.position);
    }


    private void FixedUpdate()
    {
        switch(fishingState)
        {
        case FishingState.wait:
            UpdateWait();
            break;
        case FishingState.shoot:
            UpdateShoot();
            break;
        case FishingState.suspend:
            UpdateSuspend();
            break;
        case FishingState.hookup:
            UpdateHookup();
            break;
        }
    }

    void GetPoints()
    {
        points = new Vector3[pointCount];
        for(int i = 0; i < pointCount; ++i)
        {
            // Point i is where the hook should be after i × maxWaitTime, so the last point falls
            // at moveTime.
            float time = i * maxWaitTime;

            points[i].x = velocity.x * time;
            // This is vy·t - ½·10·gravityScale·t².
            points[i].y = velocity.y * time - 5 * gravityScale * time * time;
            points[i] = points[i] + objFishhook.transform.position;
        }

        curIndex = 1;
        lineRenderer.positionCount = pointCount;
    }

    public void Suspend()
    {
        rb2d.velocity = Vector2.zero;

        fishingState = FishingState.suspend;
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, originPos);

        PlayerController.Instance.Fail();

    }

    public void Turn(int dt)
    {
        Vector3 localScale = objFishHandler.transform.localScale;
        // The magnitude is kept and dt sets the sign, so -1 mirrors the handler horizontally and 1
        // restores it.
        localScale.x = Mathf.Abs(localScale.x) * dt;
        objFishHandler.transform.localScale = localScale;

        originPos = objFishhook.transform.position;
    }


    public void Shoot(Vector2 pos)
    {
        Vector3 dis = (Vector3)pos - objFishhook.transform.position;
        // Flight time grows with distance: 6 units with friction 10 takes 0.6 s, so 100 points are
        // 0.6/99 s apart.
        moveTime = dis.magnitude / friction;

        maxWaitTime = moveTime / (pointCount - 1);

        rb2d.velocity = Vector2.zero;

        velocity.x = dis.x / moveTime;
        // The extra 5 × gravityScale × moveTime cancels the drop over the flight, so the arc ends
        // at the target; with moveTime 0.6 and scale 1 it adds 3.
        velocity.y = dis.y / moveTime + 5f * gravityScale * moveTime;

        // A default-mode force of velocity / fixedDeltaTime for one step changes velocity by
        // velocity divided by mass, so a unit-mass hook leaves at exactly velocity.
        rb2d.AddForce(velocity/Time.fixedDeltaTime);

        GetPoints();

        fishingState = FishingState.shoot;
    }

    public bool IsShoot()
    {
        if (fishingState != FishingState.shoot) return false;

        return true;
    }

    public void Hookup(GameObject obj)
    {
        objHookup = obj;

        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, originPos);

        objHookup.transform.SetParent(objFishhook.transform, true);

        objHookup.transform.localPosition = Vector3.zero;

        rb2d.velocity = Vector2.zero;

        fishingState = FishingState.hookup;
    }

    public Vector2 GetFishhookOriginPos()
    {
        return originPos;
    }

    public Vector2 GetFishhookDirection()
    {

        return objHookup.transform.position - originPos; 
    }

    public void OnHookupClick()
    {
        Vector2 dis;
        dis = objFishhook.transform.position - originPos;

        float length = dis.magnitude;

        // This moves the hook hookForce closer along the same direction, so a hook 5 units out
        // with hookForce 1 ends 4 units out.
        length -= hookForce;

        dis = dis.normalized * length;

        objFishhook.transform.position = originPos + (Vector3)dis;
        objHookup.GetComponent<AIFish>().OnHookupClick(-hookForce);
    }

    void OnClick()
    {
        Vector3 dis = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        dis -= objFishhook.transform.position;

        moveTime = dis.magnitude / friction;

        maxWaitTime = moveTime / (pointCount -1);

        rb2d.velocity = Vector2.zero;

        velocity.x = dis.x / moveTime;
        velocity.y = dis.y / moveTime + 5f * gravityScale * moveTime;

        rb2d.AddForce(velocity / Time.fixedDeltaTime);

        GetPoints();

        fishingState = FishingState.shoot;
    }

    
}
