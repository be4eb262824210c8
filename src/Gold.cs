/*
 * Runs one collectable coin. It appears, turns clickable after 0.5 seconds, and when clicked flies
 * to the gold icon of GoldManager. On arrival it adds one gold, tells ResturantRole to remove it,
 * and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gold : MonoBehaviour
{
    public GameObject objTouch;
    public Animator animator;
    private GoldState goldState;
    /// <summary>
    /// Cast to int for the Animator's state parameter: wait is 0, appear 1, idle 2, beTouch 3 and
    /// beSave 4.
    /// </summary>
    enum GoldState
    {
        wait,
        appear,
        idle,
        beTouch,
        beSave,
    }

    private GameObject objGoldBag;
    void Start()
    {
        Appear();
    }

    void Update()
    {
        switch (goldState)
        {
            case GoldState.idle:
                UpdateIdle();
                break;
            case GoldState.beTouch:
                UpdateBeTouch();
                break;
        }
    }

    void UpdateIdle()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit && hit.collider.gameObject == objTouch.gameObject)
            {
                Debug.Log("点中" + objTouch.gameObject.name);
                animator.SetInteger("state", (int)GoldState.wait);
                Singleton<AudioManager>.Instance.PlayEffect("通用动作2");

                // Update ignores wait, so further clicks during the 0.25 second delay do nothing
                // and one coin cannot be collected twice.
                goldState = GoldState.wait;
                StartCoroutine(WaitForAnimation(0.25f, () =>
                {
                    objGoldBag = Singleton<GoldManager>.Instance.imageGold.gameObject;
                    goldState = GoldState.beTouch;
                }));
            }
        }
    }

    void UpdateBeTouch()
    {

        Vector2 curPos = transform.position;
        Vector2 tragetPos = objGoldBag.transform.position;
        // Moves at most 20 units per second toward the icon; the arrival check uses the position
        // from before this step.
        Vector2 resultPos = Vector2.MoveTowards(curPos, tragetPos, Time.deltaTime * 20);
        transform.position = resultPos;
        if ((curPos - tragetPos).magnitude <= 0.01f)
        {
            Singleton<GoldManager>.Instance.AddGold(1);
            Singleton<ResturantRole>.Instance.RemoveGold();
            Singleton<AudioManager>.Instance.PlayEffect("金币收到工具栏");
            goldState = GoldState.beSave;
            Destroy(this.gameObject);
        }

    }

    public void Appear()
    {
        // The animator is given wait while goldState is appear; Update ignores both until Idle
        // runs 0.5 seconds later.
        animator.SetInteger("state", (int)GoldState.wait);
        goldState = GoldState.appear;
        Singleton<AudioManager>.Instance.PlayEffect("金币出现");

        StartCoroutine(WaitForAnimation(0.5f, Idle));
    }

    public void Idle()
    {
        animator.SetInteger("state", (int)GoldState.idle);
        goldState = GoldState.idle;
    }

    IEnumerator WaitForAnimation(float seconds, System.Action act)
    {
        yield return new WaitForSeconds(seconds);
        act();
    }



}
