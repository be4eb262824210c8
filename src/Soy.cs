/*
 * Fades a seasoning sprite in and out. Grow zeroes alpha and adds deltaTime each frame, about one
 * second, then calls AddRoast on the target fork and settles in finished. StartRemove subtracts
 * deltaTime × removeSpeed, mirrors the alpha into the particle start colour, and at zero stops the
 * particles, reports to ForkManager.SoyRemoveOver and parks in remove.
 */
using UnityEngine;
using UnityEngine.UI;

public class Soy : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    //到达的木叉
    private Fork toFork;
    public ParticleSystem ps;
    public float removeSpeed = 1;

    private enum SoyState 
    {
        wait,
        grow,
        finished,
        removeStart,
        /// <summary>
        /// Terminal state; Update ignores it just like wait and finished.
        /// </summary>
        remove,
    }
    //当前状态
    private SoyState soyState = SoyState.wait;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        switch (soyState)
        {
            case SoyState.grow:
                UpdateGrow();
                break;
            case SoyState.removeStart:
                UpdateStartRemove();
                break;
        }
    }
    //生长
    private void UpdateGrow() 
    {
        Color tempColor = spriteRenderer.color;
        tempColor.a += Time.deltaTime;
        spriteRenderer.color = tempColor;
        // The state change right after means AddRoast is called only once per seasoning.
        if (tempColor.a >= 1)
        {
            Debug.Log("当前酱完毕");
            toFork.AddRoast();
            soyState = SoyState.finished;
        }
    }

    private void UpdateStartRemove()
    {
        Color tempColor = spriteRenderer.color;
        // With removeSpeed 1, a fade from alpha 1 takes about one second; with 2 it takes about
        // half a second.
        tempColor.a -= Time.deltaTime * removeSpeed;
        spriteRenderer.color = tempColor;

        Color tempPSColor = ps.startColor;
        tempPSColor.a = tempColor.a;
        ps.startColor = tempPSColor;

        if (tempColor.a <= 0)
        {
            ps.Stop();
            Debug.Log("移除soy完毕，通知");
            ForkManager.Instance.SoyRemoveOver(this);
            soyState = SoyState.remove;
        }
    }

    /// <summary>
    /// 生长
    /// </summary>
    /// <param name="fork"></param>
    public void Grow(Fork fork)
    {
        Color tempColor = spriteRenderer.color;
        tempColor.a = 0;
        spriteRenderer.color = tempColor;
        toFork = fork;
        soyState = SoyState.grow;
    }

    /// <summary>
    /// 开始吸干当前酱
    /// </summary>
    public void StartRemove() 
    {
        Debug.Log("开始移除soy");
        soyState = SoyState.removeStart;
    }
}
