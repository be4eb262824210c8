/*
 * Drifts background goods sideways forever. In Start each left item tweens toward a random x
 * between -100 and -150, and each right item toward one between 100 and 150. Each tween lasts 5 to
 * 9 whole seconds and restarts from the item's start position on every loop.
 */
using UnityEngine;
using DG.Tweening;

public class HighRisersGoods : MonoBehaviour
{
    public Transform[] LeftGoods;
    public Transform[] RightGoods;

    // Start is called before the first frame update
    void Start()
    {
        LeftMove();
        RightMove();
    }

    void LeftMove()
    {
        for (int i = 1; i < LeftGoods.Length; i++)
        {
            LeftGoods[i].DOMoveX(Random.Range(-100, -150), Random.Range(5, 10)).SetLoops(-1);
        }
        LeftGoods[0].DOMoveX(Random.Range(-100, -150), Random.Range(5, 10)).SetLoops(-1).onComplete =
            ()=>
            {
                LeftMove();
            };
    }

    void RightMove()
    {
        for (int i = 1; i < RightGoods.Length; i++)
        {
            RightGoods[i].DOMoveX(Random.Range(100, 150), Random.Range(5, 10)).SetLoops(-1);
        }
        RightGoods[0].DOMoveX(Random.Range(100, 150), Random.Range(5, 10)).SetLoops(-1).onComplete =
            () =>
            {
                RightMove();
            };
    }
}
