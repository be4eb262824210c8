/*
 * Stacks wall segments upward. Each prefab is picked by the index in _ran, and a placement cursor
 * (_bgX, _bgY) moves by that prefab's height. StartAddLength lays the first batch, then
 * HighRisersManager calls AddLength with the player's height to add one segment and trim old ones.
 * Once the cursor passes _endY, one end piece is placed and growth stops. Delivery clears the
 * tower and rebuilds it around a new position.
 */
using UnityEngine;
using DG.Tweening;

public class HighRisersBG : MonoBehaviour
{
    [SerializeField] private GameObject[] _walls;
    [SerializeField] private GameObject _end;
    [SerializeField] private int  _bglength;
    [SerializeField] private Sprite[] _decorates;
    [SerializeField] private GameObject[] _prop;
    private float _endY = 50;
    private float _bgY;
    private float _bgX;
    private int _ran;
    private bool _fault;
    private int _wallCount;
    private GameObject _child;
    private bool _isEnd;
    private bool _propbool;


    private void Start()
    {
        StartAddLength(0, 4.5f, -1);
    }

    /// <summary>
    /// Resets the end flag and the cursor, then adds _bglength segments. The segment at index
    /// safety is forced to wall 0; a negative safety, as Start passes, forces none.
    /// </summary>
    public void StartAddLength(float x, float y, int safety)
    {

        _isEnd = false;
        _bgY = y;
        _bgX = x;
        for (int i = 0; i < _bglength; i++)
        {
            if (i == safety)
            {
                _ran = 0;
            }
            AddLength(false, 0);
        }
    }

    /// <summary>
    /// Destroy is deferred to frame end, so childCount and each child index stay valid throughout
    /// this loop.
    /// </summary>
    public void DesChild()
    {
        int num = this.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            Destroy(this.transform.GetChild(i).gameObject);
        }

    }

    public void SetFault(bool fault)
    {
        _fault = fault;
        _propbool = fault;
    }


    public void AddLength(bool b, float playerY)
    {
        #region
        if (_fault & b)
        {
            // Integer Random.Range excludes the max, so this is 1 chance in 10. The segment then
            // becomes 4 or 5, or one of 6, 7 and 8, each half the time.
            if (Random.Range(0, 10) >= 9)
            {
                if (Random.Range(0, 2) == 0)
                {
                    _ran = Random.Range(4, 6);
                }
                else
                {
                    _ran = Random.Range(6, 9);
                }
            }
        }
        #endregion


        if (transform.childCount < 30 && !_isEnd)
        {
            #region
            if (_bgY > _endY)
            {
                _isEnd = true;
                GameObject end = Instantiate(_end);
                end.transform.parent = transform;
                end.transform.localPosition += new Vector3(_bgX, _bgY);
                return;
            }
            #endregion
            else
            {
                #region
                GameObject wall = Instantiate(_walls[_ran]);
                if (Random.Range(0, 3) == 0)
                {
                    GameObject child = new GameObject("decorates");
                    SpriteRenderer spriteRenderer = child.AddComponent<SpriteRenderer>();
                    spriteRenderer.sprite = _decorates[Random.Range(0, _decorates.Length)];
                    spriteRenderer.sortingOrder = 11;
                    child.transform.parent = wall.transform;
                    child.transform.localPosition = new Vector3(Random.Range(-3.5f, 3.5f), 0);
                    spriteRenderer.DOFade(0.5f, 0.1f);
                }
                #endregion
                Prop();
                wall.transform.parent = transform;
                wall.transform.localPosition += new Vector3(_bgX, _bgY);
                #region
                // Walls 4 to 8 move the cursor by their own fixed offsets; for example, wall 5
                // adds 10.5 up and 29.3 right. b is cleared so no trimming happens on this call.
                // Every other wall adds 1.5 up.
                if (_ran >= 4)
                {
                    b = false;
                    switch (_ran)
                    {
                        case 4:
                            _bgY += 6;
                            _bgX += -24.9f;
                            break;
                        case 5:
                            _bgY += 10.5f;
                            _bgX += 29.3f;
                            break;
                        case 6:
                            _bgY += 9;
                            break;
                        case 7:
                            _bgY += 12;
                            break;
                        case 8:
                            _bgY += 12;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _bgY += 1.5f;
                }

                #endregion

                #region
                int temp;
                // The next index is 1, 2 or 3 and never equals the current one. After a wall of 4
                // or more, any of the three may follow. Every tenth wall is forced to 0.
                do
                {
                    temp = Random.Range(1, 4);
                } while (_ran == temp);
                _ran = temp;
                _wallCount++;
                if (_wallCount % 10 == 0)
                {
                    _ran = 0;
                }
                #endregion
            }
        }
        // Trimming applies when the player is 20 or more units above the first child. The child
        // remembered last time is destroyed and the second child is remembered, so removal lags
        // one call behind. On the first such call nothing is destroyed and the first child is
        // remembered.
        if (b)
        {
            Transform temp = transform.GetChild(0);
            if (playerY - temp.position.y >= 20)
            {
                if (_child != null)
                {
                    Destroy(_child.gameObject);
                    temp = transform.GetChild(1);
                }
                _child = temp.gameObject;
            }
        }

    }

    public void SetEnd(float endY)
    {
        _endY = endY;
    }

    /// <summary>
    /// Clears the tower, then 0.2 s later, when the destroyed children no longer count toward the
    /// 30 cap, rebuilds from 2 below the player. It starts with a random wall from 1 to 3 and
    /// forces wall 0 at index x.
    /// </summary>
    public void Delivery(Vector3 playerpos, int x)
    {
        _wallCount = 0;
        DesChild();
        _bglength = 30;

        #region
        Singleton<WaitToDoSomething>.Instance.DoThis(
            0.2f,
            () =>
            {
                _ran = Random.Range(1, 4);
                StartAddLength(playerpos.x, playerpos.y - 2, x);
            });
        #endregion
    }

    /// <summary>
    /// With props on, each placed segment has a 10% chance to spawn a random prop at one of
    /// children 19 to 24, shifted by a whole x from -2 to 1. With fewer than 25 children nothing
    /// spawns.
    /// </summary>
    private void Prop()
    {
        if(_propbool && Random.Range(0, 100) < 10)
        {
            int x = Random.Range(-2, 2);
            if(transform.childCount >= 25)
            {
                Vector3 newPos = transform.GetChild(Random.Range(19, 25)).position + new Vector3(x, 0);
                Instantiate(_prop[Random.Range(0, _prop.Length)]).transform.position = newPos;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
