/*
 * Takes a dish object from SushiContainers, places it under this object, and scales its first
 * child to suit the dish named in the save. While the left mouse button is held after a press that
 * hits this object's 2D collider, the dish is drawn 5 sorting orders higher; releasing the button
 * lowers it by the same 5. MaxOrder and NormalOrder pick which renderer to change by the same dish
 * name that Start used for scaling.
 */
using UnityEngine;
using DragonBones;

public class GetSushiFromContainer : MonoBehaviour
{
    GameObject objSushi;
    GameData gameData;
    bool select;//点击
    //从容器获取后生成在脑袋顶上，播放动画
    void Start()
    {
        //生成
        GameObject obj = Singleton<SushiContainers>.Instance.GetSushi();
        // Passing false keeps the object's local values, and localPosition then puts it at this
        // object's origin.
        obj.transform.SetParent(this.transform, false);
        obj.transform.localPosition = Vector3.zero;
        // The first child holds the dish visual that the later scale and sorting changes act on.
        objSushi = obj.transform.GetChild(0).gameObject;

        // 检索当前菜单的食物大小
        gameData = Singleton<DataManager>.Instance.GetGameData();
        switch (gameData.selectDishName)
        {
            case "虾生寿司":
            case "鱿鱼寿司":
            case "金枪鱼寿司":
                objSushi.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                break;
            case "三文鱼牛油果青瓜卷寿司":
            case "金枪鱼芒果青瓜卷寿司":
                objSushi.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case "鱼子酱军舰寿司":
            case "海胆军舰寿司":
                objSushi.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                break;
            // Ramen keeps its original scale and also gets no sorting change later.
            case "拉面":
                break;
            case "烧烤":
                objSushi.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                //单个
                break;


        }



    }

    // Update is called once per frame
    void Update()
    {
        //点击该物体
        //鼠标按下则置顶orderinlayer
        if (Input.GetMouseButtonDown(0))
        {
            // select stops a second raise while the button is held, so each +5 is matched by
            // exactly one -5 on release.
            if (!select)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
                //射线检测碰撞对象
                if (hit && hit.collider.gameObject == this.gameObject)
                {
                    select = true;
                    MaxOrder();
                }
            }

        }


        //鼠标抬起则为原样
        if (Input.GetMouseButtonUp(0))
        {
            // The order is lowered only if this object was raised on the press, so a release after
            // pressing elsewhere changes nothing.
            if (select)
            {
                select = false;
                NormalOrder();
            }


        }
    }

    //给该物体设置最大orderLayer
    private void MaxOrder()
    {
        // Adds 5 to whatever draws the dish: the bone of each child Sushi for the three plain
        // sushi dishes, the SpriteRenderer for the rolls, the armature for the two gunkan dishes,
        // and Fork's own method for the grill dish.
        switch (gameData.selectDishName)
        {
            case "虾生寿司":
            case "鱿鱼寿司":
            case "金枪鱼寿司":
                SushiGroup sg = objSushi.GetComponent<SushiGroup>();
                for (int i = 0; i < sg.transform.childCount; i++)
                {
                    Sushi sushi = sg.transform.GetChild(i).GetComponent<Sushi>();
                    if (sushi != null)
                    {
                        sushi.boneSushi.sortingOrder += 5;
                    }
                    else
                    {
                        // Children without a Sushi component are logged and skipped.
                        Debug.Log("sg为空");
                    }
                }
                break;
            case "三文鱼牛油果青瓜卷寿司":
            case "金枪鱼芒果青瓜卷寿司":
                objSushi.GetComponent<SpriteRenderer>().sortingOrder += 5;
                break;
            case "鱼子酱军舰寿司":
            case "海胆军舰寿司":
                var unityArmatureComponent = objSushi.GetComponent<UnityArmatureComponent>();
                unityArmatureComponent.sortingOrder += 5;
                break;
            case "拉面":
                break;
            case "烧烤":
                Fork fork = objSushi.GetComponent<Fork>();
                fork.MaxOrder();
                //单个
                break;
        }
    }
    //给该物体设置最小orderLayer
    private void NormalOrder()
    {
        switch (gameData.selectDishName)
        {
            case "虾生寿司":
            case "鱿鱼寿司":
            case "金枪鱼寿司":
                SushiGroup sg = objSushi.GetComponent<SushiGroup>();
                for (int i = 0; i < sg.transform.childCount; i++)
                {
                    Sushi sushi = sg.transform.GetChild(i).GetComponent<Sushi>();
                    if (sushi != null)
                    {
                        sushi.boneSushi.sortingOrder -= 5;
                    }
                    else
                    {
                        Debug.Log("sg为空");
                    }
                }
                break;
            case "三文鱼牛油果青瓜卷寿司":
            case "金枪鱼芒果青瓜卷寿司":
                objSushi.GetComponent<SpriteRenderer>().sortingOrder -= 5;
                break;
            case "鱼子酱军舰寿司":
            case "海胆军舰寿司":
                var unityArmatureComponent = objSushi.GetComponent<UnityArmatureComponent>();
                unityArmatureComponent.sortingOrder -= 5;
                break;
            case "拉面":
                break;
            case "烧烤":
                Fork fork = objSushi.GetComponent<Fork>();
                fork.NormalOrder();
                //单个
                break;
        }
    }




}
