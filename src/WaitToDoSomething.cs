using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitToDoSomething : Singleton<WaitToDoSomething>
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    //开启等待做事协程
    public void DoThis(float waitTime, System.Action callback)
    {
        Debug.Log(waitTime.ToString() + "秒后启动协程");
        // WaitForSeconds uses scaled time, so the callback is held while Time.timeScale is zero.
        StartCoroutine(WaitForSomething(waitTime, callback));
    }

    //等待某时间后调用方法(写在协程)
    IEnumerator WaitForSomething(float seconds, System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
