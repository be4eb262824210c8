/*
 * One dish on the restaurant menu, with a sequence of stage scenes in flowNames and a progress
 * icon per stage. Show opens the flow panel and turns finished stages green. If every stage is
 * done it serves the dish; if all required fish are in stock it starts a 5-second countdown to the
 * current stage's scene; otherwise it opens the fish bowl with the missing fish highlighted.
 * EnterCurPhase loads the stage scene early or when the countdown ends. Close hides the panel and
 * cancels the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResturantDish : MonoBehaviour
{
    public GameObject objFlow;
    //存放流程的场景名
    public string[] flowNames;
    //存放状态的图标
    public GameObject[] objDishIcons;

    //菜品名
    public string dishName;

    /// <summary>
    /// Index of the next stage, copied from the saved dish data on each Show; EnterCurPhase relies
    /// on Show having set it.
    /// </summary>
    private int curPhase;

    //保存的协程对象
    private Coroutine coroutine;

    public string Voice;

    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// Saves this dish as the selection, unlocks it in the dish data and saves the role's current
    /// transform, then ends through GameManager.GameFinished.
    /// </summary>
    public void SelectDish()
    {
        //保存所选的菜肴
        Singleton<DataManager>.Instance.SaveSelectDish(dishName);

        var dishData = Singleton<DataManager>.Instance.GetDishData(dishName);

        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        VoiceManager.Instance.PlayVoices(Voice);

        //进入菜肴的时候先解锁
        Debug.Log("检测是否有足够的鱼");
        dishData.isLock = false;

        Singleton<DataManager>.Instance.UpdateDishData(dishData);

        List<FishData> noEnoughList = new List<FishData>();
        foreach (var fishName in dishData.listFishes)
        {
            var fishData = Singleton<DataManager>.Instance.GetFishData(fishName);

            Debug.Log(fishData.name + " " + fishData.number);

            //鱼不够的情况，如果储存量小于0
            if (fishData.number <= 0)
            {
                noEnoughList.Add(fishData);
                Debug.Log("缺" + fishName);
            }
        }

        //暂时保存
        GameObject objRole = Singleton<ResturantRole>.Instance.gameObject;
        Singleton<DataManager>.Instance.SaveRoleTransform(objRole.transform.position, objRole.transform.localScale, objRole.transform.localRotation);

        Singleton<GameManager>.Instance.GameFinished();
    }

    public void Show()
    {
        objFlow.SetActive(true);

        var dishData = Singleton<DataManager>.Instance.GetDishData(dishName);
        //获取当前进度
        curPhase = dishData.curPhase;
        Debug.Log("当前阶段为" + curPhase);
        // For example, curPhase 2 colours icons 0 and 1 green, so objDishIcons must hold at least
        // curPhase entries.
        if (curPhase != 0)
        {
            Debug.Log("打钩" + (curPhase - 1));
            for (int i = 0; i < curPhase; i++)
            {
                objDishIcons[i].GetComponent<Image>().color = Color.green;
            }
        }
        //开始直接从curPhase读取curPhase阶段的状态,第一阶段是0
        if (curPhase >= flowNames.Length)
        {
            // Reached when curPhase is at or past the stage count, for example 3 with three
            // flowNames.
            Debug.Log("全部阶段完成");

            foreach (var fishName in dishData.listFishes)
            {
                Singleton<DataManager>.Instance.RequireFish(fishName, -1);
            }

            // The serving animation is chosen from the saved game data's selected dish name, not
            // from this component's dishName; only that one name skips the food transfer from
            // SushiContainers.
            if (Singleton<DataManager>.Instance.GetGameData().selectDishName == "拉面")
            {
                Singleton<ResturantRole>.Instance.StartEatNoodle();
            }
            else
            {
                //发射到角色身上
                Singleton<SushiContainers>.Instance.MoveFoodToRole();

                Singleton<ResturantRole>.Instance.StartEat();
            }


            // Serving also closes the panel, which stops any countdown still pending.
            Close();
        }
        //检测对应的鱼类
        else
        {
            Debug.Log("检测是否有足够的鱼");


            List<FishData> noEnoughList = new List<FishData>();
            foreach (var fishName in dishData.listFishes)
            {
                var fishData = Singleton<DataManager>.Instance.GetFishData(fishName);

                Debug.Log(fishData.name + " " + fishData.number);

                //鱼不够的情况，如果储存量小于0
                if (fishData.number <= 0)
                {
                    noEnoughList.Add(fishData);
                    Debug.Log("缺" + fishName);
                }
            }

            // Any missing fish blocks the stage: the bowl is shown with the list to highlight, and
            // no countdown starts.
            if (noEnoughList.Count > 0)
            {
                Debug.Log("开始通知鱼缸高亮所缺鱼类");

                Singleton<FishBowl>.Instance.Show();
                Singleton<FishBowl>.Instance.HighlightFish(noEnoughList);
            }
            else
            {
                Debug.Log("开始进入当前阶段" + flowNames[curPhase]);

                // The handle is kept so Close or EnterCurPhase can cancel it; otherwise the scene
                // would still load 5 s later after the panel closed.
                coroutine = StartCoroutine(WaitToLoadScene(5));
            }
        }
    }

    public void Close()
    {
        objFlow.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    public void EnterCurPhase()
    {
        // Stopping the countdown first keeps it from calling this again after a manual entry.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        // This guard keeps flowNames from being indexed past its end once every stage is done.
        if (curPhase >= flowNames.Length)
        {
            Debug.Log("全部阶段完成");
            return;
        }

        //暂时保存
        GameObject objRole = Singleton<ResturantRole>.Instance.gameObject;
        // The role transform and dish name are written to DataManager before the stage scene
        // replaces this one.
        Singleton<DataManager>.Instance.SaveRoleTransform(objRole.transform.position, objRole.transform.localScale, objRole.transform.localRotation);
        //跳到对应制作环节
        Singleton<DataManager>.Instance.SaveSelectDish(dishName);
        Singleton<SceneLoader>.Instance.LoadScene(flowNames[curPhase]);
    }

    IEnumerator WaitToLoadScene(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        EnterCurPhase();
    }
}
