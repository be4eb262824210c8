/*
 * Wanders an object along world x within minX to maxX, alternating timed waits with moves in a
 * random direction. Except lets a cooking phase take over: it jumps to the phase's destPos and
 * holds there while keepTime counts down, but only while CookHandler reports fire. ContinueExcept
 * and PauseExcept switch between except and exceptWait. When keepTime runs out, the move cycle
 * resumes. Stop parks it in finished, which Update ignores.
 */
using UnityEngine;

public class FirePointMove : Singleton<FirePointMove>
{
    /// <summary>
    /// Update handles only wait, move and except; the other states leave the object still.
    /// </summary>
    private enum FirePointState
    {
        disable,
        wait,
        move,
        except,
        exceptWait,
        finished,
    }

    public float baseWaitTime = 2.0f;
    public float baseMoveTime = 2.0f;
    public float moveSpeed = 1.0f;
    public float maxX = 1.0f;

    private float curWaitTime;
    private float curMoveTime;
    private int dt = 1;
    private CookPhaseData cookPhaseData;
    private FirePointState firePointState;
    public float minX;

    // Start is called before the first frame update
    private void Start()
    {
        Wait();
    }

    // Update is called once per frame
    private void Update()
    {
        switch (firePointState)
        {
            case FirePointState.move:
                UpdateMove();
                break;

            case FirePointState.wait:
                UpdateWait();
                break;

            case FirePointState.except:
                UpdateExcept();
                break;
        }
    }

    /// <summary>
    /// 等待的更新
    /// </summary>
    private void UpdateWait()
    {
        this.curWaitTime -= Time.deltaTime;
        // Floors the wait at zero so it never goes negative.
        this.curWaitTime = this.curWaitTime <= 0 ? 0 : this.curWaitTime;
        if (this.curWaitTime <= 0)
        {
            this.Move();
        }
    }

    /// <summary>
    /// 移动的更新
    /// </summary>
    private void UpdateMove()
    {
        this.curMoveTime -= Time.deltaTime;
        this.curMoveTime = this.curMoveTime <= 0 ? 0 : this.curMoveTime;

        Vector2 destPos = this.transform.position;
        destPos.x += this.dt * this.moveSpeed * Time.deltaTime;
        // Reaching a limit pins x there for the rest of the move instead of turning back.
        if (destPos.x <= minX)
        {
            destPos.x = minX;
        }
        if (destPos.x >= maxX)
        {
            destPos.x = maxX;
        }

        this.transform.position = destPos;

        if (this.curMoveTime <= 0)
        {
            this.Wait();
        }
    }

    /// <summary>
    /// 特殊阶段的等待
    /// </summary>
    private void UpdateExcept()
    {
        // Time counts down only in except; exceptWait skips this update, so the remaining keepTime
        // is kept for ContinueExcept.
        cookPhaseData.keepTime -= Time.deltaTime;
        cookPhaseData.keepTime = cookPhaseData.keepTime <= 0 ? 0 : cookPhaseData.keepTime;
        if (cookPhaseData.keepTime <= 0)
        {
            Debug.Log("完成特殊阶段");
            this.Move();
        }
    }

    /// <summary>
    /// 移动的时候
    /// </summary>
    private void Move()
    {
        // Integer Random.Range(-1, 1) yields -1 or 0, so with a base of 2 each move lasts 1 or 2
        // seconds.
        this.curMoveTime = this.baseMoveTime + Random.Range(-1, 1);
        this.dt = Random.Range(0, 2) == 0 ? -1 : 1;
        this.firePointState = FirePointState.move;
    }

    /// <summary>
    /// 等待的时候,做清空所有的操作
    /// </summary>
    private void Wait()
    {
        // Same rule as Move: with a base of 2, the wait lasts 1 or 2 seconds.
        this.curWaitTime = this.baseWaitTime + Random.Range(-1, 1);
        this.firePointState = FirePointState.wait;
    }

    /// <summary>
    /// 进入某个特殊的阶段
    /// </summary>
    /// <param name="curCookPhaseData"></param>
    public void Except(CookPhaseData curCookPhaseData)
    {
        this.cookPhaseData = curCookPhaseData;
        Debug.Log("移动火候点到" + this.cookPhaseData.destPos.ToString());
        // destPos is applied as a local position, while moves and the minX to maxX clamp work on
        // world x.
        this.transform.localPosition = this.cookPhaseData.destPos;
        // The state is set to except first because PauseExcept only acts from except; with the
        // fire on, ContinueExcept then leaves it unchanged.
        this.firePointState = FirePointState.except;

        if (Singleton<CookHandler>.Instance.IsOnFire)
        {
            this.ContinueExcept();
        }
        else
        {
            this.PauseExcept();
        }
    }

    /// <summary>
    /// 继续特殊阶段
    /// </summary>
    public void ContinueExcept()
    {
        // Resumes only a paused phase, so calls in wait, move or finished change nothing.
        if (this.firePointState == FirePointState.exceptWait)
        {
            Debug.Log("继续");
            this.firePointState = FirePointState.except;
        }
    }

    /// <summary>
    /// 暂停特殊阶段
    /// </summary>
    public void PauseExcept()
    {
        // Pauses only a running phase, which keeps normal wandering unaffected by the fire turning
        // off.
        if (this.firePointState == FirePointState.except)
        {
            Debug.Log("暂停");
            this.firePointState = FirePointState.exceptWait;
        }
    }

    /// <summary>
    /// 停止所有特效，等待下一次设定
    /// </summary>
    public void Stop()
    {
        this.firePointState = FirePointState.finished;
    }
}
