/*
 * Ends a sliding-block level. When the object tagged "mainTarget" enters this trigger, the
 * first-run tip is closed and the target's parent MoveObj is sent off to the right. Two seconds
 * later LevelManager advances to the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dest : MonoBehaviour
{
    public LevelManager levelManager;

    private IEnumerator WaitToLoadNextLevel(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        levelManager.NextLevel();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "mainTarget":
                {
                    // 玩家产生动作后移除提示小手
                    if (Singleton<HuarongdaoTips>.Instance != null && Singleton<HuarongdaoTips>.Instance.firstRun) {
                        Debug.Log("需要注意移开所有的障碍物哦");
                        Singleton<HuarongdaoTips>.Instance.CloseTips();
                    }
                    // The collider's parent must carry a MoveObj for this call to work.
                    collider.transform.parent.GetComponent<MoveObj>().Finished(FinishedDirection.moveRight);
                    

                    StartCoroutine(WaitToLoadNextLevel(2.0f));
                    break;
                }
        }
    }
}
