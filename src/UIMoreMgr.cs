/*
 * Toggle button that fans a set of items out to target positions and back, while sliding an
 * optional mini-game icon aside. Items start at zero scale; each click flips _isShow and tweens
 * every item and the icon toward the matching state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 设置UI的脚本
/// </summary>
public class UIMoreMgr : MonoBehaviour
{
    [SerializeField]
    private Transform[] _trans;                      //item最终的位置
    [SerializeField]
    private Transform[] _Items;                     //item

    [SerializeField]
    private GameObject _goMiniGame;                 //推广图标的父对象

    private Button _btn;

    private bool _isShow;                           //是否显示item

    private float _miniGamePosX;


    // Start is called before the first frame update
    void Start()
    {
        if(_goMiniGame != null)
        {
            // Stored once so that hiding can return the icon to its scene-placed X.
            _miniGamePosX = _goMiniGame.GetComponent<RectTransform>().anchoredPosition.x;
        }

        _btn = GetComponent<Button>();

        for (int i=0;i<_Items.Length;i++)
        {          
            _Items[i].localScale = Vector3.zero;        //初始化item
        }

        _btn.onClick.AddListener(() =>                  //btn的监听事件
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");

            _isShow = !_isShow;

            if (_isShow)
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    _Items[i].DOLocalMove(_trans[i].localPosition, 0.2f);            //动画位移
                    _Items[i].DOScale(Vector3.one, 0.5f);                           //动画放大
                }
            }
            else
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    // Collapses items back to the local origin; the scale shrinks over 0.3s,
                    // longer than the 0.2s move, so items are still shrinking briefly after they
                    // arrive.
                    _Items[i].DOLocalMove(Vector3.zero, 0.2f);
                    _Items[i].DOScale(Vector3.zero, 0.3f);
                }
            }


            //小游戏推广
             if(_goMiniGame != null)
            {
                if (_isShow)
                {
                    // -460 is a fixed anchored X that the icon holds while the items are shown.
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(-460, 0.2f);
                }
                else
                {
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(_miniGamePosX, 0.2f);
                }               
            }
        
        });
    }


}
