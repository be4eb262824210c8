/*
 * Steps the player through the sushi phases in objPhases, showing one phase object at a time with
 * a pointer and camera zoom. Every eachPhaseCount phases form one sushi group. When that many are
 * done, the current group flies to its container and a fresh group is created; SushiGroup then
 * calls ShowPhase on arrival to open the next phase. After the last phase the timer is recorded
 * and stopped and the game is marked finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class NigiriSushiManager : Singleton<NigiriSushiManager>
{
    //每个环节的下标
    public GameObject[] objPhases;
    public int eachPhaseCount = 2;

    //寿司组预制体
    public GameObject prefSushiGroup;
    private List<GameObject> listSushiGroup = new List<GameObject>();

    public GameObject[] objSushiContainers;

    public GameObject objShrimp;
    public GameObject objTunas;
    public GameObject objSquid;
    //当前环节
    private int curPhase = 0;

    //当前放在第几个寿司组下面
    private int curSushiGroupIndex = 0;

    // Use this for initialization
    void Start()
    {
        ShowPhaseObj();

        //创建第一个寿司组
        GameObject sushiGroup = Instantiate(prefSushiGroup);
        listSushiGroup.Add(sushiGroup);

        //材料控制
        string dishName = Singleton<DataManager>.Instance.GetGameData().selectDishName;
        if (dishName != null)
        {
            // An unmatched name enables none of the three ingredient objects.
            switch (dishName)
            {
                case "虾生寿司":
                    objShrimp.SetActive(true);
                    break;
                case "鱿鱼寿司":
                    objSquid.SetActive(true);
                    break;
                case "金枪鱼寿司":
                    objTunas.SetActive(true);
                    break;
            }
        }

        //开始计时
        Singleton<SushiMakeTimer>.Instance.StartTimer();

        Singleton<SceneLoader>.Instance.ShowScene();
        
    }

    // Update is called once per frame
    void Update()
    {
 
    }

    public int GetCurPhase()
    {
        return curPhase;
    }

    public void ShowPhaseObj()
    {
        objPhases[curPhase].gameObject.SetActive(true);
        Singleton<TipsFinger>.Instance.Show(objPhases[curPhase].transform.position);
        Singleton<SushiCamera>.Instance.BiggerAndMoveTo(objPhases[curPhase].transform.position);
    }

    public void ClosePhaseObj()
    {
        objPhases[curPhase].gameObject.SetActive(false);
    }

    public void NextPhase()
    {
        curPhase++;
        Singleton<TipsFinger>.Instance.Close();

        // With eachPhaseCount 2, moving from phase 0 to 1 shows phase 1 at once. Reaching phase 2
        // sends group 0 to container 0 and waits for its arrival before phase 2 opens.
        if (curPhase % eachPhaseCount == 0)
        {
            //开始移动上一坨寿司到碗中
            listSushiGroup[curSushiGroupIndex].GetComponent<SushiGroup>().MoveTo(objSushiContainers[curSushiGroupIndex]);
            curSushiGroupIndex ++;
            //创建另一个寿司组
            GameObject sushiGroup = Instantiate(prefSushiGroup);
            listSushiGroup.Add(sushiGroup);
        }
        else
        {
            ShowPhase();
        }
    }

    public GameObject GetCurSushiGroup()
    {
        return listSushiGroup[curSushiGroupIndex];
    }

    public void ShowPhase()
    {
        //如果所有环节做完，则记录时间
        if (curPhase >= objPhases.Length)
        {
            Debug.Log("东西全部捏好");
            Singleton<SushiMakeTimer>.Instance.RecordTime();
            Singleton<SushiMakeTimer>.Instance.StopTimer();
            Singleton<GameManager>.Instance.GameFinished();
            //停止刷新
            curPhase = objPhases.Length;
        }
        else
        {
            ShowPhaseObj();
        }
    }
}
