using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The HighRisers climber, on the object named "Player". A tap jumps one floor, several fingers
/// touching down at once jump that many; a floor is 1.5 high, the wall spacing of HighRisersBG.
/// The floor it lands on decides what happens: a wall (child of "BG") tagged "Hollow" lets it fall
/// through (HighRisersManager.SetReturn); on levels with faults and props, a prop tagged "Up" or
/// "Down" on that floor moves it that way and rebuilds the column there (Delivery), a "Portal"
/// wall carries it to the next wall of the column and a "Collapse" wall gives way if it stays on
/// it too long. Reaching the end height calls SetNext.
/// </summary>
public class HighRisersPlayer : MonoBehaviour
{
    // Height of one floor: HighRisersBG raises each plain wall 1.5.
    private const float Floor = 1.5f;
    // The player stands 0.5 above the wall under it, so the column Delivery builds from 2 below
    // the player has its wall 1 under the player.
    private const float Foot = 0.5f;
    private const float FallLength = 3;

    [SerializeField] private float _speed = 5;
    // Seconds the player may stand on a collapsing floor before it gives way.
    [SerializeField] private float _collapseTime = 1;
    // The tutorial's first object (HighRisersTips _prop[0]): taps are the tutorial's while it shows.
    [SerializeField] private GameObject _tips;
    private Transform _bg;
    private bool _isStart;
    private bool _isMove;
    private bool _isOver;
    private bool _isDelivery;
    private bool _isTips;
    private bool _isCollapse;
    private float _collapseTimer;
    // Faults and props are on (levels 1 and 2).
    private bool _drop;
    // Floors a teleport prop moves the player.
    private int _deliveryFloors;
    private float _endHigh = 75;
    private float _startY;
    private float _targetY;
    private int _floor;
    // The last floor landed on safely; Continue puts the player back there.
    private Vector3 _safePos;
    private List<GameObject> _props = new List<GameObject>();

