/*
 * Plays a voice prompt and tweens the finger's local x toward 500 with an overshooting ease, then
 * destroys the object after 4 seconds; five 0.8 s loops fill exactly those 4 seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MiniGameCilckMe : MonoBehaviour
{
    [SerializeField] [Tooltip("声音文件")] string soundName = "点击这里还有好玩的游戏哦";

    public RectTransform imageFinger;
    void Start()
    {
        VoiceManager.Instance.PlayVoices(soundName);

        imageFinger.DOLocalMoveX(500f, 0.8f).SetEase(Ease.OutBack).SetLoops(5);
        Destroy(this.gameObject, 4);
    }
    void Update()
    {
    }
}
