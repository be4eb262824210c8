/*
 * Controls the restaurant customer as a state machine advanced by Update. On a fresh visit it
 * waits for a click, walks to a random seat, and then waits for a second click that opens the
 * menu. When the scene loads with the game state set to finished, Start instead restores the pose
 * saved by ResturantMenu.SelectDish, spends the dish's fish and goes straight to eating. Eating
 * plays animations whose completion events drive scoring and gold coins; once RemoveGold has
 * counted the coins down, the next scene loads.
 */
using UnityEngine;
using DragonBones;


public class ResturantRole : Singleton<ResturantRole>
{
    public Vector3 offset = Vector3.zero;
    public GameObject objTipSitDown;
    public GameObject objTipDish;

    enum RoleState
    {
        waitToSitDown,
        walk,
        sitdown,
        waitToOrder,
        order,
        eatting
    }
    public GameObject prefGold;
    public UnityArmatureComponent roleEat;
    public UnityArmatureComponent roleBone;
    public string animationEatNoodle;
    /// <summary>
    /// Counts completed Eat clips; scoring starts once this count reaches the number of food
    /// containers.
    /// </summary>
    int eatFoodCount = 0;
    /// <summary>
    /// Coins awarded by Score, which RemoveGold then counts down.
    /// </summary>
    int gold;
    GameObject objSeat;
    private RoleState roleState = RoleState.waitToSitDown;
    /// <summary>
    /// Overwritten on the click that starts the walk.
    /// </summary>
    private float moveSpeed = 10;

