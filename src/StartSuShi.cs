/*
 * Sets up the title scene. It plays idle loops on the decorative objects, resets the saved game
 * state and the dish data, starts the music and removes any SushiContainers left from a previous
 * round. A repeating invoke then spawns a walking customer every four seconds. When more than one
 * prefab exists, the spawner avoids picking the same prefab twice in a row.
 */
using UnityEngine;
using DragonBones;

public class StartSuShi : MonoBehaviour
{
    public GameObject[] animationOfCustumers;
    public Transform leftBornPos;
    public Transform rightBornPos;
    public GameObject[] objs;
    public bool hasCustumer;
    //将要创建的预制体的索引
    private int lastIndex;
    private int custumerIndex;
    private static StartSuShi _instance;

    //事件间隔时间
    public float repeatTimeSpan = 3.0f;
    //实例化当前脚本变量
    public static StartSuShi Instance()
    {
        return _instance;
    }

    //将_instance设置为当前脚本
    void Awake()
    {
        _instance = this;


    }

    Coroutine coroutine;
    public int layer = 4;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].GetComponent<UnityArmatureComponent>().animation.Play("Idle", 0);
        }


        // The first spawn comes after repeatTimeSpan seconds, and spawns then repeat every 4
        // seconds regardless of that field.
        InvokeRepeating("CreateWalkAlong", repeatTimeSpan, 4);
        DataManager.Instance.SaveGameState(GameState.onTitle);
        DataManager.Instance.InitDish();
        AudioManager.Instance.PlayBGM("正常BGM");
        if(SushiContainers.Instance!=null)
        Destroy(SushiContainers.Instance.gameObject);
        SceneLoader.Instance.ShowScene();
    }



    void CreateWalkAlong()
    {
        custumerIndex = Random.Range(0, animationOfCustumers.Length);
        // On a repeat pick, step to the next prefab, wrapping to 0. Because lastIndex starts at 0,
        // the first spawn is never prefab 0 unless there is only one prefab.
        if (custumerIndex == lastIndex)
        {
            custumerIndex++;
            if (custumerIndex >= animationOfCustumers.Length)
            {
                custumerIndex = 0;
            }
        }
        lastIndex = custumerIndex;

        GameObject newCoustumer = Instantiate(animationOfCustumers[custumerIndex]);
        GameObject objAnimation = newCoustumer.GetComponent<CustumerAnimation>().animation.gameObject;
        int facing = Random.Range(0, 2);
        if (facing == 0)
        {
            newCoustumer.transform.localScale = new Vector3(1, 1, 1);
        }
        if (facing == 1)
        {
            newCoustumer.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Customers spawned on the right each get a sorting order one above the previous one, so
        // newer ones draw in front; customers spawned on the left keep the prefab's order.
        if (newCoustumer.GetComponent<Transform>().localScale.x > 0)
        {
            newCoustumer.transform.SetParent(rightBornPos, false);
            newCoustumer.transform.position = rightBornPos.position;
            objAnimation.GetComponent<UnityArmatureComponent>().sortingOrder = layer + 1;
            layer = objAnimation.GetComponent<UnityArmatureComponent>().sortingOrder;
        }
        else
        {
            newCoustumer.transform.SetParent(leftBornPos, false);
            newCoustumer.transform.position = leftBornPos.position;
        }
    }
}
