/*
 * Moves an enemy that rolls side to side and bounces, while a separate shadow object follows its x
 * position. Each unpaused frame, Update first moves the shadow, then spins the body and shifts it
 * horizontally. It reverses the horizontal direction beyond |x| 5, but only after the enemy has
 * once been inside that range. It also pulls vertical speed down while above y 0 and restores the
 * full speed on landing.
 */
using UnityEngine;

public class DodgeGameEnemy1 : MonoBehaviour
{
    [SerializeField]
    private float _moveXspeed = 3;
    [SerializeField]
    private float _moveYspeedmax = 10;
    private float _rotationspeed;
    private float _moveYspeed;
    /// <summary>
    /// Stays false until the enemy first reaches |x| &lt; 5, so an enemy spawned outside that range
    /// can travel inward without its direction flipping every frame.
    /// </summary>
    private bool _isStart=false;
    private Vector3 _shadowPos;
    [SerializeField]
    private GameObject _shadow;
    private void Start()
    {
        _moveYspeed = _moveYspeedmax;
    }
    private void Shadow()
    {
        _shadowPos = _shadow.transform.position;
        _shadowPos.x = this.transform.position.x;
        _shadow.transform.position = _shadowPos;

    }
    private void Update()
    {
        if (Time.timeScale != 0)
        {
            Shadow();
            if (Mathf.Abs(this.transform.position.x) < 5)
            {
                _isStart = true;
            }
            // Rotation adds the signed x speed once per frame, not scaled by deltaTime, so the
            // spin direction follows the travel direction.
            _rotationspeed += _moveXspeed;
            this.transform.rotation = Quaternion.Euler(0, 0, -_rotationspeed);
            this.transform.position += new Vector3(1, 0, 0) * Time.deltaTime * _moveXspeed;
            if (Mathf.Abs(this.transform.position.x) > 5 && _isStart)
            {
                _moveXspeed *= -1;
            }
            //往上处理
            if (this.transform.position.y > 0)
            {
                // Vertical speed falls by 25 units per second while above world y 0. Dropping
                // below local y 0 plays the land sound and restores the full upward speed.
                _moveYspeed -= Time.deltaTime*25;
            }
            if (this.transform.localPosition.y < 0)
            {
                Singleton<AudioManager>.Instance.PlayEffect("land");
                _moveYspeed = _moveYspeedmax;
            }
            this.transform.position += new Vector3(0, 1, 0) * Time.deltaTime * _moveYspeed;
        }

    }
}