    // Start is called before the first frame update
    void Start()
    {
        GameData gameData = DataManager.Instance.GetGameData();
        if (gameData.gameState == GameState.onGameFinished)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(gameData.roleRotate.x, gameData.roleRotate.y, gameData.roleRotate.z));
            transform.localScale = new Vector3(gameData.roleScale.x, gameData.roleScale.y, gameData.roleScale.z);
            transform.position = new Vector3(gameData.rolePos.x, gameData.rolePos.y, gameData.rolePos.z);
            roleBone.gameObject.SetActive(false);
            roleEat.gameObject.SetActive(true);
            roleEat.animation.Play("Idle", 0);
            roleState = RoleState.order;
            // Centers the camera horizontally on the restored customer while keeping the camera's
            // y and z.
            Vector3 camPos = ResturantCamera.Instance.transform.position;
            camPos.x = transform.position.x;
            ResturantCamera.Instance.transform.position = camPos;
            Debug.Log("全部阶段完成");
            UI_ShowAd.Instance.LoadNShow(false);
            Dish dish = DataManager.Instance.GetDishData(gameData.selectDishName);
            // RequireFish is called once per listed entry, so a fish listed twice is passed twice.
            foreach (string fishName in dish.listFishes)
            {
                DataManager.Instance.RequireFish(fishName, -1);
            }
            // The noodle dish uses a single multi-play animation, while other dishes feed food
            // from SushiContainers one Eat clip at a time.
            if (gameData.selectDishName == "拉面")
            {
                StartEatNoodle();
            }
            else
            {
                SushiContainers.Instance.MoveFoodToRole();
                StartEat();
            }
            GetComponent<BoxCollider2D>().enabled = false;
            objTipSitDown.SetActive(false);
            objTipDish.SetActive(false);
            GameUI.Instance.gameObject.SetActive(false);
        }
        else
        {
            // On a fresh visit, loop the waiting animation, show the sit-down hint and let the
            // waiter greet.
            roleBone.animation.Play("Saliva", 0);
            roleState = RoleState.waitToSitDown;
            objTipSitDown.SetActive(true);
            objTipDish.SetActive(false);
            ResturantManager.Instance.PlayWelcome();
        }


    }

    // Update is called once per frame
    void Update()
    {
        switch (roleState)
        {
            case RoleState.waitToSitDown:
                UpdateWaitToSitDown();
                break;
            case RoleState.walk:
                UpdateWalk();
                break;
            case RoleState.sitdown:
                break;
            case RoleState.waitToOrder:
                UpdateWaitToOrder();
                break;
            case RoleState.order:
                break;
        }
    }

    /// <summary>
    /// 等待坐下
    /// </summary>
    private void UpdateWaitToSitDown()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D) //碰撞到物体
            {
                if (hit2D.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    objSeat = ResturantManager.Instance.GetRandomSeat();
                    UpdateDirection();
                    AudioManager.Instance.PlayEffect("通用动作1",false);
                    objTipSitDown.SetActive(false);
                    objTipDish.SetActive(false);
                    float distance = objSeat.transform.position.x - transform.position.x;
                    // Speed comes from the horizontal gap so the walk takes about five seconds; a
                    // gap of 10 units gives 2 units per second.
                    moveSpeed = Mathf.Abs(distance) / 5;
                    roleBone.animation.Play("Walk", 0);
                    roleState = RoleState.walk;
                }
            }
        }
    }

    /// <summary>
    /// 走向座位
    /// </summary>
    private void UpdateWalk()
    {
        Vector2 selfPos = transform.position;
        Vector2 seatPos = objSeat.transform.position;
        transform.position = Vector2.MoveTowards(selfPos, seatPos, moveSpeed * Time.deltaTime);
        // Distance is measured from the position before this frame's move, so arrival is detected
        // one frame after the customer reaches the seat.
        if ((selfPos - seatPos).magnitude <= 0.01)
        {
            // The seated height is fixed at y = 0.28 rather than taken from the seat's own y.
            seatPos.y = 0.28f;
            transform.position = seatPos;
            objTipSitDown.SetActive(false);
            objTipDish.SetActive(true);
            roleBone.gameObject.SetActive(false);
            roleEat.gameObject.SetActive(true);
            roleEat.animation.Play("Idle", 0);
            roleState = RoleState.waitToOrder;
            return;
        }
    }

    /// <summary>
    /// 等待点菜
    /// </summary>
    private void UpdateWaitToOrder()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit2D) //碰撞到物体
            {
                if (hit2D.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    objTipSitDown.SetActive(false);
                    objTipDish.SetActive(false);
                    AudioManager.Instance.PlayEffect("通用动作1",false);
                    ResturantManager.Instance.ShowMenu();
                    roleState = RoleState.order;
                }
            }
        }
    }

    private void UpdateDirection()
    {
        Vector2 self = roleBone.transform.position;
        Vector2 seat = objSeat.transform.position;

        // A seat to the right (dir 1) gives a negative x scale and a seat to the left a positive
        // one; the magnitude of the scale is kept.
        int dir = (seat - self).x > 0 ? 1 : -1;
        var scale = roleBone.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * -dir;
        roleBone.transform.localScale = scale;
    }



    public void StartEat()
    {
        roleBone.gameObject.SetActive(false);
        roleEat.gameObject.SetActive(true);
        // Played once per call; FinishedLoopAnimation replays it for each remaining container.
        roleEat.animation.Play("Eat", 1);
        roleState = RoleState.eatting;
        // The listener is added on each call; Start reaches StartEat or StartEatNoodle once.
        roleEat.AddEventListener(EventObject.COMPLETE, FinishedLoopAnimation);
        SushiContainers.Instance.MoveFoodToMouth();
        WaitToDoSomething.Instance.DoThis(0.8f, () =>
        {
            VoiceManager.Instance.PlayVoices("xxx(吃东西声音)");
        });
    }

    public void StartEatNoodle()
    {
        roleBone.gameObject.SetActive(false);
        roleEat.gameObject.SetActive(true);
        // Played three times; DragonBones raises COMPLETE only after the last play, and that event
        // triggers Score.
        roleEat.animation.Play(animationEatNoodle, 3);
        roleState = RoleState.eatting;
        roleEat.AddEventListener(EventObject.COMPLETE, FinishedLoopAnimation);
        WaitToDoSomething.Instance.DoThis(0.8f, () => {
            VoiceManager.Instance.PlayVoices("xxx(吃东西声音)");
        });
    }

    private void CreateGold(int num)
    {
        GameObject objGold;
        for (int index = 0; index < num; index++)
        {
            objGold = Instantiate<GameObject>(prefGold);
            // Coins are spaced one unit apart, starting one unit left of the eating model; with 3
            // coins the x offsets are -1, 0 and 1, each placed 0.28 below.
            objGold.transform.position = roleEat.transform.position + (index - 1) * Vector3.right + Vector3.down * 0.28f;
        }
    }

    public void RemoveGold()
    {
        // Each call takes away one coin. Reaching zero records a play and schedules a scene load
        // one second later.
        gold--;
        if (gold <= 0)
        {
            Debug.Log("保存游玩次数");
            DataManager.Instance.AddPlayTimes(1);
            GameData gameData = DataManager.Instance.GetGameData();
            // The first recorded play loads one scene, and every later play loads the other.
            if (gameData.playGameTimes == 1)
            {
                Debug.Log("游玩次数达到1");
                WaitToDoSomething.Instance.DoThis(1f, () =>
                 {
                     SceneLoader.Instance.LoadScene("寿司迷宫");
                 });                
            }
            else
            {
                WaitToDoSomething.Instance.DoThis(1f, () =>
                {
                    SceneLoader.Instance.LoadScene("寿司游戏入口");
                });               
            }           
        }
    }


    /// <summary>
    /// 评分
    /// </summary>
    private void Score()
    {
        Debug.Log("吃完,开始评价");
        GameData gameData = DataManager.Instance.GetGameData();
        // Ratio of time spent to time allowed. A ratio of 0.8 or less earns 3 coins, up to 1 earns
        // 2, and anything above earns 1 with the Terrible reaction. For example, 0.9 gives 2
        // coins.
        float scale = gameData.makeTime / gameData.allTime;
        if (scale <= 0.8f)
        {
            gold = 3;
            roleEat.animation.Play("Delicious", 1);

        }
        else if (scale <= 1f)
        {
            gold = 2;
            roleEat.animation.Play("Delicious", 1);

        }
        else
        {
            gold = 1;
            roleEat.animation.Play("Terrible", 1);
        }
        // Once the score is decided, the stored times and the dish phase are reset and the food
        // containers are destroyed.
        DataManager.Instance.InitMakeTimeAndAllTime();
        DataManager.Instance.InitDishPhase(gameData.selectDishName);
        Destroy(SushiContainers.Instance.gameObject);
        PlayScoreVoice(gold);
    }

    /// <summary>
    /// Praise lines, one of which is picked at random for a score of two or more coins.
    /// </summary>
    string[] _voiceArr = new string[] { "真好吃", "太好吃了", "味道真棒" };
    /// <summary>
    /// 播报评论
    /// </summary>
    /// <param name="goldCount"></param>
    private void PlayScoreVoice(int goldCount)
    {
        if (goldCount >= 2)
        {
            int randIndex = Random.Range(0, _voiceArr.Length);
            VoiceManager.Instance.PlayVoices(_voiceArr[randIndex]);
        }
        else
        {
            VoiceManager.Instance.PlayVoices("味道怪怪的");
        }
    }

    private void FinishedLoopAnimation(string type, EventObject eventObject)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObject.animationState.name)
                {
                    case "Eat":
                        eatFoodCount++;
                        // After the last container's food is eaten the rating starts; otherwise
                        // Eat replays and the next item moves to the mouth.
                        if (eatFoodCount >= SushiContainers.Instance.objContainers.Length)
                        {
                            Score();
                        }
                        else
                        {
                            roleEat.animation.Play("Eat", 1);
                            SushiContainers.Instance.MoveFoodToMouth();
                        }
                        break;
                    case "Delicious":
                    case "Terrible":
                        // After the rating reaction, loop Idle and drop the awarded coins.
                        roleEat.animation.Play("Idle", 0);
                        CreateGold(gold);
                        break;
                    default:
                        // The noodle clip name comes from a field rather than a constant, so it
                        // cannot be a case label and is compared here instead.
                        if (eventObject.animationState.name == animationEatNoodle)
                        {
                            Score();
                        }
                        break;
                }
                break;
        }
    }
}
