/*
 * Controls the player in three level types set by _levelindex. In levels 1 and 2 the player
 * follows a mouse drag: each held frame adds the pointer's world movement times _speed to the
 * position. That target is clamped to a horizontal strip in level 1 and to a box in level 2, and
 * on release the player settles at the clamped point. In level 3 the player stays still, and a
 * click fires a ray away from the pointer that draws a line and shoots any DodgeGameEnemy3 tagged
 * Enemy1. Touching an Enemy1 collider costs hit points; at zero the player dies and the retry UI
 * appears after the death animation.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class DodgeGamePlayer : MonoBehaviour
{
    /// <summary>
    /// Starting local y, kept as the fixed row in levels 1 and 3.
    /// </summary>
    private float _selfY;
    [SerializeField]
    private float _speed = 10;
    private bool _isStart = true;
    [SerializeField]
    private int _levelindex;//是第几关
    private Vector2 _startPos;
    private Vector2 _point;
    private UnityArmatureComponent _playerDB;
    [SerializeField]
    private LineRenderer _lineRederer;
    [SerializeField]
    private ParticleSystem _texiao;
    [SerializeField]
    private ParticleSystem _selftexiao;
    /// <summary>
    /// _hp starts at 0 unless SetPlayerContinue has run, so the first hit ends the game (0 becomes
    /// -1). After SetPlayerContinue it takes two hits: 2, then 1, then 0.
    /// </summary>
    private int _hp;

    void Start()
    {
        _selfY = this.transform.localPosition.y;
        _playerDB = this.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
    }
    public void SetPlayerContinue()
    {
        _hp = 2;
        // Child 1 is shown while the extra hit point is held, and hidden by the next hit or by
        // ReduceHp.
        this.transform.GetChild(1).gameObject.SetActive(true);
    }
    public void ReduceHp()
    {
        this.transform.GetChild(1).gameObject.SetActive(false);
    }
    void Update()
    {
        if (Time.timeScale != 0 && _isStart)
        {
            //上下左右
            if (_levelindex == 1 || _levelindex ==2)
            {
                MouseClick();
            }
            //射线碰撞
            if (_levelindex ==3)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Singleton<AudioManager>.Instance.PlayEffect("razar");
                    Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Only clicks below the player fire.
                    if (point.y<this.transform.position.y)
                    {
                        _playerDB.animation.Play("Shoot", 1);
                        LineRenderer line = Instantiate(_lineRederer);
                        line.SetPosition(0, transform.position);
                        // The direction runs from the pointer toward the player. Since the pointer
                        // is below, dir.y is positive and the ray goes upward, away from the
                        // pointer.
                        Vector3 dir = transform.position - point;
                        //射出射线
                        RaycastHit2D hit2D = Physics2D.Raycast(transform.position, dir);
                        Debug.DrawLine(transform.position, hit2D.point);
                        line.SetPosition(1, hit2D.point);
                        ParticleSystem obj=Instantiate(_texiao);
                        obj.transform.position = hit2D.point;
                        // The tag check alone is used, so any Enemy1 collider hit in this level
                        // must carry DodgeGameEnemy3.
                        if (hit2D.collider != null && hit2D.collider.tag == "Enemy1")
                        {
                            hit2D.collider.gameObject.GetComponent<DodgeGameEnemy3>().Shoot();
                            Singleton<AudioManager>.Instance.PlayEffect("explode");
                        }
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    _playerDB.animation.Play("IdleBack", 0);
                }
            }
        }

    }
    private void MouseClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _playerDB.animation.Play("Run", 0);
            _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            Move();
        }
        if (Input.GetMouseButtonUp(0))
        {
            _playerDB.animation.Play("Idle", 0);
            // On release the last target is clamped once more; e.g. a target x of 5.2 in level 1
            // becomes 4.4 at the starting y.
            if (_levelindex == 1)
            {
                if (_point.x < -4.5f)
                {
                    _point = new Vector3(-4.4f, _selfY);
                }
                if (_point.x > 4.5f)
                {
                    _point = new Vector3(4.4f, _selfY);
                }
            }
            if (_levelindex == 2)
            {
                if (_point.y < -2.5f)
                {
                    _point = new Vector3(_point.x, -2.4f);
                }
                if (_point.y > 1.8f)
                {
                    _point = new Vector3(_point.x, 1.7f);
                }
                if (_point.x < -4.5f)
                {
                    _point = new Vector3(-4.4f, _point.y);
                }
                if (_point.x > 4.5f)
                {
                    _point = new Vector3(4.4f, _point.y);
                }
            }
            // Release tweens to the clamped point over 0.5 seconds.
            this.transform.DOLocalMove(_point, 0.5f);
        }
    }
    private void Move()
    {

        Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Movement since the last frame, because _startPos is advanced below; e.g. a 0.1 unit drag
        // with _speed 10 targets a point 1 unit away.
        Vector2 dis = currentPos - _startPos;
        if (dis.x != 0)
        {
            // Drags of 0.04 units or less leave the facing unchanged; a rightward drag mirrors the
            // x scale to -1.
            if (dis.x > 0.04f)
            {
                this.transform.DOScale(new Vector3(-1, 1, 1), 0.05f);

            }
            else if (dis.x < -0.04f)
            {
                this.transform.DOScale(new Vector3(1, 1, 1), 0.05f);
            }

        }
        _startPos = currentPos;
        _point = (Vector2)this.transform.localPosition + dis * _speed;

        switch (_levelindex)
        {
            case 1:
                _point.y = _selfY;
                // These clamps test the current position, not the target. E.g. at x 4.3 a target
                // of 5.3 passes unclamped, and only on the next frame, past 4.5, is the target
                // pulled back to 4.4.
                if (this.transform.localPosition.x < -4.5f)
                {
                    _point = new Vector3(-4.4f, _selfY);
                }
                if (this.transform.localPosition.x > 4.5f)
                {
                    _point = new Vector3(4.4f, _selfY);
                }
                    break;
            case 2:
                if (this.transform.localPosition.x < -4.5f)
                {
                    _point = new Vector3(-4.4f, _point.y);
                }
                if (this.transform.localPosition.x > 4.5f)
                {
                    _point = new Vector3(4.4f, _point.y);
                }
                if (this.transform.localPosition.y < -2.5f)
                {
                    _point = new Vector3(_point.x, -2.4f);
                }
                if (this.transform.localPosition.y > 1.8f)
                {
                    _point = new Vector3(_point.x, 1.7f);
                }
                    break;
            case 3:
                _point.y = _selfY;
                break;
            default:
                break;
        }
        this.transform.DOLocalMove(_point, 0.4f);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy1")
        {
            
            _hp--;
            // Any hit hides child 1, as ReduceHp does.
            this.transform.GetChild(1).gameObject.SetActive(false);
            if (_hp <= 0)
            {
                Debug.Log("失败");
                Singleton<AudioManager>.Instance.PlayEffect("explode");
                // Disabling the collider and clearing _isStart stops further hits and all input
                // handling in Update.
                this.GetComponent<CircleCollider2D>().enabled = false;
                _isStart = false;
                _playerDB.animation.Play("Die", 1);
                _playerDB.AddDBEventListener("complete", OnAgainUI);
                ParticleSystem obj=Instantiate(_selftexiao);
                obj.transform.position = this.transform.position;
                obj.Play();
            }
        }
    }
    private void OnAgainUI(string type, EventObject eventObject)
    {
        // Runs when the Die animation completes.
        GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetAgainUI();

    }
}
