/*
 * Drives the blender armature's crank. After the LidOn animation completes, the crank becomes
 * draggable, and circular mouse drags advance the crank animation frame by frame. Each full turn
 * of accumulated angle counts down roundCount, and when it reaches zero the idle animation plays
 * and dragging stops.
 */
using UnityEngine;
using DragonBones;

public class Mincer : Singleton<Mincer>
{
    public UnityArmatureComponent mincerBone;

    public int roundCount = 5;//搅拌的轮次

    //当前累加到的角度
    private float angleMove;

    /// <summary>
    /// Distance from the virtual centre to where the press lands; the centre is placed so the press
    /// sits on the crank's current angle.
    /// </summary>
    public float rotateRadius = 1f;
    private Vector2 rotatePos = Vector2.zero;//搅拌圆心

    private float lastAngle;//上次鼠标落点所在角度

    private enum MincerState
    {
        idle,
        lidOn,
        mixing,
        blend
    }
    private MincerState mincerState;

    private DragonBones.AnimationState curAnimationState;


    // Use this for initialization
    void Start()
    {
        mincerBone.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
        mincerBone.animation.Play("Idle2", 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (mincerState == MincerState.mixing)
        {
            UpdateMixing();
        }
    }

    void UpdateMixing()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //相当于手指落点在面上,
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            curAnimationState = mincerBone.animation.Play("BlendHandleRotate", 1);

            //先把当前角度定位到应该的位置上去
            float curTime = angleMove / 360f * curAnimationState.totalTime;
            mincerBone.animation.GotoAndStopByTime("BlendHandleRotate", curTime);
            float curAngle = curTime / curAnimationState.totalTime * 360f;
            //旋转控制点落在当前角度的面上
            lastAngle = -90 - curAngle;
            if(lastAngle < -180f)
            {
                lastAngle += 360f;
            }
            float radian = lastAngle / 180 * Mathf.PI;
            
            // Offsets the centre so the press lies on the circle at lastAngle; for -90 the centre
            // sits rotateRadius above the press.
            rotatePos = mousePos - new Vector2(rotateRadius * Mathf.Cos(radian), rotateRadius * Mathf.Sin(radian));
            Debug.Log("当前角度为:" + lastAngle.ToString());
            Debug.Log("手指位置:" + mousePos.ToString() + "旋转中心为" + rotatePos.ToString());
        }
        else if (Input.GetMouseButton(0))
        {
            Vector2 downToP = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - rotatePos;
            // Angle of the pointer around the centre in degrees, from -180 to 180. The sign comes
            // from the y offset, since Acos alone gives only 0 to 180.
            float angle = Mathf.Acos(downToP.x / downToP.magnitude) * 180 / Mathf.PI;
            angle = downToP.y < 0 ? -angle : angle;
            // A step that crosses the x axis adds nothing, so the jump between 180 and -180 never
            // counts as a turn.
            if (lastAngle > 0 && angle > 0 ||
                lastAngle < 0 && angle < 0)//两角度都在x轴同侧，存在角度累加
            {
                // Only a falling angle, clockwise in standard axes, adds to the turn; moving the
                // other way updates lastAngle without undoing progress.
                if (lastAngle > angle)
                {
                    float deltaAngle = lastAngle - angle;

                    angleMove += deltaAngle;
                    if (angleMove >= 360f)
                    {
                        angleMove %= 360f;
                        roundCount--;
                        if (roundCount <= 0)//如果转完搅拌了
                        {
                            curAnimationState = mincerBone.animation.Play("Idle", 0);
                            mincerState = MincerState.idle;
                            return;
                        }
                    }
                    curAnimationState = mincerBone.animation.Play("BlendHandleRotate", 1);

                    float curTime = angleMove / 360f * curAnimationState.totalTime;
                    mincerBone.animation.GotoAndStopByTime("BlendHandleRotate", curTime);
                }
            }

            lastAngle = angle;
        }
    }

    /// <summary>
    /// 盖子升起
    /// </summary>
    public void LidOn()
    {
        curAnimationState = mincerBone.animation.Play("LidOn", 1);
        mincerState = MincerState.lidOn;
    }

    /// <summary>
    /// 把握把弄到能搅拌的位置
    /// </summary>
    public void Mixing()
    {
        curAnimationState = mincerBone.animation.GotoAndStopByTime("BlendHandleRotate");
        mincerState = MincerState.mixing;
    }



    private void FinishedAnimation(string type, EventObject eventObj)
    {
        if (type == EventObject.COMPLETE)
        {
            switch (eventObj.animationState.name)
            {
                case "LidOn":
                    Mixing();
                    break;
            }
        }
    }
}
