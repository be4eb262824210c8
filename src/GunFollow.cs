/*
 * Drives the player's gun as a small state machine. In wait it sits at the circle's bottom and
 * holds time frozen until the player presses on the gun itself. That press closes the first-run
 * tips, starts fruit spawning and firing, and switches to moving. In moving, time runs and the gun
 * follows the pointer around the circle's rim. It returns to wait on release, or goes to disable
 * once the manager's isDead is set. Update does nothing once the manager reports isFinished, or
 * after SetAble(false).
 */
using UnityEngine;


public class GunFollow : MonoBehaviour
{
    enum GunState
    {
        wait,//等待
        moving,//移动
        disable,//不可用状态
    }

    GunState gunState;


    public Transform bornPos;

    public Camera mainCamera;
    private float rotateSpeed = 3;
    private Vector3 mousePosWorld;
    public CircleAttribute circleAttribute;
    private int rememberY;
    private bool isFire;

    private bool isAble = true;

    // Start is called before the first frame update
    void Start()
    {
        // Uses the world origin, not bornPos, to place the gun at the circle's lowest point.
        transform.position = new Vector3(0, -circleAttribute.ShowCircleRadius(), 0);

    }

    // Update is called once per frame
    void Update()
    {
        if (KillFoodGameManager.Instance().isFinished)
        {
            return;
        }
        if (!isAble)
        {
            return;
        }
        switch (gunState)
        {
            case GunState.wait:
                UpdateWait();
                break;
            case GunState.moving:
                UpdateMoving();
                break;
            case GunState.disable:

                break;
        }
    }

    public void SetAble(bool val)
    {
        isAble = val;
    }

    void UpdateWait()
    {
        transform.position = new Vector3(0, -circleAttribute.ShowCircleRadius(), 0);
        //点击枪不让时间走，点击枪才开始移动
        Time.timeScale = 0;
        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            // Only a 2D hit on this object's own collider counts; presses anywhere else leave the
            // gun waiting.
            if (hit && hit.collider.gameObject == gameObject)
            {
                //如果玩家点到了枪口表示是要拖动枪口切换状态

                if (Singleton<KillFruitsTips>.Instance != null && Singleton<KillFruitsTips>.Instance.firstRun)
                {
                    Debug.Log("这里播放语音开始吧");
                    Singleton<KillFruitsTips>.Instance.CloseTips();
                }
                gunState = GunState.moving;
                KillFoodGameManager.Instance().gunIsMoving = true;
                //出水果开始的地方
                FruitsManager.Instance().ShowFruits();
                //开始发射
                KillFoodGameManager.Instance().DoFire();
            }
        }

    }

    void UpdateMoving()
    {
        // Time runs again only while the gun is being moved.
        Time.timeScale = 1;
        if (Input.GetMouseButton(0))
        {
            //获取鼠标的世界坐标
            Vector3 mousePos = Input.mousePosition;
            //变换坐标
            mousePosWorld = mainCamera.ScreenToWorldPoint(mousePos);
            //求向量
            Vector2 directionToBornPos = (Vector2)mousePosWorld - (Vector2)bornPos.position;


            // Projects the pointer direction onto the rim. For example, with bornPos at (0,0),
            // radius 3 and the pointer at (4,0), the gun goes to (3,0). A pointer exactly on
            // bornPos gives a zero direction, which puts the gun on bornPos.
            Vector3 jixingPos = directionToBornPos.normalized * circleAttribute.ShowCircleRadius() + (Vector2)bornPos.position;

            jixingPos.z = 0;

            transform.position = jixingPos;
            // Traced: local (0,-3) gives atan(-inf) = -90, plus 90 = 0°. (3,0) gives 90°. (-3,0)
            // gives 0+90-180 = -90°. Each result turns the gun's local up toward its local origin.
            // Subtracting 180 for negative x is needed because Atan alone covers only -90..90 and
            // cannot tell opposite sides apart.
            float val = Mathf.Atan(transform.localPosition.y / this.transform.localPosition.x) * 180 / Mathf.PI + 90;
            if (transform.localPosition.x < 0)
                val = val - 180;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, val));
        }
        if (Input.GetMouseButtonUp(0))
        {
            gunState = GunState.wait;
            KillFoodGameManager.Instance().gunIsMoving = false;
        }

        // This check runs after the release check, so a death on the same frame still ends in
        // disable, a state Update leaves idle.
        if (KillFoodGameManager.Instance().isDead)
        {
            gunState = GunState.disable;
            KillFoodGameManager.Instance().gunIsMoving = false;
        }
    }



}
