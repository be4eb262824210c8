/*
 * Moves the two hand armatures through a pinch cycle. Ready slides the right hand to its ready
 * point, after which Pinch is accepted and plays both hands' start animation. PinchOver sets both
 * hands idle and slides the right hand back to its wait point, returning to wait.
 */
using DragonBones;
using UnityEngine;

public class SushiController : Singleton<SushiController>
{
    public UnityArmatureComponent boneLeftHand;
    public UnityArmatureComponent boneRightHand;

    public Vector2 rightHandWaitPos = Vector2.zero;
    public Vector2 rightHandReadyPos = Vector2.zero;

    /// <summary>
    /// World units per second for both hand slides.
    /// </summary>
    private float rightHandMoveSpeed = 20f;

    private enum SushiControllerState
    {
        wait,
        ready,
        waitToPinch,
        pinching,
        pinchOver
    }

    private SushiControllerState sushiControllerState;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (sushiControllerState)
        {
            case SushiControllerState.ready:
                UpdateReady();
                break;
            case SushiControllerState.pinchOver:
                UpdatePinchOver();
                break;
          
        }
    }

    private void UpdateReady()
    {
        //右手随着时间会移动到可以捏的地方
        Vector2 pos = boneRightHand.transform.position;
        boneRightHand.transform.position = Vector2.MoveTowards(pos, rightHandReadyPos, Time.deltaTime * rightHandMoveSpeed);

        // The distance is checked on the position from before this frame's step, so the switch to
        // waitToPinch comes a frame after the hand arrives within 0.1.
        if ((pos - rightHandReadyPos).magnitude <= 0.1f)
        {
            sushiControllerState = SushiControllerState.waitToPinch;
        }
    }

    private void UpdatePinchOver()
    {
        //右手随着时间会回到等待位置
        Vector2 pos = boneRightHand.transform.position;
        boneRightHand.transform.position = Vector2.MoveTowards(pos, rightHandWaitPos, Time.deltaTime * rightHandMoveSpeed);

        if ((pos - rightHandWaitPos).magnitude <= 0.1f)
        {
            sushiControllerState = SushiControllerState.wait;
        }
    }


    //捏一次
    public bool Pinch(Sushi sushi)
    {
        // Returns false in every other state, letting the caller tell whether the pinch was taken.
        if (sushiControllerState != SushiControllerState.waitToPinch)
        {
            return false;
        }

        boneLeftHand.animation.Play("Start", 1);
        boneRightHand.animation.Play("Start", 1);
        sushiControllerState = SushiControllerState.pinching;
        return true;
    }

    //变换状态到等着捏的状态
    public void WaitToPinch()
    {
        boneLeftHand.animation.Play("Idle", 0);
        boneRightHand.animation.Play("Idle", 0);
        // Skips the slide and allows a pinch at once from any state.
        sushiControllerState = SushiControllerState.waitToPinch;
    }

    //捏完了
    public void PinchOver()
    {
        boneLeftHand.animation.Play("Idle", 0);
        boneRightHand.animation.Play("Idle", 0);
        sushiControllerState = SushiControllerState.pinchOver;
    }

    //准备下个东西
    public void Ready()
    {
        // Starts the slide from the hand's current position, wherever it is.
        sushiControllerState = SushiControllerState.ready;
    }
}
