/*
 * Tracks progress of the plating scene through a static instance set in Awake. SushiAttribute and
 * SuShiDecorationAttribute report each placed piece, and the game finishes once both counts reach
 * their thresholds.
 */
using UnityEngine;

public class SuShiManager : MonoBehaviour
{
    //提示箭头
    public TipsDirection tipsFinger1;
    //提示箭头
    public TipsDirection tipsFinger2;

    public GameObject objSushi;
    public GameObject objSushiDest;

    public GameObject objFlower;
    public GameObject objFlowerDest;

    public int orderInLayer = 4;
    public int assortedCount = 5;

    //食物装饰循环
    private int curSushi;
    private int curFlower;


    #region 单例
    private static SuShiManager _instance;

    public static SuShiManager Instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
        // Both direction hints are shown, each from a piece to its destination, before this
        // object's Start runs.
        tipsFinger1.Show(objSushi.transform.position, objSushiDest.transform.position);
        tipsFinger2.Show(objFlower.transform.position, objFlowerDest.transform.position);
    }
    #endregion

    void Start()
    {
        Singleton<SceneLoader>.Instance.ShowScene();
        VoiceManager.Instance.PlayVoices("拖动食材开始摆盘");
  

    }
    //每完成一个食物装饰加1，全部完成时关闭箭头提示
    public void FinishedSushi()
    {
        curSushi++;
        // Three sushi and two flowers are needed. Each hint closes as soon as its own count is
        // met, and whichever counter reaches its threshold last calls GameFinished.
        if (curSushi >= 3)
        {
            tipsFinger1.Close();
            if (curFlower >= 2)
            {
                Singleton<GameManager>.Instance.GameFinished();
            }
        }

    }

    //每完成一个食物装饰加1，全部完成时关闭箭头提示
    public void FinishedFlower()
    {
        curFlower++;
        if (curFlower >= 2)
        {
            tipsFinger2.Close();
            if (curSushi >= 3)
            {
                Singleton<GameManager>.Instance.GameFinished();
            }
        }

    }



}
