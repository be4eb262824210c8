/*
 * Holds round state for the fruit-shooting game, which other classes reach through the static
 * Instance set in Awake. Until isFinished, each Update sets the target to 3 + 2 × difficulty and
 * refreshes the three labels. It then ends the round on success, when the shot count reaches the
 * target, or on isDead, which a fruit sets when it reaches the rim. Both endings freeze time, stop
 * firing and add one to the saved play count. Firing is a coroutine that restarts itself and
 * stores its latest handle so DoFire and StopFire can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class KillFoodGameManager : MonoBehaviour
{
    //目标数量
    public int fruitTargetNumber;
    //游戏难度
    public int difficulty;

    //难度Text
    public Text difficultyText;
    //发射数量Text
    public Text shootNumNowText;
    //目标数量Text
    public Text TargetNumText;





    //现在的发射数量
    public int shootNumNow;

    public GameObject bulletPrefab;
    public Transform bulletHolder;

    public GameObject gun;
    public GameObject bornPosObj;
    public GameObject circleObj;
    public Camera mainCamera;


    public GameObject replayUI;

    //是否已经失败
    public bool isDead;
    //是否已经开始游戏
    public bool isStartGame;
    //枪是否正在移动中
    public bool gunIsMoving;

    //发射周期
    public float repeatingTimeSpan = 0.5f; // repeating interval
    //射击特效
    public GameObject shootingEffect;
    //过关特效
    public GameObject nextLevelEffect;

    public bool isFinished;
    //玩过小游戏总次数
    private int curPlayTimes;


    Coroutine coroutine;
    private static KillFoodGameManager _instance;
    public static KillFoodGameManager Instance()
    {
        return _instance;
    }

    void Awake()
    {
        //获取难度
        difficulty = PlayerPrefs.GetInt("difficulty");


        _instance = this;
        replayUI.SetActive(false);
    }
    void Start()
    {
        if (!PlayerPrefs.HasKey("playKillFoodTimes"))
        {
            PlayerPrefs.SetInt("playKillFoodTimes", 0);
            curPlayTimes = 0;
        }
        else
        {
            curPlayTimes = PlayerPrefs.GetInt("playKillFoodTimes");
        }
        Debug.Log("消灭水果游玩次数为" + curPlayTimes.ToString());
        Singleton<AudioManager>.Instance.PlayBGM("小游戏BGM");
        Singleton<SceneLoader>.Instance.ShowScene();
    }
    // Update is called once per frame
    void Update()
    {
        if (isFinished)
        {
            return;
        }

        //动态变化目标
        fruitTargetNumber = 3 + difficulty * 2;


        shootNumNowText.text = shootNumNow.ToString();
        TargetNumText.text = fruitTargetNumber.ToString();

        difficultyText.text = (difficulty).ToString();


        //完成目标进入下一轮
        if (shootNumNow >= fruitTargetNumber)
        {
            //难度增加
            difficulty += 1;

            //显示过关特效
            Instantiate(nextLevelEffect);
            // The next Awake reads this saved value, so after ReplayButton reloads the scene the
            // round starts one level higher.
            PlayerPrefs.SetInt("difficulty", difficulty);
            //重置数量
            shootNumNow = 0;

            //关闭时间

            Time.timeScale = 0;

            Singleton<GoldManager>.Instance.AddGold(1);
            Debug.Log("通关");
            RecordPlayTimes();
            //成功了！
            Singleton<SmallGameUI>.Instance.Success();
            isFinished = true;
        }

        //没有完成目标，失败
        if (isDead)
        {
            //关闭时间

            Time.timeScale = 0;
            RecordPlayTimes();
            Singleton<SmallGameUI>.Instance.Fail();
            //并且禁用枪
            gun.SetActive(false);
            isFinished = true;
        }
    }

    public void RecordPlayTimes()
    {
        // Both round endings pass through here, which halts the bullet loop.
        StopFire();
        curPlayTimes++;
        PlayerPrefs.SetInt("playKillFoodTimes", curPlayTimes);
    }


    //重新开始
    public void ReplayButton()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("消灭水果");
    }

    public void DoFire()
    {
        // ReferenceEquals checks the raw reference. On the first call the handle is still null and
        // nothing is stopped.
        if (!ReferenceEquals(coroutine, null))
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(Fire());
    }


    public void StopFire()
    {
        // Precondition: DoFire must have run so that coroutine holds a handle.
        StopCoroutine(coroutine);
    }


    IEnumerator Fire()
    {
        // The 0.25 s wait uses scaled time, so firing pauses while timeScale is 0. Each pass
        // spawns one bullet and then starts the next pass, storing its handle so StopFire reaches
        // the newest one.
        yield return new WaitForSeconds(0.25f);
        //开始发射，生成Bullet
        GameObject bulletObj = Instantiate(bulletPrefab);
        bulletObj.transform.SetParent(bulletHolder, false);

        bulletObj.transform.position = gun.transform.position;

        Vector3 direction = (bornPosObj.transform.position - bulletObj.transform.position).normalized;
        // Moves the bullet one world unit from the gun toward bornPosObj, along the normalized
        // direction.
        bulletObj.transform.position += direction;

        coroutine = StartCoroutine(Fire());
    }
}
