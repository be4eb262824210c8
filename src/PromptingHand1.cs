using UnityEngine;
using DG.Tweening;

/// <summary>
/// The hand tip shown as a HighRisers level starts (HighRisersManager.NextLevel): the hand taps a
/// few times where the scene put it, then hides; the player's first tap hides it at once. This
/// object stays active so Instance is set in Awake; the hand is shown and hidden.
/// </summary>
public class PromptingHand1 : MonoBehaviour
{
    public static PromptingHand1 Instance;

    // The hand picture, with an even scale; this object itself when left empty.
    [SerializeField] private GameObject _hand;
    [SerializeField] private int _tapTimes = 3;
    private float _size;
    private int _count;
    // Each play gets a new id, so the tap chain of an older play stops.
    private int _playId;
    private bool _isPlay;

    private void Awake()
    {
        Instance = this;
        if (_hand == null)
        {
            _hand = gameObject;
        }
        _size = _hand.transform.localScale.x;
    }

    void Start()
    {
        // Hidden until a level starts, unless OnTipsPlay already ran.
        if (!_isPlay)
        {
            _hand.SetActive(false);
        }
    }

    public void OnTipsPlay()
    {
        _isPlay = true;
        _count = _tapTimes;
        _hand.SetActive(true);
        _hand.transform.localScale = new Vector3(_size, _size, _size);
        Tap(++_playId);
    }

    void Tap(int id)
    {
        if (id != _playId)
        {
            return;
        }
        if (_count <= 0)
        {
            OnTipsClose();
            return;
        }
        _count--;
        // One tap: the hand presses down to 0.8 of its size and comes back.
        _hand.transform.DOScale(_size * 0.8f, 0.3f).onComplete = () =>
        {
            if (id != _playId)
            {
                return;
            }
            _hand.transform.DOScale(_size, 0.3f).onComplete = () =>
            {
                Tap(id);
            };
        };
    }

    void OnTipsClose()
    {
        _isPlay = false;
        _playId++;
        _hand.SetActive(false);
    }

    void Update()
    {
        if (_isPlay && Input.GetMouseButtonDown(0))
        {
            OnTipsClose();
        }
    }
}
