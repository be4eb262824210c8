/*
 * Runs the cooking timeline: once the switch is pressed, cooking time advances each frame and is
 * drawn as a bar cropped from the sprite's texture. At each phase's addTime the timeline halts and
 * spawns that phase's ingredient. It resumes only after the ingredient's animation wait, and only
 * while the heat marker is on target, since the marker's trigger events toggle between adding and
 * waiting. When the full time is reached the timers and marker stop and the game is marked
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CookPhaseData
{
    //材料预制体
    public GameObject prefObj;
    //加入的位置
    public Vector2 destPos;
    //加入的时间
    public float addTime;
    //停留的时间
    public float keepTime;
}

public class CookShow : Singleton<CookShow>
{
    /// <summary>
    /// Seconds of advancing cooking time needed to finish; curCookTime is clamped to it.
    /// </summary>
    public float totalCookTime = 30f;
    public float addSpeed = 1f;
    private float curCookTime;

    public GameObject objBtnOpen;
    public SpriteRenderer spriteRenderer;
    //一个个阶段的材料预制体
    public CookPhaseData[] cookPhaseData;
    private int curPhaseIndex;

    private bool IsTheLastCookItem = false;

    private List<CookFood> listCookFood = new List<CookFood>();

    private enum CookShowState
    {
        disable,
        wait,
        add,
        reduce,
        cooked,
        waitToAddFood,
        finishedAddFood
    }

    private CookShowState cookShowState;

    // Use this for initialization
    void Start()
    {
        Texture2D texture2D = spriteRenderer.sprite.texture;
        float height = texture2D.height;
        // curCookTime starts at 0, so the first bar has zero width. The pivot at the left edge,
        // middle height, keeps the bar growing rightward from a fixed start.
        float width = texture2D.width * (curCookTime / totalCookTime);

        Sprite sprite = Sprite.Create(texture2D,new Rect(0,0,width,height),new Vector2(0f,0.5f));
        spriteRenderer.sprite = sprite;

        //显示点火手指
        Singleton<TipsFinger>.Instance.Show(objBtnOpen.transform.position + Vector3.right);

        Singleton<SushiMakeTimer>.Instance.StartTimer();
        Singleton<SceneLoader>.Instance.ShowScene();

    }

    // Update is called once per frame
    void Update()
    {
        if (cookShowState == CookShowState.add)
        {
            UpdateAdd();
        }
    }

    public void OpenFire(Image img)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);

        // The click sound plays even when this check rejects a repeated press; only the first
        // press from disable starts the timeline and greys the button.
        if (cookShowState != CookShowState.disable)
            return;

        cookShowState = CookShowState.add;
        img.color = Color.gray;

        Singleton<TipsFinger>.Instance.Close();
    }

    private void UpdateAdd()
    {
        curCookTime += Time.deltaTime;
        curCookTime = curCookTime >= totalCookTime ? totalCookTime : curCookTime;

        

        if (!IsTheLastCookItem)
        {
            CookPhaseData cookPhase = cookPhaseData[curPhaseIndex];

            if (curCookTime >= cookPhase.addTime)
            {
                // Clamping to addTime keeps the bar from overshooting the phase mark by a frame's
                // worth of time.
                curCookTime = cookPhase.addTime;
                Debug.Log("到达放材料时间");
                //生成材料
                if (cookPhase.prefObj == null)
                {
                    // A phase with no prefab is skipped and time keeps running; after the last entry
                    // the index is held there, as after an ingredient.
                    curPhaseIndex ++;
                    if (curPhaseIndex >= cookPhaseData.Length)
                    {
                        curPhaseIndex--;
                        IsTheLastCookItem = true;
                    }
                }
                else
                {
                    GameObject curCookObj = Instantiate(cookPhase.prefObj);
                    Singleton<TipsDirection>.Instance.Show(curCookObj.transform.position + Vector3.left * 2, TipsDirectionType.left);
                    // Leaving the add state halts UpdateAdd. Wait and AddCookTime both ignore this
                    // state, so only FinishedAddFood restarts the timeline.
                    cookShowState = CookShowState.waitToAddFood;
                }
            }
        }
        Texture2D texture2D = spriteRenderer.sprite.texture;
        float height = texture2D.height;
        // Width is a fraction of the texture: for a 200 pixel wide texture with totalCookTime 30
        // and curCookTime 15, the bar is 100 pixels wide.
        float width = texture2D.width * (curCookTime / totalCookTime);

        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, width, height), new Vector2(0f, 0.5f));
        // The replaced bar was made by Start or the last frame, so it is released here.
        Destroy(spriteRenderer.sprite);
        spriteRenderer.sprite = sprite;

        
        // Reached only in the add state. The cooked state set below stops UpdateAdd and makes
        // IsCooked true for the click handlers.
        if (curCookTime >= totalCookTime)
        {
            Debug.Log("烹调结束");
            Singleton<FirePointMove>.Instance.Stop();
            Singleton<CookHandler>.Instance.Cooked();
            Singleton<TimerPointer>.Instance.Pause();
            Singleton<SushiMakeTimer>.Instance.RecordTime();
            Singleton<SushiMakeTimer>.Instance.StopTimer();
            Singleton<GameManager>.Instance.GameFinished();

            cookShowState = CookShowState.cooked;
        }
    }

    //是否已经煮好
    public bool IsCooked()
    {
        if(cookShowState != CookShowState.cooked)
        {
            return false;
        }
        return true;
    }

    public CookPhaseData GetCurCookPhaseData()
    {
        return cookPhaseData[curPhaseIndex];
    }

    //引入物品进入锅中
    public void AddCookFood(CookFood cookFood, float animationTime)
    {
        // The list holds ingredients whose animation is still playing; the coroutine removes each
        // when its wait ends.
        listCookFood.Add(cookFood);
        Debug.Log("加入材料完毕，等待动画");
        StartCoroutine(FinishedAddFood(animationTime, cookFood));
    }

    //加入材料完毕，等待动画播放完毕
    IEnumerator FinishedAddFood(float seconds,CookFood cookFood)
    {
        yield return new WaitForSeconds(seconds);
        Debug.Log("动画播放完毕，开始控制火候点");
        listCookFood.Remove(cookFood);
        cookFood.FinishedAdd();
        // Advancing the index here, after the wait, means the next phase's addTime is checked only
        // once this ingredient is done.
        curPhaseIndex ++;
        if (curPhaseIndex >= cookPhaseData.Length)
        {
            curPhaseIndex--;
            IsTheLastCookItem = true;
            Debug.Log("这是最后一个材料");
        }
        cookShowState = CookShowState.wait;
        // The bar resumes at once only if the marker is still on target; otherwise entering the
        // target resumes it.
        if(Singleton<CookHandler>.Instance.IsOnFire)
        {
            AddCookTime();
        }
    }

    //下一阶段
    public void NextCookPhase()
    {
        curPhaseIndex ++;
    }

    //增加一点时间
    public void AddCookTime()
    {
        // Called by the heat marker on entering its target. It resumes only from wait, so it
        // cannot restart a cooked or ingredient-waiting timeline.
        if (cookShowState != CookShowState.wait)
            return;
        cookShowState = CookShowState.add;
    }

    public void Wait()
    {
        // Called when the marker leaves its target; a pause only applies while time is advancing.
        if (cookShowState != CookShowState.add)
            return;
        cookShowState = CookShowState.wait;
    }
}
