/*
 * Runs the crab scene. At start it starts the shared timer, shows the scene, points the tip finger
 * at this object and plays the spoken prompt. Each finished crab lowers crabCount. Once it reaches
 * zero, the time is recorded, the timer stops, the finger hides, and two seconds later the game is
 * reported finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrabManager : Singleton<CrabManager>
{
    
    // Start is called before the first frame update
    void Start()
    {
        Singleton<SushiMakeTimer>.Instance.StartTimer();
        
        SceneLoader.Instance.ShowScene();
        
        TipsFinger.Instance.Show(transform.position);
        
        VoiceManager.Instance.PlayVoices("点击蟹壳，把蟹壳剥下来");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int crabCount = 6;

    public void FinishedCrab()
    {
        crabCount--;
        if(crabCount <= 0)
        {
            //记录时间
            Singleton<SushiMakeTimer>.Instance.RecordTime();
            Singleton<SushiMakeTimer>.Instance.StopTimer();
            
            TipsFinger.Instance.Close();
            StartCoroutine(WaitForAnimation(2f));
        }
    }

    IEnumerator WaitForAnimation(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameManager.Instance.GameFinished();
    }
}
