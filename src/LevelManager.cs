/*
 * Runs one sliding-puzzle level. Start loads the saved level number, instantiates that level's
 * prefab and starts a 60 s timer whose expiry calls TimeOut, while Update shows the remaining
 * time. NextLevel, called by Dest, stops the clock, saves progress and shows the success screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public Text textLevel;
    public Text textTime;

    public GameObject[] prefLevels;

    GameObject objLevel;
    int curLevel = 1;

    float curTime;

    bool _isTime = true;

    int curPlayTimes;

    // Start is called before the first frame update
    void Start()
    {
        Singleton<SceneLoader>.Instance.ShowScene();
        // 游戏入口会将curLevel值保存并传回，所以不用初始化
        if (!PlayerPrefs.HasKey("huarongdaoLevel"))
            PlayerPrefs.SetInt("huarongdaoLevel", 1);
        else
             curLevel = PlayerPrefs.GetInt("huarongdaoLevel");

        textLevel.text = curLevel.ToString();

        // Levels are 1-based, so level 1 uses prefLevels[0]; the prefab needs a Canvas.
        objLevel = Instantiate(prefLevels[curLevel - 1]);
        objLevel.GetComponent<Canvas>().worldCamera = Camera.main;

        // 这里暂时固定60秒，时间走完了的话就展示倒计时结束界面
        curTime = 60f;

        Singleton<CountTimer>.Instance.AddTimer("总时间", 60f, TimeOut, false);

        // 记录玩家游玩次数
        if (!PlayerPrefs.HasKey("playHuarongdaoTimes")) {
            PlayerPrefs.SetInt("playHuarongdaoTimes", 0);
            curPlayTimes = 0;
        } else {
            curPlayTimes = PlayerPrefs.GetInt("playHuarongdaoTimes");
        }
        Debug.Log("华容道游玩次数为" + curPlayTimes.ToString());

        // 播放小游戏BGM
        Singleton<AudioManager>.Instance.PlayBGM("小游戏BGM");
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isTime)
            return;

        // The display clamps at 0; the failure itself comes from the CountTimer callback, not from
        // this countdown.
        curTime -= Time.deltaTime;
        if (curTime <= 0)
        {
            curTime = 0;
        }

        // Formats mm:ss digit by digit; for example, 75.4 s gives minute 1 and second 15, shown as
        // "01:15".
        int minute = (int)curTime / 60;
        int minute1 = minute / 10;
        int second = (int)curTime - minute * 60;
        int second1 = second / 10;
        minute -= minute1 * 10;
        second -= second1 * 10;

        textTime.text = minute1.ToString() + minute.ToString() + ":" + second1.ToString() + second.ToString(); ;

    }

    public void TimeOut()
    {
        // 玩家产生动作后移除提示小手
        if (Singleton<HuarongdaoTips>.Instance != null && Singleton<HuarongdaoTips>.Instance.firstRun) {
            Debug.Log("需要注意移开所有的障碍物哦");
            Singleton<HuarongdaoTips>.Instance.CloseTips();
        }
        Singleton<SmallGameUI>.Instance.Fail();
    }

    public void NextLevel()
    {
        _isTime = false;
        Singleton<CountTimer>.Instance.RemoveTimer("总时间");
        curLevel++;
        // After the last level the saved level resets to 1, and success shows with no ad and no
        // play-count update.
        if(curLevel > prefLevels.Length)
        {
            Debug.Log("关卡已经全部通关");
            PlayerPrefs.SetInt("huarongdaoLevel", 1);
            Singleton<SmallGameUI>.Instance.Success();
            return;
        }
        // 播放插屏广告，不然玩家一直玩下去不会出广告
        
        Singleton<UI_ShowAd>.Instance.LoadNShow(false);

        // Saving the incremented level makes the next load of this scene start at the new level.
        PlayerPrefs.SetInt("huarongdaoLevel", curLevel);
        Singleton<SmallGameUI>.Instance.Success();

        // 记录玩家游玩次数
        RecordPlayTimes();
    }

    // 游玩次数++
    public void RecordPlayTimes() {
        curPlayTimes++;
        PlayerPrefs.SetInt("playHuarongdaoTimes", curPlayTimes);
    }
}