    void Start()
    {
        _bg = GameObject.Find("BG").transform;
        _startY = transform.position.y;
        _targetY = _startY;
        _safePos = transform.position;
        // The climb is moved by hand; the body is only there for the prop triggers.
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body != null)
        {
            body.gravityScale = 0;
        }
    }

    /// <summary>
    /// Sets up the chosen level and lets the player climb: drop turns faults and props on,
    /// deliveryFloors is how far a teleport prop moves, endHigh the height that wins.
    /// </summary>
    public void SetDrop(bool drop, int deliveryFloors, float endHigh)
    {
        _drop = drop;
        _deliveryFloors = deliveryFloors;
        _endHigh = endHigh;
        _targetY = transform.position.y;
        _isStart = true;
        HighRisersManager.Instance.SetHighText(_floor * Floor);
    }

    /// <summary>
    /// Climbing speed in units per second.
    /// </summary>
    public void SetPlayerSpeed(float speed)
    {
        _speed = speed;
    }

    /// <summary>
    /// After a fall (and a video): back on the last safe floor, ready to climb again.
    /// </summary>
    public void Continue()
    {
        transform.position = _safePos;
        _targetY = _safePos.y;
        _isMove = false;
        _isCollapse = false;
        _isOver = false;
        UpdateFloor(false);
    }

    void Update()
    {
        if (!_isStart || _isOver || _isDelivery || Time.timeScale == 0 || IsTips())
        {
            return;
        }
        int floors = GetFloors();
        if (floors > 0)
        {
            // Taps during a jump raise its target, so the floors passed are not landed on.
            _targetY += Floor * floors;
            _isMove = true;
            _isCollapse = false;
        }
        if (_isMove)
        {
            Climb();
        }
        else if (_isCollapse)
        {
            _collapseTimer -= Time.deltaTime;
            if (_collapseTimer <= 0)
            {
                Fall();
            }
        }
    }

    private bool IsTips()
    {
        if (_tips != null && _tips.activeSelf)
        {
            _isTips = true;
            return true;
        }
        // The click that closed the tutorial is not a jump.
        if (_isTips)
        {
            _isTips = false;
            return true;
        }
        return false;
    }

    private int GetFloors()
    {
        // A press on UI (the pause button, say) is not a jump.
        if (CheckClickUIObj.CheckIsClickUIObj())
        {
            return 0;
        }
        // Several fingers: one floor for each finger that touched down this frame.
        if (Input.touchCount > 1)
        {
            int floors = 0;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    floors++;
                }
            }
            return floors;
        }
        return Input.GetMouseButtonDown(0) ? 1 : 0;
    }

    private void Climb()
    {
        Vector3 pos = transform.position;
        transform.position = Vector3.MoveTowards(pos, new Vector3(pos.x, _targetY, pos.z), _speed * Time.deltaTime);
        UpdateFloor(true);
        if (transform.position.y >= _targetY)
        {
            _isMove = false;
            Land();
        }
    }

    /// <summary>
    /// Counts the floors above the start; each new floor on the way up adds a wall on top (and
    /// lets BG trim the bottom), and the height text follows.
    /// </summary>
    private void UpdateFloor(bool addWall)
    {
        int floor = (int)((transform.position.y - _startY) / Floor + 0.01f);
        if (floor == _floor)
        {
            return;
        }
        while (addWall && _floor < floor)
        {
            _floor++;
            HighRisersManager.Instance.AddBGLength(transform.position.y);
        }
        _floor = floor;
        HighRisersManager.Instance.SetHighText(_floor * Floor);
    }

    private void Land()
    {
        if (transform.position.y >= _endHigh)
        {
            _isOver = true;
            HighRisersManager.Instance.SetNext();
            return;
        }
        int index = GetWall();
        string kind = index < 0 ? "" : _bg.GetChild(index).gameObject.tag;
        if (kind == "Hollow")
        {
            Fall();
            return;
        }
        if (_drop)
        {
            GameObject prop = GetProp();
            if (prop != null)
            {
                Teleport(prop);
                return;
            }
            if (kind == "Portal")
            {
                Portal(index);
                return;
            }
            if (kind == "Collapse")
            {
                _isCollapse = true;
                _collapseTimer = _collapseTime;
                return;
            }
        }
        _safePos = transform.position;
    }

    /// <summary>
    /// Index of the wall under the player: BG's walls go up in child order, so it is the last one
    /// at or below the player; -1 below the first wall (the ground).
    /// </summary>
    private int GetWall()
    {
        int index = -1;
        float y = transform.position.y + 0.01f;
        for (int i = 0; i < _bg.childCount; i++)
        {
            if (_bg.GetChild(i).position.y > y)
            {
                break;
            }
            index = i;
        }
        return index;
    }

    private GameObject GetProp()
    {
        // Props used or destroyed compare equal to null and are dropped.
        _props.RemoveAll(prop => prop == null);
        return _props.Count > 0 ? _props[0] : null;
    }

    private void Portal(int index)
    {
        if (index + 1 >= _bg.childCount)
        {
            _safePos = transform.position;
            return;
        }
        // A portal moves the column sideways and up; the player comes out on the next wall.
        Transform next = _bg.GetChild(index + 1);
        transform.position = new Vector3(next.position.x, next.position.y + Foot, transform.position.z);
        _targetY = transform.position.y;
        UpdateFloor(true);
        Land();
    }

    private void Teleport(GameObject prop)
    {
        int dir = prop.tag == "Up" ? 1 : -1;
        _props.Remove(prop);
        Destroy(prop);
        Vector3 pos = transform.position;
        float y = pos.y + dir * Floor * _deliveryFloors;
        if (y < _startY)
        {
            y = _startY;
        }
        transform.position = new Vector3(pos.x, y, pos.z);
        _targetY = y;
        _safePos = transform.position;
        // BG rebuilds the column from 2 below the player with wall 1, the one under it, plain; no
        // taps until it is built.
        _isDelivery = true;
        HighRisersManager.Instance.Delivery(transform.position, 1);
        UpdateFloor(false);
        Invoke("EndDelivery", 0.3f);
    }

    private void EndDelivery()
    {
        _isDelivery = false;
        if (!_isOver)
        {
            Land();
        }
    }

    private void Fall()
    {
        _isOver = true;
        _isMove = false;
        _isCollapse = false;
        // Drops through the floor, then the manager shows the fail panel.
        transform.DOLocalMoveY(transform.localPosition.y - FallLength, 0.5f).onComplete = () =>
        {
            HighRisersManager.Instance.SetReturn();
        };
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Up" || collision.tag == "Down")
        {
            _props.Add(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        _props.Remove(collision.gameObject);
    }
}
