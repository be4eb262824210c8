/*
 * Carries a finished sushi group to a container. MoveTo records the target and starting offset,
 * then each frame the group moves toward it at 10 units per second while shrinking. On arrival it
 * is parented to the container and the manager opens the next phase.
 */
using UnityEngine;

public class SushiGroup : MonoBehaviour
{
    private GameObject objDest;

    private Vector2 destPos = Vector2.zero;
    private Vector2 disToDest = Vector2.zero;

    private enum SushiGroupState
    {
        wait,
        move,
        moveOver
    }

    private SushiGroupState sushiGroupState;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(sushiGroupState == SushiGroupState.move)
        {
            UpdateMove();
        }
    }

    private void UpdateMove()
    {
        Vector2 pos = transform.position;
        transform.position = Vector2.MoveTowards(pos, this.destPos, Time.deltaTime * 10f);

        //当前距离
        Vector2 curDisToDest = this.destPos - pos;
        float ratio = curDisToDest.magnitude / disToDest.magnitude;
        // Scale runs from 1 down to 0.2: a remaining fraction of 0.5 gives 0.5 + 0.5 × 0.2 = 0.6.
        ratio += (1 - ratio) * 0.2f;
        Vector3 scale = transform.localScale;
        scale.y = scale.z = scale.x = ratio;
        transform.localScale = scale;

        if ((pos - this.destPos).magnitude <= 0.1f)
        {
            Debug.Log("移动完毕");
            // Keeping the world position stops the group jumping when it takes the container's
            // transform.
            transform.SetParent(objDest.transform,true);
            Singleton<NigiriSushiManager>.Instance.ShowPhase();
            sushiGroupState = SushiGroupState.moveOver;
        }
    }

    public void MoveTo(GameObject obj)
    {
        objDest = obj;
        destPos = obj.transform.position;
        disToDest = destPos - (Vector2)transform.position;
        sushiGroupState = SushiGroupState.move;
    }
}
