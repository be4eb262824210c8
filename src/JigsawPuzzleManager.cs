/*
 * Tracks the puzzle's progress through public counters that other pieces write: matchedNum from
 * food pieces, finishBottle from bottles, and orderInLayer as a shared running sprite order.
 * Update shows the first bottle after six matches and the second after one bottle finishes. After
 * two bottles it hides both, stops the timer and reports the game finished two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JigsawPuzzleManager : MonoBehaviour
{
    private static JigsawPuzzleManager _instance;

    private int needToMatchedNum = 6;
    
    public GameObject congHuaBottle;
    public GameObject yuMiBottle;

    public int matchedNum;
    
    
    public int orderInLayer = 2;//图层的排序不影响scriptObj中的orderInLayer，所以这里要记录
    public int finishBottle;//记录完成了多少个瓶子
    
    bool finished;

    public static JigsawPuzzleManager Instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    
    void Start()
    {
        Singleton<SushiMakeTimer>.Instance.StartTimer();
        
        SceneLoader.Instance.ShowScene();
    }

    // Update is called once per frame
    void Update()
    {
        if(finished)
            return;
        if (matchedNum >= needToMatchedNum)
        {
            congHuaBottle.SetActive(true);
        }

        // This runs after the match check, so once finishBottle is 1, the first bottle reactivated
        // above is hidden again in the same frame.
        if (finishBottle == 1)
        {
            congHuaBottle.SetActive(false);
            yuMiBottle.SetActive(true);
        }

        if (finishBottle == 2)
        {
            congHuaBottle.SetActive(false);
            yuMiBottle.SetActive(false);

            finished = true;
            Debug.Log("完成");
            
            //记录时间
            Singleton<SushiMakeTimer>.Instance.RecordTime();
            Singleton<SushiMakeTimer>.Instance.StopTimer();
            
            StartCoroutine(WaitForAnimation(2f));
        }
    }

    IEnumerator WaitForAnimation(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameManager.Instance.GameFinished();
    }
}
