/*
 * Routes pointer events on this object through a small state machine for the fishing game. A press
 * in wait charges the arrow and hides the tip finger, a release in charge fires the arrow, and a
 * click in hookup pulls the hook; any other state and event pair does nothing. Fishing calls Fail
 * when a cast ends and Init once the hook is back, which resets the arrow and hook and returns to
 * wait.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : Singleton<PlayerController>, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    private enum PlayerState
    {
        wait,
        charge,
        shoot,
        hookup,
        fail,
        success,
    }


    PlayerState playerState;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The first press also closes the tips screen while it is on its first run, and is then
        // handled like any other press.
        if (FishTips.Instance != null && FishTips.Instance.firstRun)
        {
            Debug.Log("这里播放语音开始吧");
            FishTips.Instance.CloseTips();
        }

        OnClickDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnClickUp();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickClick();
    }


    public void OnClickDown()
    {
        switch(playerState)
        {
            case PlayerState.wait:
                OnWaitDown();
                break;
        }
    }

    public void OnClickUp()
    {
        switch(playerState)
        {
            case PlayerState.charge:
                OnChargeUp();
                break;
        }
    }

    public void OnClickClick()
    {
        switch(playerState)
        {
            case PlayerState.hookup:
                Fishing.Instance.OnHookupClick();
                break;

        }
    }

    public void Init()
    {
        Arrow.Instance.Init();
        Fishing.Instance.Init();

        playerState = PlayerState.wait;
    }

    public void Fail()
    {
        playerState = PlayerState.fail;
    }

    public void Success()
    {
        playerState = PlayerState.success;
    }

    void OnWaitDown()
    {
        Arrow.Instance.OnCharge();
        TipsFinger.Instance.Close();

        playerState = PlayerState.charge;
    }

    void OnChargeUp()
    {
        Arrow.Instance.OnShoot();

        playerState = PlayerState.shoot;
    }

    public void Hookup()
    {
        playerState = PlayerState.hookup;
    }
}
