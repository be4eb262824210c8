/*
 * Owns the pool of live Food objects. It spawns random food prefabs as its own children and keeps
 * them in a list, which is used to broadcast roasting phases or disable colliders. It also raises
 * eventForkFinished so that flying foods remove themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodsManager : Singleton<FoodsManager>
{

    public GameObject[] prefFoods;

    private int allFoodCount = 0;
    private List<Food> listFood = new List<Food>();

    public event System.EventHandler eventForkFinished;


    // Use this for initialization
    void Start()
    {
        // Four foods are thrown at start, and each forked or walled food later requests its own
        // replacement through MakeFood.
        for (int i = 0; i < 4; i++)
        {
            MakeFood();
        }
        Singleton<SushiMakeTimer>.Instance.StartTimer();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MakeFood()
    {
        int index = UnityEngine.Random.Range(0, prefFoods.Length);
        GameObject obj = Instantiate(prefFoods[index]);
        // Passing worldPositionStays false keeps the prefab's coordinates as local ones, and
        // Food.Start then sets the world position.
        obj.transform.SetParent(transform, false);
        listFood.Add(obj.GetComponent<Food>());
    }

    public void NextRoastPhase()
    {
        Debug.Log(listFood.Count);
        foreach (var food in listFood)
        {
            food.NextRoastPhase();
        }
    }

    public void RemoveFood(Food food)
    {
        listFood.Remove(food);
    }

    /// <summary>
    /// 木叉已经完成，开始判断刷出 食物
    /// </summary>
    public void ForkFinished()
    {
        if (eventForkFinished != null)
        {
            eventForkFinished(this, System.EventArgs.Empty);
        }
    }

    public void RemoveCollider()
    {
        foreach (var item in listFood)
        {
            item.transform.GetComponent<CircleCollider2D>().enabled = false;
        }
    }

}
