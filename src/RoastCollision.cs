/*
 * Passes brush contacts on a fork to the brush for the current roast stage. When a trigger tagged
 * as a brush enters, each food on the linked fork is handed to that brush.
 */
using UnityEngine;

public class RoastCollision : MonoBehaviour
{
    //被加碰撞的木叉
    public Fork fork;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("碰到" + collision.gameObject.name);
        switch (collision.tag)
        {
            case "调味刷":
                int curRoastProgress = ForkManager.Instance.GetCurRoastProgress();
                // Nothing is done here at progress 1.
                if (curRoastProgress == 1)
                {
                    return;
                }
                // Progress 2 selects brush type value 1, following the same minus-one mapping used
                // by ForkManager.
                SeasonBrush brush = SeasonBrushManager.Instance.GetBrush((SeasonBrushType)(curRoastProgress - 1));
                foreach (Food food in fork.listFood)
                {
                    brush.DoSomething(food.gameObject, fork);
                }
                break;
        }
    }
}
