using UnityEngine;

/// <summary>
/// Carries the finished food from a making scene through 寿司摆盘 into 餐馆内部. Each entry of
/// objContainers is a container whose first child is one food: a making scene fills them (its
/// manager parents food into containers set in the scene, or calls PushSushi), the plating scene
/// takes them out with GetSushi and gives them back with ReadyToBeEat, and the restaurant sends
/// them to the guest, one per Eat. The object survives scene loads until ResturantRole (after
/// eating) or StartSuShi (back at the entry) destroys it.
/// </summary>
public class SushiContainers : Singleton<SushiContainers>
{
    //食物容器，每个容器的第一个子物体是食物
    public GameObject[] objContainers = new GameObject[0];

    //食物飞行速度，每秒单位
    private const float MoveSpeed = 10f;

    //下一个放入食物的容器
    private int _pushIndex;

    //下一个被取出的容器
    private int _getIndex;

    //下一个被吃掉的容器
    private int _eatIndex;

    //每个容器飞向的位置，上菜前为空
    private Vector3[] _targets;

    private void Awake()
    {
        //不销毁
        DontDestroyOnLoad(this.gameObject);
    }

    private void Update()
    {
        if (_targets == null)
        {
            return;
        }

        for (int i = 0; i < _targets.Length && i < objContainers.Length; i++)
        {
            GameObject obj = objContainers[i];
            if (obj == null || !obj.activeSelf)
            {
                continue;
            }

            Vector3 pos = Vector3.MoveTowards(obj.transform.position, _targets[i], Time.deltaTime * MoveSpeed);
            obj.transform.position = pos;

            // 被吃掉的食物到嘴边后消失
            if (i < _eatIndex && (pos - _targets[i]).magnitude <= 0.01f)
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 放入一个做好的食物。It goes into the next container, keeping its place on screen; when
    /// the scene set no container for it, a new one is made at the food.
    /// </summary>
    public void PushSushi(GameObject obj)
    {
        if (_pushIndex >= objContainers.Length)
        {
            System.Array.Resize(ref objContainers, _pushIndex + 1);
        }

        GameObject container = objContainers[_pushIndex];
        if (container == null)
        {
            container = new GameObject("SushiContainer" + _pushIndex);
            container.transform.SetParent(transform, false);
            container.transform.position = obj.transform.position;
            objContainers[_pushIndex] = container;
        }

        obj.transform.SetParent(container.transform, true);
        _pushIndex++;
    }

    /// <summary>
    /// 取出下一个容器，食物是它的第一个子物体。The caller re-parents it; null once every container
    /// has been taken.
    /// </summary>
    public GameObject GetSushi()
    {
        if (_getIndex >= objContainers.Length)
        {
            Debug.Log("容器里没有更多的食物");
            return null;
        }

        GameObject obj = objContainers[_getIndex];
        _getIndex++;
        return obj;
    }

    /// <summary>
    /// 将寿司放回盘内。The plated containers come back under this object, keeping their places, so
    /// they survive the load into 餐馆内部.
    /// </summary>
    public void ReadyToBeEat()
    {
        foreach (GameObject obj in objContainers)
        {
            if (obj != null)
            {
                obj.transform.SetParent(transform, true);
            }
        }
        _getIndex = 0;
    }

    /// <summary>
    /// 发射到角色身上。All the food flies to the guest, keeping its arrangement: the middle of the
    /// food lands on the guest's position.
    /// </summary>
    public void MoveFoodToRole()
    {
        _targets = new Vector3[objContainers.Length];

        Vector3 center = Vector3.zero;
        int count = 0;
        foreach (GameObject obj in objContainers)
        {
            if (obj != null)
            {
                center += obj.transform.position;
                count++;
            }
        }

        if (count == 0)
        {
            return;
        }

        center /= count;
        Vector3 rolePos = Singleton<ResturantRole>.Instance.transform.position;
        for (int i = 0; i < objContainers.Length; i++)
        {
            if (objContainers[i] != null)
            {
                Vector3 pos = objContainers[i].transform.position;
                Vector3 target = pos - center + rolePos;
                // Each food keeps its own depth.
                target.z = pos.z;
                _targets[i] = target;
            }
        }
    }

    /// <summary>
    /// 下一个食物送到嘴边，到达后消失。ResturantRole calls it once per Eat, objContainers.Length times.
    /// The mouth is the guest's position plus ResturantRole.offset.
    /// </summary>
    public void MoveFoodToMouth()
    {
        if (_targets == null)
        {
            MoveFoodToRole();
        }

        if (_eatIndex >= objContainers.Length)
        {
            return;
        }

        GameObject obj = objContainers[_eatIndex];
        if (obj != null)
        {
            ResturantRole role = Singleton<ResturantRole>.Instance;
            Vector3 mouth = role.transform.position + role.offset;
            mouth.z = obj.transform.position.z;
            _targets[_eatIndex] = mouth;
        }
        _eatIndex++;
    }
}
