/*
 * Lets the player drag a bottle and pour it onto a bowl. A press that raycasts onto the bottle
 * makes it follow the mouse until release. Touching a Bowl-tagged trigger disables its collider,
 * tilts it over the bowl, sways it on a looping tween and plays the particles. It also starts a
 * coroutine that spawns wholeTime batches of needNumOnce random decorations and then adds one
 * finished bottle to the puzzle manager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class JigsawPuzzle_Bottle : MonoBehaviour
{
    public ParticleSystem ps;
    BottleState bottleState;

    Vector3 defaultPos;
    private float step = 10;
    
    public GameObject[] needObjPrefabs;
    public Transform holder;//放置装饰物的父物体
    public int needNumOnce = 4;
    public int wholeTime = 3;

    public float createTimeSpan = 0.8f;
    
    public Transform accordingPos;//文本偏移是想对整个背景偏移，这里是防止孩子的root在中心，只有这样才能对齐他的背景的中心，而不是对齐他的根节点
    public GameObject bowl;

    Coroutine coroutine;

    void Start()
    {
        //播放提示语
        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    public string Voice;

    // Update is called once per frame
    void Update()
    {
        switch (bottleState)
        {
            case BottleState.wait:
                UpdateWait();
                break;
            case BottleState.moving:
                UpdateMoving();
                break;
            case BottleState.disable:
                break;
        }
        Debug.Log(bottleState);
    }

    void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit && hit.collider.gameObject == gameObject)
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
                Debug.Log("点中" + gameObject.name);
                // The press position is kept as the point to return toward on release.
                defaultPos = hit.collider.gameObject.transform.position;
                bottleState = BottleState.moving;
            }
        }
    }

    void UpdateMoving()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is reset because the converted point sits at the camera's depth.
        mousePos.z = 0;
        transform.position = mousePos;

        if (Input.GetMouseButtonUp(0))
        {
            // On release the bottle moves toward defaultPos by at most step units in this single
            // call.
            gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, defaultPos, step);

            gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            bottleState = BottleState.wait;
        }
    }

    IEnumerator CreateDecorations()
    {
        // wholeTime counts the remaining batches; each batch decrements it once, on its last item,
        // and the coroutine restarts itself after createTimeSpan. With the defaults, 3 batches of
        // 4 spawn 0.8 s apart, and the fourth call adds one finished bottle.
        if(wholeTime != 0)
        {
            for (int i = 0; i < needNumOnce; i++)
            {
                int index = Random.Range(0, needObjPrefabs.Length);

                GameObject item = Instantiate(needObjPrefabs[index]);

                item.transform.SetParent(holder, false);

                // Each new piece is drawn one order above the last stored value, which then becomes
                // this piece's order.
                item.GetComponent<SpriteRenderer>().sortingOrder = JigsawPuzzleManager.Instance().orderInLayer + 1;
                JigsawPuzzleManager.Instance().orderInLayer = item.GetComponent<SpriteRenderer>().sortingOrder;
                    //下一层装饰物的层级高于上一层

                item.transform.position = new Vector3(
                    Random.Range(-2f, 2f),
                    Random.Range(-2f, 2f),
                    0);

                if (i == needNumOnce - 1)
                {
                    wholeTime--;
                }
            }
            
            Debug.Log(wholeTime);
            
            yield return new WaitForSeconds(createTimeSpan);
            coroutine = StartCoroutine(CreateDecorations());
        }
        else
        {
            
            JigsawPuzzleManager.Instance().finishBottle++;
            
        }
    }

    float yRangeMin;
    float yRangeMax;
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Bowl")
        {
            DropItem(other.gameObject);

            StartCoroutine(CreateDecorations());
            
            ps.Play();

            Singleton<WaitToDoSomething>.Instance.DoThis(3, () =>
            {
                StopCoroutine(CreateDecorations());
            });
            
            // The disable state skips all drag handling, so the poured bottle ignores further
            // clicks.
            bottleState = BottleState.disable;
        }
    }

    void DropItem(GameObject go)
    {
        GetComponent<Collider2D>().enabled = false;
        // Placed 2 units left of and 4 above the bowl, then rotated 135° about z.
        transform.position = go.transform.position + new Vector3(-2, 4, 0);

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 135));


        // Raises the bottle above every sprite ordered so far, using the shared counter.
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = JigsawPuzzleManager.Instance().orderInLayer + 1;
        JigsawPuzzleManager.Instance().orderInLayer = gameObject.GetComponent<SpriteRenderer>().sortingOrder;

        // Loops forever, going from the starting x to world x 2 and back over 0.8 s each way with
        // a cubic ease-out.
        transform.DOMoveX(2, 0.8f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    enum BottleState
    {
        wait,
        moving,
        disable,
    }
}
