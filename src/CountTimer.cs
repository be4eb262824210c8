using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One countdown entry; originTime is kept so a repeating timer can be reset.
/// </summary>
public class TimerEvent
{
    public System.Action callBack;
    public float curTime;
    public float originTime;
    public bool isRepeat;
    public string name;

    public TimerEvent(string name, float time, System.Action callBack, bool isRepeat)
    {
        this.name = name;
        this.originTime = time;
        this.curTime = time;
        this.callBack = callBack;
        this.isRepeat = isRepeat;
    }
}

public class CountTimer : Singleton<CountTimer>
{
    private List<TimerEvent> listTimers = new List<TimerEvent>();

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // The loop walks a copy of the list, so an expired timer can be removed while every other
        // timer still counts down this frame.
        foreach (var item in this.listTimers.ToArray())
        {
            item.curTime -= Time.deltaTime;

            //倒数结束后进入回调
            if (item.curTime <= 0)
            {
                // The callback runs before the timer is removed or reset; it may add or remove
                // timers, since the loop walks a copy.
                item.callBack.Invoke();

                //需要重复的就进行重复
                if (item.isRepeat)
                {
                    item.curTime = item.originTime;
                }
                //不需要就移除掉
                else
                {
                    this.RemoveTimer(item);
                    continue;
                }
            }
        }
    }

    public TimerEvent AddTimer(string name, float time, System.Action callBack, bool isRepeat)
    {
        TimerEvent timerEvent = new TimerEvent(name, time, callBack, isRepeat);
        this.listTimers.Add(timerEvent);
        return timerEvent;
    }

    public void RemoveTimer(TimerEvent timerEvent)
    {
        this.listTimers.Remove(timerEvent);
    }

    /// <summary>
    /// Removes only the first timer with this name; the break also keeps the loop from going on
    /// after the list has changed.
    /// </summary>
    public void RemoveTimer(string name)
    {
        foreach (var item in this.listTimers)
        {
            if (item.name == name)
            {
                this.RemoveTimer(item);
                break;
            }
        }
    }
}
