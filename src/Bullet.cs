/*
 * Moves a projectile in a straight line that is fixed at start, running from the gun toward the
 * spawn-point object held by the game manager. When it touches an Enemy-tagged trigger, it plays a
 * hit sound, sets that target's canShow animator flag, spawns the effect there and adds one hit to
 * the manager before it is destroyed. An AirWall trigger only destroys it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int speedBullet = 20;

    private Vector3 direction;

    BulletState bulletState;
    // Start is called before the first frame update
    void Start()
    {
        Singleton<AudioManager>.Instance.PlayEffect("发射");
        
        var gameManager = KillFoodGameManager.Instance();
        // The direction is taken once, so a bullet already in flight does not follow the gun.
        direction = (gameManager.bornPosObj.transform.position - gameManager.gun.transform.position).normalized;
    }

    private void Update()
    {
        transform.Translate(direction * speedBullet * Time.deltaTime);
    }

    enum BulletState
    {
        wait,
        moving,
        disable,
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            Singleton<AudioManager>.Instance.PlayEffect("中枪");

            other.GetComponent<Animator>().SetBool("canShow", true);
            //产生水泡效果
            GameObject explodeEffect = Instantiate(KillFoodGameManager.Instance().shootingEffect);
            explodeEffect.transform.position = other.transform.position;

            KillFoodGameManager.Instance().shootNumNow += 1;

            Destroy(gameObject);
        }

        if ((other.gameObject.tag == "AirWall"))
        {
            Destroy(gameObject);
        }
    }
}
