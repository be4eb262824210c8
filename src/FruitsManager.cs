/*
 * Spawns fruit batches at bornPos through a coroutine that schedules itself again. ShowFruits
 * starts the first batch at once. After each batch spawns, the count and delay of the next batch
 * are chosen from the game manager's current difficulty. The spawned fruits then move by
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//这里管控水果的生成
public class FruitsManager : MonoBehaviour
{
    enum FruitsState
    {
        wait,
        create,
    }

    FruitsState fruitsState;

    public GameObject[] fruitPrefabs;

    public GameObject player;

    public GameObject circle;

    int minCreateNum;//最少生成个数
    int maxCreateNum;//最多生成个数

    public Vector3 circleScale;

    public Transform bornPos;

    private static FruitsManager _instance;

    /// <summary>
    /// Returns whichever FruitsManager ran Awake last, and null before any has.
    /// </summary>
    public static FruitsManager Instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }






    public void ShowFruits()
    {
        // The int upper bound is exclusive, so the first batch holds 1 or 2 fruits.
        int firstNum = UnityEngine.Random.Range(1, 3);
        StartCoroutine(CreateFruits(firstNum, 0));
    }

    IEnumerator CreateFruits(int createNum, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < createNum; i++)
        {
            int index = UnityEngine.Random.Range(0, fruitPrefabs.Length);
            GameObject fruit = Instantiate(fruitPrefabs[index]);

            // Because worldPositionStays is false and the world position is then set directly,
            // each fruit sits exactly on bornPos. The random z rotation sets the direction it
            // heads out in, since fruits move along their local up.
            fruit.transform.SetParent(bornPos.transform, false);
            fruit.transform.localScale = new Vector3(0.8f, 0.8f, 0);
            fruit.transform.position = bornPos.position;
            fruit.transform.Rotate(0, 0, UnityEngine.Random.Range(0, 360));
        }

        if (KillFoodGameManager.Instance().difficulty <= 4)
        {
            minCreateNum = 1;
            maxCreateNum = KillFoodGameManager.Instance().difficulty;
            waitTime = UnityEngine.Random.Range(2f, 4f);//随机等待2-4秒生成下一批
        }
        else
        {
            minCreateNum = 1;
            maxCreateNum = 4;
            waitTime = UnityEngine.Random.Range(1.3f, 2f);
        }
        // The upper bound is exclusive. At difficulty 3 the next batch is 1 or 2. Above 4 it is 1
        // to 3. At difficulty 1, min equals max and Unity returns 1.
        int nextNum = UnityEngine.Random.Range(minCreateNum, maxCreateNum);
        StartCoroutine(CreateFruits(nextNum, waitTime));
    }
}
