/*
 * Each fruit picks a random turn direction once, then on every unpaused frame moves along its own
 * local up while rotating, so it travels on a curve out from the spawn point. When it comes within
 * 0.3 of the circle's radius from the spawn point, it sets the manager's isDead and destroys
 * itself. If a collider tagged "Player" touches it first, it raises the manager's shot count and
 * destroys itself instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FruitAttribute : MonoBehaviour
{
    public float moveSpeed = 2;
    private float choices;
    /// <summary>旋转角速度，-60为左，60为右</summary>
    private int angle;
    // Start is called before the first frame update

    private void Start()
    {
        // With int arguments, Random.Range excludes the upper bound, so this yields 0 or 1 and
        // each direction has an even chance.
        choices = Random.Range(0, 2);
        //随机选择角度向左或者向右转
        if(choices == 0)
        {
            angle = -60;
        }
        else
        {
            angle = 60;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        Move();

        //如果水果到达圆圈边缘
        if (Vector2.Distance(transform.position, KillFoodGameManager.Instance().bornPosObj.transform.position) >= KillFoodGameManager.Instance().circleObj.GetComponent<CircleAttribute>().ShowCircleRadius() - 0.3)
            {
            //喊停
            KillFoodGameManager.Instance().isDead = true;
            Debug.Log("暂停");
            Destroy(gameObject);
        }
    }
    /// <summary>移动</summary>
    public void Move()
    {
        // difficulty is an int, so difficulty/30 is integer division: the speed factor stays 1 for
        // difficulty 0 to 29 and becomes 2 at 30.
        gameObject.transform.Translate(Vector3.up * moveSpeed * (1+KillFoodGameManager.Instance().difficulty/30) * Time.deltaTime);
        //angle传入的是角度
        gameObject.transform.Rotate(Vector3.forward, angle * Time.deltaTime);

    }
    /// <summary>碰到枪火焰以后</summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        //碰到了枪火焰
        if (other.gameObject.tag == "Player")
        {
            //显示特效
            KillFoodGameManager.Instance().gun.GetComponent<Animator>().SetBool("canShow", true);
            // The game manager compares this count with its target on its next Update.
            KillFoodGameManager.Instance().shootNumNow++;
            Destroy(gameObject);
        }
    }

    /// <summary>撞到枪火焰之后销毁自己以防重复触发</summary>
    public void DestoryItself()
    {
        Destroy(gameObject);
    }


}
