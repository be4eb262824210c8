/*
 * Moves a heat marker sideways at a speed set by two rates and tells the cooking display whether
 * it sits on a target collider. Entering the target resumes cooking time and exiting pauses it.
 * Clicks change the rate through AddFire and ReduceFire, and Cooked stops the motion.
 */
using UnityEngine;

public class CookHandler : Singleton<CookHandler>
{
    public float minX;
    public float maxX = 1f;

    public Sprite normal;
    public Sprite upset;

    public float fireAddSpeed = 1f;
    public float fireReduceSpeed = 1f;

    private enum CookHandlerState
    {
        disable,
        wait,
        fire,
        finished
    }

    private CookHandlerState cookHandlerState;

    public bool IsOnFire;

    // Use this for initialization
    void Start()
    {
        OpenFire();
    }

    // Update is called once per frame
    void Update()
    {
        if (cookHandlerState == CookHandlerState.fire)
        {
            UpdateFire();
        }
    }

    //始终往前走去
    private void UpdateFire()
    {
        Vector2 pos = transform.localPosition;
        // Net speed is fireAddSpeed minus fireReduceSpeed. With both at 1 the marker holds still,
        // and one AddFire makes it drift right at 0.17 units per second until clamped to the range
        // minX to maxX.
        pos.x += Time.deltaTime * (fireAddSpeed - fireReduceSpeed);

        if (pos.x <= minX)
            pos.x = minX;
        if (pos.x >= maxX)
            pos.x = maxX;
        transform.localPosition = pos;
    }

    //开火
    public void OpenFire()
    {
        cookHandlerState = CookHandlerState.fire;
    }

    //加火
    public void AddFire()
    {
        fireAddSpeed += 0.17f;
    }

    //减火
    public void ReduceFire()
    {
        // Only fireAddSpeed changes, so repeated reductions can make the net speed negative and
        // move the marker left.
        fireAddSpeed -= 0.17f;
    }

    //停火
    public void Cooked()
    {
        cookHandlerState = CookHandlerState.finished;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "火候点":
                GetComponent<SpriteRenderer>().sprite = normal;
                Singleton<CookShow>.Instance.AddCookTime();
                Singleton<FirePointMove>.Instance.ContinueExcept();
                IsOnFire = true;
                break;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "火候点":
                GetComponent<SpriteRenderer>().sprite = upset;
                Singleton<CookShow>.Instance.Wait();
                Singleton<FirePointMove>.Instance.PauseExcept();
                IsOnFire = false;
                break;
        }
    }

}
