/*
 * Static helpers for drawing distinct random integers: a shuffled range, plus fixed-size sets
 * picked by rejection sampling.
 */
using UnityEngine;

public class IndexRandomNum : MonoBehaviour
{
    /// <summary>
    /// Returns the values minValue to maxValue-1 in random order. Each step picks one of the
    /// needCount values not yet drawn and moves the last undrawn value into its slot. Example: for
    /// 0..2, picking index 1 yields 1 and leaves the pool [0,2], and the remaining two draws empty
    /// it.
    /// </summary>
    public static int[] GetIndexRandomNum(int minValue, int maxValue)
    {
        System.Random r = new System.Random();
        //minValue是从零开始的表示第几个 maxValue表示个数个数 
        int InRandomSize = Mathf.Abs(maxValue - minValue);

        int needCount = InRandomSize;

        int[] default_BuildArray = new int[InRandomSize];//待抽取的数组  

        int[] finalArray = new int[InRandomSize];//待返回的数组  

        //初始化数据  
        int index = 0;
        for (int i = minValue; i < maxValue; i++)
        {
            default_BuildArray[index] = i;
            index++;
        }
        //开始抽取  
        for (int i = 0; i < InRandomSize; i++)
        {

            ////随机取得一个数组的下标 但是此下标对应的值，不在抽取。  
            int ranIndexNum = r.Next(0, needCount);
            finalArray[i] = (default_BuildArray[ranIndexNum]);

            default_BuildArray[ranIndexNum] = default_BuildArray[needCount - 1];
            needCount--;
        }
        return finalArray;
    }


    public static int[] GetRandom(int x)
    {
        int a;
        int b;
        int c;
        int[] one=new int[5];
        // Redraws all three values until they differ. Random.Range with ints excludes x, so x must
        // be at least 3 or the loop never ends. Only the first three of the five slots are filled;
        // the last two keep 0.
        do
        {
            a = Random.Range(0, x);
            b = Random.Range(0, x);
            c = Random.Range(0, x);
            
        } 
        while (a ==b
            ||a==c
            ||b==c);
        one[0] = a;
        one[1] = b;
        one[2] = c;
        return one;

    }

    public static int[] GetRandom5(int x)
    {
        int a;
        int b;
        int c;
        int d;
        int e;
        int f;
        int[] one = new int[6];
        // The same rejection loop, here for six distinct values in [0, x); x must be at least 6.
        do
        {
            a = Random.Range(0, x);
            b = Random.Range(0, x);
            c = Random.Range(0, x);
            d = Random.Range(0, x);
            e = Random.Range(0, x);
            f = Random.Range(0, x);

        }
        while (
               a==f
            || a == b 
            || a == c
            || a == d
            || a == e
            || b == f
            || b == c
            || b == d
            || b == e
            || c == f
            || c == d
            || c == e
            || d == e
            || d == e
            || d == f
            || e == f
            );
        one[0] = a;
        one[1] = b;
        one[2] = c;
        one[3] = d;
        one[4] = e;
        one[5] = f;
        return one;
    }
}
