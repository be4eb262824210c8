/*
 * Peels one crab. Each mouse press whose 2D raycast lands on this object's collider plays the next
 * DragonBones peel step, named from the object's tag and the press count, along with a sound. The
 * third hit reports to the crab manager, schedules a follow-up sound half a second later and makes
 * the crab ignore all later presses.
 */
using UnityEngine;

using DragonBones;

public class Crab : MonoBehaviour
{
    public UnityArmatureComponent crabAnimation; // 龙骨动画组件

    int touchNum; // 点击次数
    
    bool finished;

    void Start()
    {
        crabAnimation.animation.Play("Idle", 1);
    }

    private void Update()
    {
        if(finished)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit && hit.collider.gameObject == gameObject)
            {
                Debug.Log("点中" + gameObject.name);
                // 播放对应的动画
                touchNum++;

                // The name is PeelOff + tag + _Step + count, so a crab tagged T asks for
                // PeelOffT_Step2 on its second hit.
                PlayAnimation("PeelOff" + gameObject.tag + "_Step" + touchNum);
                
                Debug.Log("PeelOff" + gameObject.tag + "_Step" + touchNum);
                
                
                Singleton<AudioManager>.Instance.PlayEffect("剥东西");
                if (touchNum >= 3)
                {
                    CrabManager.Instance.FinishedCrab();
                    Singleton<WaitToDoSomething>.Instance.DoThis(0.5f, () =>
                    {
                        Singleton<AudioManager>.Instance.PlayEffect("通用动作1");
                    });
                    finished = true;
                }
            }
        }
    }

    private void PlayAnimation(string animName)
    {
        crabAnimation.animation.FadeIn(animName, -1f, 1, 0, animName, AnimationFadeOutMode.SameLayerAndGroup);
    }
}
