/*
 * Builds the "more games" panel. On Start it fits its rotation and canvas resolution to the screen
 * orientation, reads the promoted-game list from UIMoreGameConfig and creates one item per entry
 * under the group container. It also wires the back button to hide the panel. Tapping an item
 * finds its entry by object name and dispatches MoreOfUsCanvas_OpenApp with that entry's package
 * name for MoreOfUsCanvas to handle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// UI-》MoreGamePanel
/// </summary>
public class UIMoreGamePanelMgr : MonoBehaviour
{
    private List<SpreadUINode> SpreadUIList;

    [SerializeField] GameObject _container, _groupContainer, _preItem;
    [SerializeField] UI_More _uiMore;
    [SerializeField] Button _btnBack;
    void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    void Start()
    {
        AutoOrieantation();
        Init();
        ShowItem();
        _btnBack.onClick.AddListener(() =>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");
            this.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Landscape keeps no rotation and a 1920×1080 reference; any other orientation rotates the
    /// panel 90° about z and uses 1080×1920.
    /// </summary>
    void AutoOrieantation()
    {
        Debug.LogWarning("Screen.orientation:" + Screen.orientation.ToString());
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            transform.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            this.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        }
        else
        {
            transform.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 90);
            this.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        }
    }
    void Init()
    {
        SpreadUIList = Singleton<UIMoreGameConfig>.Instance.SpreadUIList;
    }
    void ShowItem()
    {
        // If the group container already has any child, nothing is built, and those children stay
        // as the whole list.
        if (_groupContainer.transform.childCount > 0)
        {
            return;
        }
        for (int i = 0; i < SpreadUIList.Count; i++)
        {
            //实例化新按钮预设
            GameObject itemIcon = Object.Instantiate(_preItem);

            //更换底板
            Text name = itemIcon.transform.Find("Name").GetComponent<Text>();
            // Odd indices (1, 3, 5…) get the second backing sprite and a different name colour, so
            // items alternate.
            if (i % 2 != 0)
            {

                itemIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/车厢2");
                name.color = new Color(255, 108 / 255f, 93 / 255f, 255);
            }

            //设置图片文本
            itemIcon.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/" + SpreadUIList[i].Sprite);

             // Chinese builds show Name, and all others show GlobalName.
             if(LanguageLocalization.IsChinese)
            {
                name.text = SpreadUIList[i].Name;

            }
            else
            {
                name.text = SpreadUIList[i].GlobalName;

            }
            
            itemIcon.transform.SetParent(_groupContainer.transform);
            itemIcon.transform.localScale = Vector3.one;
            // The object's name is the key OnBtnClick matches against; the loop there doesn't stop
            // at a match, so entries sharing a Name all dispatch on one tap.
            itemIcon.name = SpreadUIList[i].Name;
            //添加监听器
            EventTriggerListener.Get(itemIcon).onClick = OnBtnClick;

            //将获取的游戏图标按顺序排列
            if (i > 1)
            {
                //让GroupContainer的容器长度增加
                SetContainerSize();
            }
        }
    }


    void OnBtnClick(GameObject go)
    {
        for (int i = 0; i < SpreadUIList.Count; i++)
        {
            if (SpreadUIList[i].Name == go.name)
            {
                Debug.Log("name=====" + SpreadUIList[i].Name);
                Debug.Log("packageName=====" + SpreadUIList[i].Packname);

                string packageName = SpreadUIList[i].Packname;
                // MoreOfUsCanvas reads the package from the message's Value[0].
                MessageCenter.DispatchMessage("MoreOfUsCanvas_OpenApp", new MessageEntity(null, packageName));
            }
        }
    }
    /// <summary>
    /// Widens the container by 700 units. It is called for each item from index 2 on, so 5 items
    /// add 3 × 700 = 2100.
    /// </summary>
    void SetContainerSize()
    {
        Vector2 sizeDelta = _container.GetComponent<RectTransform>().sizeDelta;
        sizeDelta.x += 700;
        _container.GetComponent<RectTransform>().sizeDelta = sizeDelta;
    }
}
