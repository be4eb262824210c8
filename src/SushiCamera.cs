/*
 * Moves this object and changes Camera.main's orthographicSize for three effects. BiggerAndMoveTo
 * zooms toward a corner, SmallerAndBack returns to the origin at size 5.4, and BiggerAndSmaller
 * pulses the size between 5.4 and 5 bigSmallTimes times. Each effect sets a state that Update runs
 * every frame until it ends in wait. The back effect reuses destPos and disToDest from the last
 * BiggerAndMoveTo.
 */
using UnityEngine;

public class SushiCamera : Singleton<SushiCamera>
{
    enum CameraState
    {
        wait,
        move,
        back,
        bigSmall,
    }
    CameraState cameraState;

    public float moveSpeed = 3;
    public float destSize = 4;

    Vector2 destPos = Vector2.zero;
    Vector2 disToDest = Vector2.zero;

    public int bigSmallTimes;
    bool bigger;
    bool smaller;
    int curBigSmallTimes;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (cameraState)
        {
            case CameraState.move:
                UpdateMove();
                break;
            case CameraState.back:
                UpdateBack();
                break;
            case CameraState.bigSmall:
                UpdateBigSmall();
                break;
        }
    }

    void UpdateMove()
    {
        Vector3 from = transform.position;
        Vector3 lerp = new Vector2(from.x, from.y);
        Vector3 to = new Vector3(destPos.x, destPos.y);
        // Lerp by deltaTime * moveSpeed closes a fixed share of the remaining gap each frame, so
        // the camera slows near the target. At moveSpeed 3 and 60 fps that share is about 5%.
        Vector3 next = Vector2.Lerp(lerp, to, Time.deltaTime * moveSpeed);
        next.z = from.z;
        transform.position = next;

        Camera cam = Camera.main;
        Vector2 dir = ((Vector2)from) - destPos;
        // Size follows the remaining distance: at the starting distance it is 5.4, and at zero it
        // is destSize. Halfway with destSize 4, it is 4 + 0.5 * 1.4 = 4.7.
        cam.orthographicSize = destSize + dir.magnitude / disToDest.magnitude * (5.4f - destSize);
        if ((((Vector2)from) - destPos).magnitude <= 0.01f)
        {
            cameraState = CameraState.wait;
            transform.position = new Vector3(destPos.x, destPos.y, -10);
            cam.orthographicSize = destSize;
        }
    }

    void UpdateBack()
    {
        Vector3 from = transform.position;
        Vector3 lerp = new Vector2(from.x, from.y);
        Vector3 to = new Vector3(0, 0);
        Vector3 next = Vector2.Lerp(lerp, to, Time.deltaTime * moveSpeed);
        next.z = from.z;
        transform.position = next;

        Camera cam = Camera.main;
        Vector2 dir = ((Vector2)from) - destPos;
        // Distance is still measured from the zoom target, so the size grows back toward 5.4 as
        // the camera leaves it. The final step sets 5.4 exactly.
        cam.orthographicSize = destSize + dir.magnitude / disToDest.magnitude * (5.4f - destSize);

        if ((((Vector2)from) - Vector2.zero).magnitude <= 0.01f)
        {
            cameraState = CameraState.wait;
            transform.position = new Vector3(0, 0, -10);
            cam.orthographicSize = 5.4f;
        }
    }

    void UpdateBigSmall()
    {
        Camera cam = Camera.main;
        if (!bigger)
        {
            // The size shrinks by 1 per second down to 5, then grows by 2 per second back to 5.4.
            // One pulse therefore takes about 0.4 + 0.2 = 0.6 seconds.
            cam.orthographicSize -= (Time.deltaTime * 1);
            if (cam.orthographicSize <= 5f)
            {
                cam.orthographicSize = 5f;
                bigger = true;
            }
        }
        else if (!smaller)
        {
            cam.orthographicSize += (Time.deltaTime * 2);
            if (cam.orthographicSize >= 5.4f)
            {
                cam.orthographicSize = 5.4f;
                Vector3 pos = cam.transform.position;
                pos.x = pos.y = 0;
                cam.transform.position = pos;

                smaller = true;
                // Each completed pulse lowers the counter and clears both flags, so the next pulse
                // starts by shrinking again.
                curBigSmallTimes--;
                bigger = false;
                smaller = false;
                if (curBigSmallTimes <= 0)
                {
                    curBigSmallTimes = 0;
                    cameraState = CameraState.wait;
                }
            }
        }
    }

    public void BiggerAndMoveTo(Vector2 destPos)
    {
        this.destPos = destPos;
        disToDest = ((Vector2)transform.position) - this.destPos;

        // These offsets place a view of half-height destSize so that its far edge lies on the 5.4
        // by 9.6 frame. For destSize 4, destX is 9.6 * (1 - 4/5.4) ≈ 2.49 and destY ≈ 1.4.
        float destX = 9.6f * (1 - destSize / 5.4f);
        float destY = 5.4f * (1 - destSize / 5.4f);

        // The requested point only picks the corner: a target right of or above the camera gives
        // positive offsets, otherwise negative ones.
        this.destPos.x = disToDest.x <= 0 ? destX : -destX;
        this.destPos.y = disToDest.y <= 0 ? destY : -destY;
        disToDest = ((Vector2)transform.position) - this.destPos;
        cameraState = CameraState.move;
    }

    public void SmallerAndBack()
    {
        cameraState = CameraState.back;
    }

    public void BiggerAndSmaller()
    {
        curBigSmallTimes = bigSmallTimes;
        // A bigSmallTimes of zero or less leaves the current state unchanged.
        if (curBigSmallTimes <= 0)
            return;
        bigger = false;
        smaller = false;
        cameraState = CameraState.bigSmall;
    }
}
