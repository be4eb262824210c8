/*
 * Drives one walking customer on the selection screen. It walks sideways each frame until the
 * player taps its touch object, then slides to a fixed middle point and swaps to a back-view
 * armature. It then saves the role name and, when that armature's walk finishes, loads the next
 * scene. State only moves forward through walk, goTOMiddle and wait. The shared StartSuShi flag
 * hasCustumer records that some customer was picked, so every other customer stops taking taps.
 */
using UnityEngine;
using DragonBones;

public class CustumerAnimation : MonoBehaviour
{
    /// <summary>
    /// Its PolygonCollider2D is the tap target, and it is switched off once any customer has been
    /// picked.
    /// </summary>
    public GameObject objTouch;
    public float speed = 3;
    public string roleName;
    public UnityArmatureComponent animation;
    public UnityArmatureComponent roleWalkBack;
    public float step = 1;

    private CustumerState custumerState;
    private Vector3 middlePos = new Vector3(0, -5, 0);

    void Start()
    {
        animation.gameObject.SetActive(true);
        // A playTimes of 0 loops the front walk endlessly, unlike the single play of the back view
        // below.
        animation.animation.Play("Walk", 0);

        roleWalkBack.gameObject.SetActive(false);
        // The listener is attached up front so the COMPLETE event raised when the back view's
        // one-play walk ends reaches FinishedAnimation.
        roleWalkBack.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
    }

    void Update()
    {
        // The if has no braces, so only the collider line depends on it; while the flag stays set,
        // this runs every frame and keeps the collider off.
        if(StartSuShi.Instance().hasCustumer)
        objTouch.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        //当已经点中时,开始播放动画
        switch (custumerState)
        {
            //行走状态
            case CustumerState.walk:
                UpdateWalk();
                break;
            //到达中间
            case CustumerState.goTOMiddle:
                UpdateGotoMiddle();
                break;
                //等待选择餐厅
            case CustumerState.wait:
                break;
        }
    }

    //行走状态
    void UpdateWalk()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A tap that lands on UI is ignored, so buttons drawn over the scene don't pick a
            // customer.
            if (CheckClickUIObj.CheckIsClickUIObj())
            {
                return;
            }
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // The first 2D collider hit along the camera ray decides which customer was tapped.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit && hit.collider.gameObject == objTouch.gameObject)
            {
                Debug.Log("点中" + this.gameObject.name);

                Singleton<AudioManager>.Instance.PlayEffect("按钮");

                // Setting the shared flag here is what makes every customer's Update disable its
                // own touch collider.
                StartSuShi.Instance().hasCustumer = true;
                custumerState = CustumerState.goTOMiddle;
            }
        }
        else
        {
            //看不见时候再转向
            if (this.gameObject.GetComponent<Transform>().localScale.x > 0)
            {
                // A positive x scale moves the customer left at speed units per second, and a
                // mirrored scale moves it right.
                transform.Translate(Vector3.left * speed * Time.deltaTime);
            }
            else
            {
                transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
        }

    }

    /// <summary>
    /// 到达中间
    /// </summary>
    void UpdateGotoMiddle()
    {
        Vector2 selfPos = transform.position;
        //OnLeft
        if (selfPos.x >= middlePos.x && transform.localScale.x < 0)
        {
            //OnLeft
            transform.localScale = new Vector3(1, 1, 1);
        }
        // Facing is set from which side of x = 0 the customer is on: at or right of it the scale
        // becomes 1, which is the scale that walks left, and at or left of it the scale becomes
        // -1.
        if (selfPos.x <= middlePos.x && transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        // The step is a fixed 6 units per second and ignores speed; at 60 fps each frame moves 0.1
        // units.
        Vector2 curPos = Vector2.MoveTowards(selfPos, middlePos, Time.deltaTime * 6);
        transform.position = curPos;
        // Arrival is a frame step of 0.01 or less, which happens when MoveTowards has clamped at
        // the target or a frame lasts under about 1/600 s; the position is then snapped exactly to
        // the middle.
        if ((selfPos - curPos).magnitude <= 0.01)
        {
            transform.position = middlePos;
            custumerState = CustumerState.wait;

            //播放指向动画
            Debug.Log("播放进入动画");

            animation.gameObject.SetActive(false);
            roleWalkBack.gameObject.SetActive(true);

            // Playing once, with playTimes 1, makes this armature raise COMPLETE at the end, which
            // starts the scene load in FinishedAnimation.
            roleWalkBack.animation.Play("Walk", 1);
            roleWalkBack.transform.position = roleWalkBack.transform.position + Vector3.up * 2;

            //保存选择的角色，进入餐馆
            Singleton<DataManager>.Instance.SaveSelectRole(roleName);
        }
    }


    void FinishedAnimation(string type, EventObject eventObject)
    {
        // Both the event type and the animation name "Walk" must match before the back view hides
        // and the scene loads.
        if (type == EventObject.COMPLETE)
        {
            if (eventObject.animationState.name == "Walk")
            {
                roleWalkBack.gameObject.SetActive(false);
                Singleton<SceneLoader>.Instance.LoadScene("餐馆内部");
            }
        }
    }

    private enum CustumerState
    {
        walk,
        goTOMiddle,
        wait
    }
}
