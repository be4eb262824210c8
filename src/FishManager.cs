/*
 * Runs a timed fishing round. Start looks up the main fish named in saved game data and, if found,
 * shows its icon and counter. It then spawns one fish per prefab slot, starts a CountTimer timer
 * that calls TimeOut after maxTime, and loads the play count from PlayerPrefs. Update shows the
 * remaining time as mm:ss, while AIFish calls IsMainFish and MakeFish as fish are caught or
 * escape. TimeOut increments and saves the play count, closes first-run tips and reports success
 * to SmallGameUI2.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MainFishData
{
    public GameObject prefObj;
    public Sprite sprite;
    public string mainFishName;
}

public class FishManager : Singleton<FishManager>
{
    public float maxTime = 60.0f;
    public GameObject[] prefFishes;
    public GameObject[] bornPoses;
    public MainFishData[] mainFishData;
    public Text textTime;
    public Text textGrade;
    public Image fishImg;
    public GameObject objResult;
    public GameObject objTip;

    /// <summary>
    /// Stays null when no entry matches the saved main fish; MakeFish then draws only from
    /// prefFishes.
    /// </summary>
    private GameObject prefMainFish;
    private float curTime;
    private int curFishCount;
    private int allFishCount;
    private int curPlayTimes;

    // Start is called before the first frame update
    private void Start()
    {
        prefMainFish = null;
        this.fishImg.GetComponent<Animator>().enabled = false;
        this.fishImg.enabled = false;
        this.textGrade.gameObject.SetActive(false);
        string mainFish = Singleton<DataManager>.Instance.GetGameData().mainFish;
        foreach (var item in this.mainFishData)
        {
            if (item.mainFishName == mainFish)
            {
                prefMainFish = item.prefObj;
                this.fishImg.enabled = true;
                this.textGrade.gameObject.SetActive(true);
                this.fishImg.sprite = item.sprite;
                this.fishImg.SetNativeSize();
                this.fishImg.GetComponent<Animator>().enabled = true;
                Singleton<SmallGameUI2>.Instance.objNext.SetActive(false);
                break;
            }
        }
        this.curTime = this.maxTime;
        this.textGrade.text = "X" + curFishCount.ToString();
        this.textTime.text = "00:00";


        // The spawn count equals the number of prefabs, but each spawn is random, so duplicates
        // can appear.
        for (int i = 0; i < prefFishes.Length; i++)
        {
            this.MakeFish();
        }


        // The on-screen countdown in Update and this timer both start from maxTime but count
        // separately.
        Singleton<CountTimer>.Instance.AddTimer("总时间", this.maxTime, this.TimeOut, false);
        objResult.SetActive(false);

        if (!PlayerPrefs.HasKey("playFishingTimes"))
        {
            PlayerPrefs.SetInt("playFishingTimes", 0);
            this.curPlayTimes = 0;
        }
        else
        {
            this.curPlayTimes = PlayerPrefs.GetInt("playFishingTimes");
        }
        Debug.Log("钓鱼游玩次数为" + this.curPlayTimes.ToString());

        Singleton<AudioManager>.Instance.PlayBGM("小游戏BGM");
        Singleton<SceneLoader>.Instance.ShowScene();
    }

    // Update is called once per frame
    private void Update()
    {
        this.curTime -= Time.deltaTime;
        if (this.curTime <= 0)
        {
            this.curTime = 0;
        }
        // The seconds are truncated and split into digits; for example, 75.4 gives min 1 and sec
        // 15, which shows as 01:15.
        int min = (int)this.curTime / 60;
        int minT = min / 10;

        int sec = (int)this.curTime - min * 60;
        int secT = sec / 10;
        min -= minT * 10;
        sec -= secT * 10;

        this.textTime.text = minT.ToString() + min.ToString() + ":" + secT.ToString() + sec.ToString();
    }

    public void TimeOut()
    {
        this.curPlayTimes++;
        PlayerPrefs.SetInt("playFishingTimes", this.curPlayTimes);
        if (Singleton<FishTips>.Instance != null)
        {
            if (Singleton<FishTips>.Instance.firstRun)
            {
                Debug.Log("这里播放语音开始吧");
                Singleton<FishTips>.Instance.CloseTips();
            }
        }

        Singleton<SmallGameUI2>.Instance.Success();
    }

    public bool IsMainFish(string fishName)
    {
        foreach (var item in this.mainFishData)
        {
            if (item.mainFishName == fishName)
            {
                // Every call with a matching name raises the catch counter and refreshes its
                // label.
                this.curFishCount++;
                this.textGrade.text = "X" + this.curFishCount.ToString();
                return true;
            }
        }
        return false;
    }

    public void AddFish(GameObject obj)
    {
    }

    public void MakeFish()
    {
        this.allFishCount++;
        GameObject prefFish = null;
        if (prefMainFish != null)
        {
            // Integer Random.Range(0, 10) yields 0 to 9, and 4 to 9 pass, so there is a 60% chance
            // of the main fish.
            if (Random.Range(0, 10) > 3)
            {
                prefFish = this.prefMainFish;
            }
            else
            {
                prefFish = this.prefFishes[Random.Range(0, this.prefFishes.Length)];
            }
        }
        else
        {
            prefFish = this.prefFishes[Random.Range(0, this.prefFishes.Length)];
        }

        GameObject fish = GameObject.Instantiate(prefFish);
        fish.transform.SetParent(this.transform, false);
        // The running counter makes each name unique, which AIFish relies on to find its own cycle
        // timers.
        fish.name = prefFish.name + this.allFishCount.ToString();

        fish.GetComponent<AIFish>().fishName = prefFish.name;

        fish.GetComponent<AIFish>().Init();
        Vector3 bornPos = this.bornPoses[Random.Range(0, this.bornPoses.Length)].transform.position;
        // Integer Random.Range(-1, 1) yields -1 or 0, so fish are born at or one unit below the
        // chosen point.
        Vector3 randomPos = new Vector3(0, Random.Range(-1, 1), 0);
        fish.transform.position = bornPos + randomPos;
    }
}
