/*
 * Provides an exit dialog that persists across scenes and opens on Escape. Awake keeps only the
 * object the singleton resolves to and destroys any other copy. Show picks the reference
 * resolution from the screen orientation, loads localized images, pauses the game and shows a
 * random promoted game. The Go button opens the package of that game, and Close unpauses the game
 * and hides the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_ExitGame : Singleton<UI_ExitGame>
{
    public GameObject objExitUI;

    //自适应国际化
    [SerializeField]
    private Image[] _imgs;

    [SerializeField]
    private Image _gameIcon;
    [SerializeField]
    private Button _btnGo;
    [SerializeField]
    private UI_More _uiMore;
    private int _index;
    private List<SpreadUINode> _spreadUIList = new List<SpreadUINode>();

    private void Awake()
    {
        if (Singleton<UI_ExitGame>.Instance.gameObject != gameObject)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    private void Start()
    {
        // The button listener reads _index when clicked, so it opens whichever entry the last Show
        // chose.
        _spreadUIList = Singleton<UIMoreGameConfig>.Instance.SpreadUIList;
        _btnGo.onClick.AddListener(delegate
        {
            _uiMore.GoToApp(_spreadUIList[_index].Packname);
        });
    }
    
    private void SetGameIcon()
    {
        // Integer Random.Range excludes the upper bound, so _index can be any list entry; with an
        // empty list it is 0 and the indexing on the next line throws.
        _index = UnityEngine.Random.Range(0, _spreadUIList.Count);
        _gameIcon.sprite = Resources.Load<Sprite>("Sprite/" + _spreadUIList[_index].Sprite);
    }

    private void Update()
    {
        //关于ESC键退出游戏
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Show();
        }
    }
    //自适应国际化
    private void SetImg()
    {
        for (int i = 0; i < _imgs.Length; i++)
        {
            // Each image's sprite is looked up by its GameObject name, then the image is resized
            // to that sprite.
            _imgs[i].sprite = LanguageLocalization.GetImg(_imgs[i].gameObject.name);
            _imgs[i].SetNativeSize();

        }

    }
    public void Show()
    {
        // Landscape orientations use a 1920×1080 reference; any other orientation uses 1080×1920.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        }
        else
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
        }
        //自适应国际化
        SetImg();

        // A timeScale of 0 pauses the scripts that check it, such as the enemies' and player's
        // Update.
        Time.timeScale = 0.0f;
       
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        objExitUI.SetActive(true);
        SetGameIcon();
    }
    public void Close()
    {
        Time.timeScale = 1.0f;
        
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        objExitUI.SetActive(false);
    }
    public void ExitGame()
    {
        Application.Quit();
    }

}
