/*
 * Controls one piece of food that the player drags onto a rice slot and that is later wiped away
 * by the bamboo-curtain handle. Move makes it follow the pointer. Touching a "容器" trigger while
 * dragging sends it gliding into that slot, but releasing the button first destroys it. On arrival
 * it reports to RollSushiManager.AddFoodCount and sits in setup until the "竹帘托柄" handle trigger
 * enters. From then on, each frame crops its sprite from the bottom to match the handle's top
 * edge, and the piece is blanked when little remains.
 */
using UnityEngine;

public class RollSushi : MonoBehaviour
{
    public Animator animator;

    enum RollSushiState
    {
        wait,
        move,

        waitForSomething,
        setting,
        setup,
        removing,
        remove,
    }
    RollSushiState rollSushiState;

    GameObject objSet;
    GameObject objBambooHandle;
    Vector2 originPos = Vector2.zero;
    // The cropped sprite made by the last frame, released when the next one replaces it.
    Sprite croppedSprite;

    // Start is called before the first frame update
    void Start()
    {
        originPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        switch (rollSushiState)
        {
            case RollSushiState.wait:
                UpdateWait();
                break;
            case RollSushiState.move:
                UpdateMove();
                break;
            case RollSushiState.setting:
                UpdateSetting();
                break;
            case RollSushiState.removing:
                UpdateRemoving();
                break;
        }
    }

    void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    rollSushiState = RollSushiState.move;
                }
            }
        }
    }

    /// <summary>
    /// 刷掉寿司
    /// </summary>
    public void UpdateRemoving()
    {
        // The guard lets outside code call this at any time; it only acts while the handle is
        // wiping this piece.
        if (rollSushiState != RollSushiState.removing)
        {
            return;
        }

        Vector2 posHandle = objBambooHandle.transform.position;
        Vector2 posSelf = transform.position;
        BoxCollider2D coll2d = objBambooHandle.GetComponent<BoxCollider2D>();

        // lowerPos is the world y of the handle collider's top edge, computed as centre plus half
        // the scaled collider height, lowered by 0.05.
        float lowerPos = posHandle.y + coll2d.size.y * objBambooHandle.transform.localScale.y / 2 - 0.05f;
        Texture2D tex = GetComponent<SpriteRenderer>().sprite.texture;
        float texWidth = tex.width;
        float texHeight = tex.height;
        // Texture pixels are turned into world units at 100 pixels per unit, so a 200x150 texture
        // spans 2 by 1.5 units.
        Vector2 spriteSize = new Vector2(texWidth, texHeight) / 100f;

        // Cropping begins once the handle's top edge reaches the sprite's lower bound, taken as
        // this object's y minus the full texture height in units.
        if (lowerPos >= posSelf.y - spriteSize.y)
        {
            // fixHeight is the height in pixels still above the handle. With the piece at y 1.0
            // and lowerPos 0.4, it is (1.0 - 0.4) * 100 = 60 pixels.
            float fixHeight = (posSelf.y - lowerPos) * 100;
            Debug.Log(fixHeight);
            // A visible height of 5 pixels or less, including a negative one, clears the piece
            // instead of building a sliver sprite.
            if (fixHeight <= 5)
            {
                Remove();
            }
            else
            {
                // The rect keeps the top fixHeight rows of the texture. Pivot (0.5, 1) holds
                // the top edge in place while the height shrinks.
                Sprite changed = Sprite.Create(tex, new Rect(0, texHeight - fixHeight, texWidth, fixHeight), new Vector2(0.5f, 1));
                // The previous cropped sprite is destroyed as soon as it is replaced, so only one
                // cropped sprite per piece is kept.
                Destroy(croppedSprite);
                croppedSprite = changed;
                GetComponent<SpriteRenderer>().sprite = changed;
            }
        }
    }

    public void Remove()
    {
        // remove has no case in Update, so after this the piece stays where it is and does nothing
        // more.
        GetComponent<SpriteRenderer>().sprite = null;
        rollSushiState = RollSushiState.remove;
    }

    public void Move()
    {
        // The container and its direction hint appear only while the manager is accepting food.
        if (Singleton<RollSushiManager>.Instance.IsAddFood())
        {
            Singleton<RollSushiManager>.Instance.SetContainerVisible(true);
        }

        rollSushiState = RollSushiState.move;
    }

    void UpdateMove()
    {
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonUp(0))
        {
            Singleton<RollSushiManager>.Instance.SetContainerVisible(false);
            transform.position = originPos;
            rollSushiState = RollSushiState.wait;
            // Letting go before a container trigger is reached hides the container and destroys
            // this piece.
            Destroy(gameObject);
        }
    }

    void UpdateSetting()
    {
        Vector2 from = transform.position;
        Vector2 to = objSet.transform.position;
        // The piece glides toward the slot at 10 world units per second.
        Vector2 next = Vector2.MoveTowards(from, to, Time.deltaTime * 10);
        transform.position = next;

        // Distance is measured from the position before this frame's step, so arrival registers on
        // the frame after the piece reaches the slot. Disabling the slot's collider stops any
        // later piece from claiming the same slot.
        if (((Vector2)objSet.transform.position - from).magnitude <= 0.01f)
        {
            objSet.GetComponent<BoxCollider2D>().enabled = false;
            Singleton<RollSushiManager>.Instance.AddFoodCount(this);
            Singleton<RollSushiManager>.Instance.SetContainerVisible(false);
            rollSushiState = RollSushiState.setup;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "容器":
                // Only a piece being dragged can claim a slot, and only a piece already set in a
                // slot reacts to the handle.
                if (rollSushiState == RollSushiState.move)
                {
                    objSet = collision.gameObject;
                    rollSushiState = RollSushiState.setting;
                }

                break;
            case "竹帘托柄":
                if (rollSushiState == RollSushiState.setup)
                {
                    objBambooHandle = collision.gameObject;
                    rollSushiState = RollSushiState.removing;
                }
                break;
        }
    }
}
