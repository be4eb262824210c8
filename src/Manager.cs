/*
 * Drives the sushi-assembly scene as a singleton; Instance() returns the last Manager to run
 * Awake. It owns the sauce, sushi and box arrays, indexed by sushiIndex, and the shared counters
 * and flags that Cucumber and AddEventListener write. Update reacts to those flags by playing the
 * cucumber fill animations. Once isFinishSuShi is set, Update flies the current sushi into its box
 * while shrinking it. After each sushi lands, sushiIndex advances and the scoop is reset for the
 * next one; after the third sushi the timer is recorded and the game ends.
 */
using UnityEngine;
using DragonBones;

public class Manager : MonoBehaviour
{
    private static Manager _instance;
    public GameObject[] sauce;
    public GameObject[] sushi;
    public GameObject[] box;
    private float distance;
    private float curDistance;
    private float scale;
    public GameObject scoop;

    public GameObject[] cucumbers;
    public int doCucumberNum = 0;
    public int orderInLayer = 1;
    public int toDest = 1;
    public bool nowShouldPlayAnim = false;
    public bool isFinishSuShi = false;
    public int doSushiNum = 0;
    public int sushiIndex = 0;
    public static Manager Instance()
    {
        return _instance;
    }

    public Transform cucumbersPos;

    void Awake()
    {
        _instance = this;
        // This reference span is measured once, for the first sushi; every later flight divides by
        // this same value.
        distance = (sushi[sushiIndex].transform.position - box[sushiIndex].transform.position).magnitude;
    }
    // Use this for initialization
    void Start()
    {
        // Only the first sushi gets this listener here; later sushi receive an AddEventListener
        // component when they are activated.
        sushi[sushiIndex].GetComponent<UnityArmatureComponent>().AddEventListener(EventObject.COMPLETE, MoveCucumber);
        Instance().sauce[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Idle", 0);
        Instance().sushi[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Idle", 0);
        SushiMakeTimer.Instance.StartTimer();
        SceneLoader.Instance.ShowScene();
    }

    // Update is called once per frame
    void Update()
    {
        if (nowShouldPlayAnim == true)
        {
            // Fill3/Fill4 are played once each: Fill3 clears nowShouldPlayAnim, Fill4 resets the
            // counter.
            if (doCucumberNum == 1)
            {
                sushi[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Fill3", 1);
                nowShouldPlayAnim = false;

            }
        }
        if (nowShouldPlayAnim == true)
        {
            if (doCucumberNum == 2)
            {
                sushi[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Fill4", 1);
                // Resetting the counter in the same frame keeps this branch from replaying Fill4
                // while nowShouldPlayAnim is still true.
                Instance().doCucumberNum = 0;
            }
        }
        if (isFinishSuShi == true)
        {
            sushi[sushiIndex].GetComponent<PolygonCollider2D>().enabled = false;
            sushi[sushiIndex].GetComponent<UnityArmatureComponent>().sortingOrder = 3;
            curDistance = (sushi[sushiIndex].transform.position - box[sushiIndex].transform.position).magnitude;
            // The distance ratio is blended 30% toward 1. Halfway to the box the ratio is 0.5,
            // giving 0.5 + 0.15 = 0.65; at the box the scale bottoms out at 0.3.
            scale = curDistance / distance;
            scale += (1 - scale) * 0.3f;
            Vector2 self = sushi[sushiIndex].transform.position;
            // Moves the sushi toward the box at 15 world units per second.
            Vector2 Pos = Vector2.MoveTowards(self, box[sushiIndex].transform.position, Time.deltaTime * 15); ;
            sushi[sushiIndex].transform.position = Pos;
            sushi[sushiIndex].transform.localScale = new Vector3(scale, scale, 1);
            // A step of 0.01 or less in one frame means MoveTowards has reached the box.
            if ((self - Pos).magnitude <= 0.01)
            {             
                sushi[sushiIndex].transform.position = box[sushiIndex].transform.position;
                // Parenting with worldPositionStays true keeps the snapped sushi sitting in its
                // box.
                sushi[sushiIndex].transform.SetParent(box[sushiIndex].transform, true);
                isFinishSuShi = false;
                sushiIndex++;
                doSushiNum++;
                if (sushiIndex >= 3)
                {
                    Debug.Log("全部完成");
                    SushiMakeTimer.Instance.RecordTime();
                    SushiMakeTimer.Instance.StopTimer();
                    GameManager.Instance.GameFinished();
                }
                else
                {
                   
                    // Returns the scoop to its waiting, empty state and restores its sorting order
                    // so it can take the next sushi.
                    scoop.GetComponent<Scoop>().scoopState = ScoopState.wait;
                    scoop.GetComponent<Scoop>().suShiState = SuShiState.empty;
                    scoop.GetComponent<UnityArmatureComponent>().sortingOrder = 4;
                    sushi[sushiIndex].SetActive(true);
                    sushi[sushiIndex].AddComponent<AddEventListener>();
                    sushi[sushiIndex].transform.localScale = new Vector3(1,1,1);
                    sauce[sushiIndex].SetActive(true);
                    sauce[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Idle", 0);
                    sushi[sushiIndex].GetComponent<UnityArmatureComponent>().animation.Play("Idle", 0);
                }
            }
        }
    }
    void MoveCucumber(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObj.animationState.name)
                {
                    case "Fill3":
                    case "Fill4":
                        nowShouldPlayAnim = false;
                        break;
                }
                break;
        }

    }
}
