/*
 * Runs the plating panel shown between the stage scenes of a dish. GameFinished loads the selected
 * dish from the save. At phase 0 it calls ShowWhole at once; at any other phase Update first zooms
 * the main camera in, then plays particles and a sound and calls ShowWhole after 1.5 seconds.
 * ShowWhole finds the ScrollDishData for the dish and moves its phase on by one. It then either
 * marks the game finished and loads the restaurant scene after 2 seconds, or plays the scroll
 * animation for the next stage and loads that stage's scene after 3 seconds. Close and
 * EnterNextPhaseNow stop the pending load held in coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

//用来管理摆盘的所有物体生成,读取游戏的进程数据
public class GameManager : Singleton<GameManager>
{
    public string effectName = "完成";
    public Image img;
    public ParticleSystem[] particleSystems;
    //整个面板的框
    public GameObject objWhole;
    public GameObject objCloseBtn;
    public GameObject objGo;
    public UnityArmatureComponent scroll;
    //巻物滚动数据
    public ScrollDishData[] scrollDishData;
    /// <summary>
    /// Set in ShowWhole to the entry whose dishName matches the current dish; the length of its
    /// phaseData is the number of stages.
    /// </summary>
    private ScrollDishData curDishData;


    private Dish dish;
    private Coroutine coroutine;
    private string sceneName;
    private bool showPs;//是否开启展示特效,切换镜头
    void Start()
    {
        //用于监听完成事件
        scroll.AddEventListener(EventObject.COMPLETE, FinishedAnimation);

        foreach (var item in particleSystems)
        {
            item.Stop();
        }
    }


    void Update()
    {
        //从摄像头切整个菜餐盘
        if (showPs)
        {
            Camera camera = Camera.main;
            // Shrinks the orthographic size by one unit per second until it is 4.5 or less;
            // clearing showPs then makes the effects and ShowWhole run only once.
            camera.orthographicSize -= Time.deltaTime;
            if (camera.orthographicSize <= 4.5f)
            {
                showPs = false;
                foreach (var item in particleSystems)
                {
                    item.Play();
                }
                Singleton<AudioManager>.Instance.PlayEffect(effectName);
                StartCoroutine(ShowWhole(1.5f));
            }
        }


    }

    //用于点击下一步
    public void Close()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        Singleton<TipsFinger>.Instance.Close();
        // Resets the progress of every dish and the stored times, so closing the panel abandons
        // the current run.
        Singleton<DataManager>.Instance.InitDish();
        objWhole.gameObject.SetActive(false);
    }

    IEnumerator ShowWhole(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        objWhole.SetActive(true);

        //匹配阶段摆放数据
        foreach (var item in scrollDishData)
        {
            if (item.dishName == dish.name)
            {
                curDishData = item;
                Debug.Log("找到" + dish.name + "阶段" + dish.curPhase);
                break;
            }
        }

        //显示展示面板
        if (dish.curPhase == 0)
        {
            //如果无进度，显示手指提示,显示继续菜单的关闭按钮
            objCloseBtn.SetActive(true);
            Singleton<TipsFinger>.Instance.Show(objGo.transform.position + new Vector3(1f, -1f));
        }
        else
        {
            //不显示x关闭按钮
            objCloseBtn.SetActive(false);
        }

        //如果进入摆放阶段则播放广告
        if (dish.curPhase == 0 || dish.curPhase == 2 || dish.curPhase == 4)
        {
            // An ad is loaded when the phase before advancing is 0, 2 or 4 and does not equal the
            // number of stages.
            if (curDishData.phaseData.Length != dish.curPhase)
            {
                if (dish.curPhase == 0)
                {
                    Singleton<UI_ShowAd>.Instance.LoadNShow(true);
                }
                else
                {
                    Singleton<UI_ShowAd>.Instance.LoadNShow(true);
                }
            }

        }


        //进度加1
        dish.curPhase += 1;
        //阶段制作完成
        if (dish.curPhase > curDishData.phaseData.Length)
        {
            dish.curPhase = curDishData.phaseData.Length;
            img.enabled = false;

            Singleton<DataManager>.Instance.SaveGameState(GameState.onGameFinished);
            Debug.Log("全部阶段完成，2秒后返回餐馆上菜");

            scroll.gameObject.SetActive(false);
            sceneName = "餐馆内部";
            //延时两秒加载场景
            coroutine = StartCoroutine(WaitSomeTime(2f));
        }
        //阶段未完成
        else
        {
            img.enabled = true;
            Singleton<DataManager>.Instance.SaveGameState(GameState.onGame);
            //增加判断进度
            sceneName = curDishData.phaseData[dish.curPhase - 1].gameName;
            scroll.animation.Play(curDishData.phaseData[dish.curPhase - 1].animationName, 1);
            Debug.Log("开始倒计时3秒加载下一个场景");

            //延时三秒加载场景
            coroutine = StartCoroutine(WaitSomeTime(3f));
        }

        if (SceneManager.GetActiveScene().name == "寿司摆盘")
        {
            Debug.Log("将寿司放回盘内");
            Singleton<SushiContainers>.Instance.ReadyToBeEat();
        }
        //更新存档，存储进度
        Singleton<DataManager>.Instance.UpdateDishData(dish);



    }

    //在游戏动画结束
    public void GameFinished()
    {
        Debug.Log("开始获取当前菜式");
        // Uses the dish named by selectDishName in the game file.
        dish = Singleton<DataManager>.Instance.GetDishData(Singleton<DataManager>.Instance.GetGameData().selectDishName);
        Debug.Log("当前菜式" + dish.name);
        //起始阶段摄像机运动
        if (dish.curPhase == 0)
        {
            showPs = false;
            StartCoroutine(ShowWhole(0));
        }
        //其他阶段摄像机运动
        else
        {
            showPs = true;
        }

    }


    IEnumerator WaitSomeTime(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Singleton<SceneLoader>.Instance.LoadScene(sceneName, true, true);
    }


    private void FinishedAnimation(string type, EventObject eventObj)
    {

        switch (type)
        {
            case EventObject.COMPLETE:

                //动画播放完成
                break;
        }
    }

    /*当前面板动画完成之前点击立刻进入下一个阶段*/
    public void EnterNextPhaseNow()
    {
        Singleton<AudioManager>.Instance.PlayEffect("通用动作1");
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        Debug.Log("开始加载下一个场景");
        // Restarts the scene load with no delay; sceneName must already have been set by
        // ShowWhole.
        coroutine = StartCoroutine(WaitSomeTime(0f));
    }



}
