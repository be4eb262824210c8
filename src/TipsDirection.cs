using UnityEngine;

/// <summary>
/// Moving hint that shows which way to drag. Its children (and its own SpriteRenderer, if any)
/// are the picture: Show turns them on and moves this object along the hint each frame, Close
/// turns them off. This object itself stays active, so the singleton can always be found;
/// SuShiManager also keeps two of them in fields and calls them directly.
/// </summary>
public class TipsDirection : Singleton<TipsDirection>
{
    //方向提示的半长
    private const float HalfLength = 1.5f;

    //移动速度，每秒单位
    private const float Speed = 3f;

    //转圈提示每秒转的圈数
    private const float TurnsPerSecond = 0.5f;

    private enum MoveMode
    {
        none,
        //从起点到终点，然后回到起点重来
        restart,
        //在起点和终点之间来回
        pingPong,
        //绕中心转圈
        rotate
    }

    private MoveMode _moveMode = MoveMode.none;
    private Vector3 _from;
    private Vector3 _to;
    private float _time;

    //Start前是否已被Show或Close控制过
    private bool _controlled;

    private void Start()
    {
        // A hint left visible in the scene is hidden until someone asks for it. Show may already
        // have been called from another Awake or Start, so it is not undone.
        if (!_controlled)
        {
            SetVisible(false);
        }
    }

    private void Update()
    {
        if (_moveMode == MoveMode.none)
        {
            return;
        }

        _time += Time.deltaTime;
        transform.position = GetPosition();
    }

    /// <summary>
    /// 从from拖到to的提示，重复从from开始
    /// </summary>
    public void Show(Vector3 from, Vector3 to)
    {
        StartMove(MoveMode.restart, from, to);
    }

    /// <summary>
    /// 在pos处按type方向提示。One-way hints run through pos and restart, two-way hints go back and
    /// forth through pos, rotate circles around pos.
    /// </summary>
    public void Show(Vector3 pos, TipsDirectionType type)
    {
        switch (type)
        {
            case TipsDirectionType.upDown:
                StartMove(MoveMode.pingPong, pos + Vector3.up * HalfLength, pos + Vector3.down * HalfLength);
                break;
            case TipsDirectionType.leftRight:
                StartMove(MoveMode.pingPong, pos + Vector3.left * HalfLength, pos + Vector3.right * HalfLength);
                break;
            case TipsDirectionType.up:
                StartMove(MoveMode.restart, pos + Vector3.down * HalfLength, pos + Vector3.up * HalfLength);
                break;
            case TipsDirectionType.down:
                StartMove(MoveMode.restart, pos + Vector3.up * HalfLength, pos + Vector3.down * HalfLength);
                break;
            case TipsDirectionType.left:
                StartMove(MoveMode.restart, pos + Vector3.right * HalfLength, pos + Vector3.left * HalfLength);
                break;
            case TipsDirectionType.right:
                StartMove(MoveMode.restart, pos + Vector3.left * HalfLength, pos + Vector3.right * HalfLength);
                break;
            case TipsDirectionType.rotate:
                // _from is the centre of the circle.
                StartMove(MoveMode.rotate, pos, pos);
                break;
        }
    }

    /// <summary>
    /// 关闭提示
    /// </summary>
    public void Close()
    {
        _controlled = true;
        _moveMode = MoveMode.none;
        SetVisible(false);
    }

    private void StartMove(MoveMode mode, Vector3 from, Vector3 to)
    {
        _controlled = true;
        _moveMode = mode;
        _from = from;
        _to = to;
        _time = 0;
        transform.position = GetPosition();
        SetVisible(true);
    }

    /// <summary>
    /// Position on the hint after _time seconds.
    /// </summary>
    private Vector3 GetPosition()
    {
        if (_moveMode == MoveMode.rotate)
        {
            float angle = _time * TurnsPerSecond * 2 * Mathf.PI;
            return _from + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * HalfLength;
        }

        float length = (_to - _from).magnitude;
        if (length <= 0)
        {
            return _from;
        }

        float distance = _time * Speed;
        if (_moveMode == MoveMode.pingPong)
        {
            // Out and back is one cycle of twice the length.
            distance %= length * 2;
            if (distance > length)
            {
                distance = length * 2 - distance;
            }
        }
        else
        {
            distance %= length;
        }

        return _from + (_to - _from) * (distance / length);
    }

    private void SetVisible(bool visible)
    {
        // The picture may also sit on this object itself.
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = visible;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(visible);
        }
    }
}
