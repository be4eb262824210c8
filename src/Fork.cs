/*
 * Controls a fork that stabs upward on mouse press and collects foods into a fixed set of
 * container slots. Update runs a state machine: follow waits for input, attack eases toward a
 * point 9 units up, and back returns the fork. When every slot is full, ForkManager is told.
 * Finished then reparents the fork onto a roasting object, and the finished state shrinks it onto
 * that object. Food.OnTriggerEnter2D checks IsFullContainer and IsAttack before calling ForkFood.
 * AddRoast counts per-food roasting steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fork : MonoBehaviour
{
    private enum ForkState
    {
        follow,
        attack,
        finished,
        back,
        wait,
        waitToRoast,
        disable,
    }

    public SpriteRenderer forkSprite;

    //木叉物体
    public GameObject objFork;
    //食物容器
    public GameObject[] objContainers;
    //碰撞物体
    public GameObject objCollision;

    public GameObject objCollisionRoast;

    /// <summary>
    /// 当前烤制过程，所处的物体
    /// </summary>
    GameObject objSave;

    //投掷速度
    public float attackSpeed = 1;
    //投掷位置
    private Vector2 attackPos = Vector2.zero;
    //投掷后返回
    private Vector2 backPos = Vector2.zero;
    //结束时两物体的距离
    private Vector2 originDis = Vector2.zero;

    public List<Food> listFood = new List<Food>();

    //当前木叉状态
    private ForkState forkState;
    //当前已放置食物数
    private int curForkFoodCount;

    //当前烤制阶段已完成数量
    private int curRoastFinished;
    //烤制进度
    private int curRoastProgress;

    private void Start()
    {

    }

    private void Update()
    {
        switch (forkState)
        {
            case ForkState.follow:
                UpdateFollow();
                break;
            case ForkState.attack:
                UpdateAttack();
                break;
            case ForkState.back:
                UpdateBack();
                break;
            case ForkState.finished:
                UpdateFinished();
                break;
            default:
                break;
        }
    }

    private void UpdateFollow()
    {
        if (Input.GetMouseButton(0))
        {
            Attack();
        }
    }

    public void MaxOrder()
    {
        // Layering puts the fork between each food's halves, with the lower half at 13 below the
        // fork at 14 and the upper sprites at 15 and 16, so foods look skewered. NormalOrder keeps
        // the same relation using 3 to 6.
        forkSprite.sortingOrder = 14;
        foreach (var food in listFood)
        {
            foreach (var item in food.spriteShow)
            {
                item.sortingOrder = 16;
            }
            foreach (var item in food.spriteUp)
            {
                item.sortingOrder = 15;
            }
            foreach (var item in food.spriteDown)
            {
                item.sortingOrder = 13;
            }
        }
    }

    public void NormalOrder()
    {
        forkSprite.sortingOrder = 4;
        foreach (var food in listFood)
        {
            foreach (var item in food.spriteShow)
            {
                item.sortingOrder = 6;
            }
            foreach (var item in food.spriteUp)
            {
                item.sortingOrder = 5;
            }
            foreach (var item in food.spriteDown)
            {
                item.sortingOrder = 3;
            }
        }
    }

    private void UpdateAttack()
    {
        //发射
        Vector2 curPos = objFork.transform.position;
        // Lerp by deltaTime times attackSpeed moves a share of the remaining gap per frame, so the
        // throw slows near its target. The 0.3 check uses the position before this move.
        objFork.transform.position = Vector2.Lerp(curPos, attackPos, Time.deltaTime * attackSpeed);

        //当快到达目的地之后，马上返回
        if ((curPos - attackPos).magnitude <= 0.3f)
        {
            // A full fork reports to ForkManager instead of returning, and otherwise it goes back
            // for more food.
            if (curForkFoodCount >= objContainers.Length)
            {
                Singleton<ForkManager>.Instance.FinishedFork(this);
            }
            else
            {
                forkState = ForkState.back;
            }
        }
    }

    private void UpdateBack()
    {
        //返回
        Vector2 curPos = objFork.transform.position;
        // The return uses MoveTowards, a constant attackSpeed units per second, unlike the eased
        // throw.
        objFork.transform.position = Vector2.MoveTowards(curPos, backPos, Time.deltaTime * attackSpeed);

        //回到原位后，继续跟随
        if ((curPos - backPos).magnitude <= 0.2f)
        {
            objFork.transform.position = backPos;
            forkState = ForkState.follow;
        }
    }

    private void UpdateFinished()
    {
        Vector2 vect2Start = objFork.transform.position;
        Vector2 vect2End = objSave.transform.position;
        objFork.transform.position = Vector2.MoveTowards(vect2Start, vect2End, Time.deltaTime * attackSpeed);

        Vector2 curDis = vect2End - vect2Start;
        // Scale is the remaining share of the starting gap, pulled 10% toward 1. Halfway gives 0.5
        // and then 0.55, and arrival gives exactly 0.1, the value the end test needs. The whole
        // fork root is scaled, not only objFork.
        float scale = curDis.magnitude / originDis.magnitude;
        scale += (1 - scale) * 0.1f;
        Vector3 vectScale = transform.localScale;
        vectScale.y = vectScale.z = vectScale.x = scale;
        transform.localScale = vectScale;
        // Both conditions hold only once the fork has reached the object, since the scale can fall
        // to 0.1 only when the gap is zero.
        if ((vect2Start - vect2End).magnitude <= 0.1f && vectScale.x <= 0.1f)
        {
            objFork.transform.position = vect2End;
            Singleton<ForkManager>.Instance.IsFinished();
            forkState = ForkState.disable;
        }
    }

    private void Attack()
    {
        Singleton<AudioManager>.Instance.PlayEffect("刺2");
        //位置更换
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 forkPos = objFork.transform.position;
        // Only x follows the mouse. The fork keeps its own height, which becomes the return point.
        forkPos.x = mousePos.x;
        objFork.transform.position = forkPos;

        //发射
        attackPos = forkPos + Vector2.up * 9;
        backPos = forkPos;
        forkState = ForkState.attack;
    }

    public void AddRoast()
    {
        // Each food needs one step per roast phase, so with 3 slots and progress 2 the fork
        // completes at 6 steps. Calls made after the target is reached are ignored.
        int target = Singleton<ForkManager>.Instance.GetCurRoastProgress() * objContainers.Length;
        if (curRoastFinished >= target)
        {
            return;
        }
        curRoastFinished++;
        Debug.Log(curRoastFinished.ToString() + " max" + target.ToString());
        if (curRoastFinished >= target)
        {
            Debug.Log("完成当前木叉");
            Singleton<ForkManager>.Instance.RoastFinishedCurPhaseFork();
            forkState = ForkState.wait;
        }
    }

    public void ShowTips(int phase)
    {
        switch (phase)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }

    /// <summary>
    /// 固定食物位置
    /// </summary>
    /// <param name="obj"></param>
    public void Finished(GameObject obj)
    {
        objSave = obj;
        // The fork keeps its world position under the new parent so UpdateFinished can move it
        // from where it is. The throwing collider is swapped for the roasting one.
        transform.SetParent(obj.transform, true);
        objCollision.SetActive(false);
        objCollisionRoast.SetActive(true);
        //得到当前的距离
        originDis = obj.transform.position - objFork.transform.position;
        forkState = ForkState.finished;
    }

    public void WaitToRoast()
    {
        forkState = ForkState.waitToRoast;
    }

    public bool IsFullContainer()
    {
        if (curForkFoodCount >= objContainers.Length)
            return true;
        return false;
    }

    public bool IsAttack()
    {
        if (forkState != ForkState.attack)
            return false;
        return true;
    }

    public void ForkFood(Food food)
    {
        if (forkState != ForkState.attack)
            return;

        Singleton<AudioManager>.Instance.PlayEffect("通用动作1");
        curForkFoodCount++;
        // A call past capacity clamps the count and leaves the food unattached.
        if (curForkFoodCount > objContainers.Length)
        {
            curForkFoodCount = objContainers.Length;
            return;
        }

        // The slot index is the count minus one, so the first food goes to slot 0. World position
        // is kept and only local z is cleared, and WaitToBeCatch then eases the food into the
        // slot.
        food.transform.SetParent(objContainers[curForkFoodCount - 1].transform, true);
        Vector3 localPos = food.transform.transform.localPosition;
        localPos.z = 0;
        food.transform.transform.localPosition = localPos;
        listFood.Add(food);

        food.transform.localRotation = Quaternion.Euler(Vector3.zero);
        food.WaitToBeCatch(objContainers[curForkFoodCount - 1]);
    }
}
