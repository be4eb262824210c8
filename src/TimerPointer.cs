/*
 * Turns a clock hand through one full revolution as countdownTime runs out, then stops in timeOut.
 * Pause freezes it, and only Start sets run.
 */
using UnityEngine;

public class TimerPointer : Singleton<TimerPointer>
{
    private enum TimerPointerState
    {
        wait,
        run,
        pause,
        timeOut,
    }

    public float countdownTime = 60.0f;

    private float curTime;
    private TimerPointerState timerPointerState;

    // Start is called before the first frame update
    private void Start()
    {
        this.curTime = this.countdownTime;
        this.timerPointerState = TimerPointerState.run;
    }

    // Update is called once per frame
    private void Update()
    {
        if (this.timerPointerState == TimerPointerState.run)
        {
            this.UpdateRun();
        }
    }

    /// <summary>
    /// 时间开始倒数
    /// </summary>
    private void UpdateRun()
    {
        this.curTime -= Time.deltaTime;
        // Floors the time at zero so the hand stops exactly at its end angle.
        this.curTime = this.curTime <= 0 ? 0 : this.curTime;
        // Full time gives 450 degrees, which is the same pose as 90; half time gives 270 and zero
        // gives 90, so the hand ends where it began after one turn.
        float rotateAngle = this.curTime / this.countdownTime * 360 + 90;
        this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotateAngle));
        if(curTime <= 0)
        {
            Debug.Log("时间结束");
            this.timerPointerState = TimerPointerState.timeOut;
        }
    }

    /// <summary>
    /// 时间暂停移动
    /// </summary>
    public void Pause()
    {
        this.timerPointerState = TimerPointerState.pause;
    }
}
