/*
 * Fills a fixed set of promotion buttons from the shared config list in shuffled order, slides
 * them up after a short delay, and opens the matching app on click. A ShowMoreGameItem message
 * replays the slide; its listener is added in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoreGameItemMgr : MonoBehaviour
{
    private List<SpreadUINode> _spreadUIList;

    [SerializeField]
    private GameObject[] _items;

    [SerializeField]
    private UI_More _uiMore;

    [SerializeField]
    private Button _btnMorePanel;

    [SerializeField]
    private GameObject _moreGamePanel;

    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowMoreGameItem", OnShowMoreGameItem);
    }

    // Start is called before the first frame update
    void Start()
    {
        _spreadUIList = new List<SpreadUINode>();
        _spreadUIList = Singleton<UIMoreGameConfig>.Instance.SpreadUIList;

        InitItem();
        ShowItem();
      
        _btnMorePanel.onClick.AddListener(() =>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");
            _moreGamePanel.SetActive(true);
        });
    }


    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowMoreGameItem", OnShowMoreGameItem);
    }


    private void OnShowMoreGameItem(MessageEntity msgEntity)
    {
        ShowItem();
    }


    private void InitItem()
    {
        // With fewer nodes than buttons there are not enough distinct entries, so the buttons keep
        // their scene setup.
        if (_spreadUIList.Count < _items.Length)
            return;

        int[] nums = RandomTheNum(_spreadUIList.Count);

        for (int i = 0; i < _items.Length; i++)
        {
            // Shuffled indices give each button a different node; for example, 5 nodes and 3
            // buttons use nums[0..2].
            _items[i].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/"+ _spreadUIList[nums[i]].Sprite);
            _items[i].name = _spreadUIList[nums[i]].Name;
                     
            // The GameObject name set above is the key OnBtnClick uses to find the node.
            EventTriggerListener.Get(_items[i]).onClick = OnBtnClick;
        }
    }

    private void OnBtnClick(GameObject go)
    {
        for (int i = 0; i < _spreadUIList.Count; i++)
        {
            // Every node whose Name matches fires, so duplicate names open several apps.
            if(_spreadUIList[i].Name == go.name)
            {
                Debug.Log("name=====" + _spreadUIList[i].Name);
                Debug.Log("packageName=====" + _spreadUIList[i].Packname);

                _uiMore.GoToApp(_spreadUIList[i].Packname);
                go.GetComponentInChildren<ParticleSystem>().Play();
                
            }
        }
    }

    private void ShowItem()
    {
        if (_spreadUIList.Count < _items.Length)
            return;

        Singleton<WaitToDoSomething>.Instance.DoThis(0.5f, () =>
        {
            for (int i = 0; i < _items.Length; i++)
            {               
                // Button i ends at Y = 140*(i+1), which is 140, 280 and 420 for three buttons;
                // OutBack overshoots before settling.
                _items[i].GetComponent<RectTransform>().DOAnchorPosY(140 * (i + 1), 1.2f).SetEase(Ease.OutBack) ;
            }
        });      
    }


    private int[] RandomTheNum(int length)
    {
        int[] nums = new int[length];
        //填充nums
        for (int i = 0; i < length; i++)
        {
            nums[i] = i;
        }
        //打乱nums
        for (int i = nums.Length - 1; i > 0; i--)
        {
            // Fisher–Yates: swaps position i with a random index in [0, i], since the int overload
            // of Random.Range excludes its max; length 3 yields one of six orders with equal
            // chance.
            int index = Random.Range(0, i + 1);
            int num = nums[i];
            nums[i] = nums[index];
            nums[index] = num;
        }

        return nums;
    }
}
