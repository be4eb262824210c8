/*
 * Coordinates the skewer roasting stage as a singleton. IsFinished spawns the next Fork prefab
 * until finishedFork reaches forkContainers.Length, then hands over to roasting. At that point
 * MoveFork tweens the finished forks one after another from their containers to roastContainers.
 * Other objects report back through FinishedFork (a fork completed), RoastFinishedCurPhaseFork (a
 * fork seasoned) and SoyRemoveOver (a seasoning faded). Progress runs from 1 to maxRoastProgress:
 * each full round of seasoning reports waits roastTime and then fades that stage's seasonings.
 * Once they are all gone, the next brush and tip open; going past the maximum stops fire and
 * timer, and 4 s later the forks go to SushiContainers and the game ends.
 */
using DG.Tweening;
using DragonBones;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ForkManager : Singleton<ForkManager>
{
    /// <summary>
    /// Seconds WaitRoast waits after every fork is seasoned before removing that stage's
    /// seasonings.
    /// </summary>
    public float roastTime = 4f;
    //烤制容器：3个
    public GameObject[] forkContainers;
    //烤制容器：3个
    public GameObject[] roastContainers;
    public GameObject prefFork;

    //当前已经烤制的木叉数量
    private int curRoastPhaseFinishedCount = 0;
    //烤制的木叉数量
    private int finishedFork = 0;

    //当前烤好的进度
    //完成2个步骤
    private int curRoastProgress = 1;
    //最大烤好的进度，完成了3个步骤，就OK啦
    private int maxRoastProgress = 3;

    //当前即将要加的木叉
    private Fork curFork;

    //存储下已经烤制好的木叉
    private List<Fork> listForkFinished = new List<Fork>();

    //正在移动的木叉索引
    private int curMoveForkIndex = 0;
    //已经移除酱油的数量
    private int soyRemoveOver = 0;

    /// <summary>
    /// Set to roast once every fork is placed and to roastOver when all stages are done.
    /// </summary>
    private ForkManagerState forkManagerState = ForkManagerState.wait;

    private enum ForkManagerState
    {
        wait,
        moveFork,
        roast,
        roastOver
    }

    // Start is called before the first frame update
    void Start()
    {
        // With finishedFork at 0, this spawns the first fork.
        IsFinished();
        SceneLoader.Instance.ShowScene();
    }

    private void OnDestroy()
    {
        // Stops the looping fire sound started when the last fork reaches the grill.
        AudioManager.Instance.StopEffect("火焰");
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void UpdateMoveFork() 
    {
        Vector2 curPos = listForkFinished[curMoveForkIndex].transform.position;
        Vector2 targetPos = roastContainers[curMoveForkIndex].transform.position;
        // Closes a 3 × deltaTime fraction of the remaining gap each frame, so the fork slows as it
        // nears the target.
        Vector2 movePos = Vector2.Lerp(curPos, targetPos, Time.deltaTime * 3);
        listForkFinished[curMoveForkIndex].transform.position = movePos;

        Vector2 originDis = targetPos - (Vector2)forkContainers[curMoveForkIndex].transform.position;
        Vector2 curDis = targetPos - curPos;
        Vector3 localScale = listForkFinished[curMoveForkIndex].transform.localScale;
        float diatance = curDis.magnitude;
        // Scale is the fraction of the path already covered, pulled 10% toward 1. At the start 0
        // becomes 0.1, and halfway 0.5 becomes 0.55.
        float scale = 1- diatance / originDis.magnitude;
        scale += (1 - scale) * 0.1f;
        localScale.y = localScale.z = localScale.x = scale;
        listForkFinished[curMoveForkIndex].transform.localScale = localScale;
        float moveDis = (curPos - targetPos).magnitude;
        // Because the lerp only ever closes part of the gap, arrival is accepted within 0.01.
        if (moveDis <= 0.01f)
        {
            listForkFinished[curMoveForkIndex].WaitToRoast();
            AudioManager.Instance.PlayEffect("摆");
            listForkFinished[curMoveForkIndex].NormalOrder();
            curMoveForkIndex++;
            if (curMoveForkIndex >= roastContainers.Length)
            {
                SeasonBrushManager.Instance.InitBrush(SeasonBrushType.soyBrush);
                RoastTips.Instance.ShowTips(0);
                SushiMakeTimer.Instance.StartTimer();
                ShowTips(curRoastProgress);
                forkManagerState = ForkManagerState.roast;
            }
            else
            {
                // MaxOrder is called on the fork about to move, and NormalOrder on each fork as it
                // lands.
                listForkFinished[curMoveForkIndex].MaxOrder();
            }
        }
    }
    private void MoveFork()
    {
        //点击一下排序
        Vector2 targetPos = roastContainers[curMoveForkIndex].transform.position;
        // Each fork moves linearly for 0.8 s while a matching 0.8 s tween scales it to 1.
        listForkFinished[curMoveForkIndex].transform.DOMove(targetPos, 0.8f,false).SetEase(Ease.Linear);
        // Completion is hooked on the scale tween. It bumps curMoveForkIndex and calls MoveFork
        // again, so the forks move strictly one at a time.
        listForkFinished[curMoveForkIndex].transform.DOScale(1, 0.8f).onComplete = delegate ()
        {
            listForkFinished[curMoveForkIndex].transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.2f, 10, 1);
            AudioManager.Instance.PlayEffect("摆1");
            listForkFinished[curMoveForkIndex].NormalOrder();
            curMoveForkIndex++;
            // After the last fork lands, the soy brush and tip 0 open, the timer restarts, and the
            // fire sound loops.
            if (curMoveForkIndex >= roastContainers.Length)
            {
                SeasonBrushManager.Instance.InitBrush(SeasonBrushType.soyBrush);
                RoastTips.Instance.ShowTips(0);
                SushiMakeTimer.Instance.StartTimer();
                ShowTips(curRoastProgress);
                forkManagerState = ForkManagerState.roast;
                AudioManager.Instance.PlayEffect("火焰",true);
            }
            else
            {
                listForkFinished[curMoveForkIndex].MaxOrder();
                MoveFork();
            }
        };

    }

    /// <summary>
    /// 判断并显示
    /// </summary>
    public void IsFinished()
    {
        // All fork slots are filled, so the timer is recorded and stopped and the flow switches to
        // roasting instead of spawning another fork.
        if (finishedFork >= forkContainers.Length)
        {
            FoodsManager.Instance.ForkFinished();
            SushiMakeTimer.Instance.RecordTime();
            SushiMakeTimer.Instance.StopTimer();
            Kitchen.Instance.RoastFood();
            MoveForkToRoast();
            return;
        }
        curFork = Instantiate(prefFork).GetComponent<Fork>();
        // The name carries the fork's index, starting at 0.
        curFork.gameObject.name = "木叉" + finishedFork.ToString();
        // worldPositionStays false keeps the prefab's local transform under the manager.
        curFork.transform.SetParent(transform, false);
    }

    /// <summary>
    /// 展示食物提示
    /// </summary>
    /// <param name="phase"></param>
    public void ShowTips(int phase)
    {
        foreach (Fork fork in listForkFinished)
        {
            fork.ShowTips(phase);
        }
    }

    /// <summary>
    /// 反回当前烤制的木叉
    /// </summary>
    /// <returns></returns>
    public Fork GetCurFork()
    {
        return curFork;
    }
    /// <summary>
    /// 获取当前调味阶段
    /// </summary>
    /// <returns></returns>
    public int GetCurRoastProgress() 
    {
        return curRoastProgress;
    }
    /// <summary>
    /// 获取最大调味阶段
    /// </summary>
    /// <returns></returns>
    public int GetMaxRoastProgress() 
    {
        return maxRoastProgress;
    }

    public void MoveForkToRoast()
    {
        // Starts the chain at curMoveForkIndex, which begins at 0.
        listForkFinished[curMoveForkIndex].MaxOrder();
        MoveFork();
    }

    /// <summary>
    /// 烧烤当前木叉完成
    /// </summary>
    public void RoastFinishedCurPhaseFork() 
    {
        // Because the count is reset to 0 whenever it reaches the length, this early return only
        // triggers when roastContainers is empty.
        if (curRoastPhaseFinishedCount >= roastContainers.Length)
        {
            return ;
        }
        
        curRoastPhaseFinishedCount++;
        // With 3 roast containers, the third report starts the roastTime wait, closes the tip,
        // destroys the current brush and resets the count.
        if (curRoastPhaseFinishedCount >= roastContainers.Length)
        {
            //锁住，等待4s烤制，然后下一阶段
            Debug.Log("全部蘸上了酱油，开始计时4秒");
            StartCoroutine(WaitRoast(roastTime));
            RoastTips.Instance.CloseTips();
            //获取刷子，移除酱油
            SeasonBrushManager.Instance.GetBrush((SeasonBrushType)(curRoastProgress - 1)).RemoveBrush();
            ShowTips(curRoastProgress);
            curRoastPhaseFinishedCount = 0;
        }
    }
    /// <summary>
    /// 酱油移除完毕
    /// </summary>
    public void SoyRemoveOver(Soy soy) 
    {
        soyRemoveOver++;
        int max = 0;
        // The target is recomputed on every call as the total of objContainers across finished
        // forks; for example, 3 forks with 2 each need 6 reports.
        foreach (var fork in listForkFinished)
        {
            max += fork.objContainers.Length;
        }
        if (soyRemoveOver >= max)
        {
            Debug.Log("酱归零");
            NextRoastProgress();
            // Reset so the next stage's seasonings are counted from zero.
            soyRemoveOver = 0;
        }
    }
    private IEnumerator WaitRoast(float seconds) 
    {
        yield return new WaitForSeconds(seconds);
        //工具：移除当前阶段的调味料
        SeasonBrushManager.Instance.GetBrush((SeasonBrushType)(curRoastProgress - 1)).RemoveSeason();
        FoodsManager.Instance.NextRoastPhase();
    }

    private void NextRoastProgress() 
    {
        Debug.Log("开启下一关"+curRoastProgress.ToString());
        curRoastProgress++;
        if (curRoastProgress > maxRoastProgress)
        {
            // Clamped so GetCurRoastProgress keeps returning maxRoastProgress after the end.
            curRoastProgress = maxRoastProgress;
            Debug.Log("恭喜完成全部步骤！");
            AudioManager.Instance.StopEffect("火焰");
            SushiMakeTimer.Instance.RecordTime();
            RemoveCollider();
            FoodsManager.Instance.RemoveCollider();
            SushiMakeTimer.Instance.PauseTimer();
            RoastFire.Instance.Stop();
            forkManagerState = ForkManagerState.roastOver;
            // After 4 seconds, every finished fork goes to SushiContainers and the game ends.
            StartCoroutine(WaitToRemoveFire(4));
            return;
        }
        //开启下一阶段的刷子
        SeasonBrushManager.Instance.InitBrush((SeasonBrushType)(curRoastProgress - 1));
        //开启下一阶段的提示条
        RoastTips.Instance.ShowTips(curRoastProgress - 1);
    }

    /// <summary>
    /// 当一个木叉完成后，通知此进行处理
    /// </summary>
    /// <param name="fork"></param>
    public void FinishedFork(Fork fork)
    {
        if (forkContainers.Length == 0)
        {
            return;
        }
        // The slot is chosen by completion order: the first finished fork gets forkContainers[0].
        fork.Finished(forkContainers[finishedFork]);

        listForkFinished.Add(fork);

        finishedFork++;
    }

    /// <summary>
    /// 判断此木叉是否为已完成的木叉
    /// </summary>
    /// <param name="fork"></param>
    /// <returns></returns>
    public bool IsSaveFork(Fork fork) 
    {
        return listForkFinished.Contains(fork);
    }

    /// <summary>
    /// 屏蔽碰撞
    /// </summary>
    public void RemoveCollider()
    {
        // Disables both collision objects on every finished fork once roasting is over.
        foreach (var fork in listForkFinished)
        {
            fork.objCollision.SetActive(false);
            fork.objCollisionRoast.SetActive(false);
        }
    }

    IEnumerator WaitToRemoveFire(float seconds) 
    {
        yield return new WaitForSeconds(seconds);
        foreach (var fork in listForkFinished)
        {
            SushiContainers.Instance.PushSushi(fork.gameObject);
        }
        GameManager.Instance.GameFinished();
    }
}
