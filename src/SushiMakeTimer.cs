/*
 * Counts elapsed making time upward from the saved makeTime and shows it as MM:SS while running.
 * StartTimer and PauseTimer toggle counting, StopTimer also zeroes the count, and RecordTime saves
 * curTime together with allTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class SushiMakeTimer : Singleton<SushiMakeTimer>
{
    /// <summary>
    /// 制作所需时间
    /// </summary>
    public float allTime = 60f;
    /// <summary>
    /// 制作花费时间
    /// </summary>
    private float curTime;
    public Text textTime;

    private bool IsStart = false;
    // Start is called before the first frame update
    void Start()
    {
        GameData gameData = DataManager.Instance.GetGameData();
        curTime = gameData.makeTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsStart)
        {
            return;
        }
        curTime += Time.deltaTime;
        // Clamps a negative value, such as a negative saved makeTime, to zero.
        if (curTime <= 0)
        {
            curTime = 0;
        }

        // For 125.7 s: min is 2, giving "02", and sec is 125 − 120 = 5, giving "05", so the
        // display reads "02:05".
        int min = (int)curTime / 60;
        int minT = min / 10;
        int minS = min - minT * 10;

        int sec = (int)curTime - min * 60;
        int secT = sec / 10;
        int secS = sec - secT * 10;

        textTime.text = minT.ToString() + minS.ToString() + ":" + secT.ToString() + secS.ToString();
    }


    public void StartTimer() 
    {
        IsStart = true;
    }

    public void StopTimer() 
    {
        IsStart = false;
        // Unlike PauseTimer, this also discards the elapsed time.
        curTime = 0;
    }
    /// <summary>
    /// 暂停
    /// </summary>
    public void PauseTimer() 
    {
        IsStart = false;
    }
    /// <summary>
    /// 记录时间
    /// </summary>
    public void RecordTime() 
    {
        DataManager.Instance.SaveMakeTimeAndAllTime(curTime, allTime);
    }
}
