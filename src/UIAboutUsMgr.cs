/*
 * Wires the about-screen buttons in Start. One opens a web page, and two close buttons hide the
 * Chinese and English scroll views. When IsShowXieYi is set, a second button found by name shows
 * the scroll view that matches CurrentLanguage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIAboutUsMgr : MonoBehaviour
{
    private Button _btnAboutUs;
    private Button _btnXieYi;

    [SerializeField]
    private Button _btnClose_Cn;
    [SerializeField]
    private Button _btnClose_En;


    /// <summary>
    /// Set in the Inspector and read only inside the privacy button's handler; it does not follow
    /// LanguageLocalization.IsChinese.
    /// </summary>
    public Language CurrentLanguage;

    public enum Language
    {
        Chinese, English
    }

    [SerializeField]
    private GameObject _goScroll_Cn;

    [SerializeField]
    private GameObject _goScroll_En;

    //饭制游戏相关类
    private UIMoreGameConfig _uIMoreGameConfig;

    public bool IsShowXieYi;

    AndroidJavaObject ajc;
    // Use this for initialization
    void Start()
    {

        // GameObject.Find searches only active objects by name, so the named button must be active
        // when Start runs.
        _btnAboutUs = GameObject.Find("关于我们").GetComponent<Button>();

        //关于我们按钮添加事件
        _btnAboutUs.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffect("按钮", false);

            Application.OpenURL("http://www.studio.example/");
        });

        _btnClose_Cn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffect("按钮", false);

            // Both close buttons hide both views, so either one works whichever view is open.
            _goScroll_Cn.SetActive(false);
            _goScroll_En.SetActive(false);
        });

        _btnClose_En.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffect("按钮", false);

            _goScroll_Cn.SetActive(false);
            _goScroll_En.SetActive(false);
        });

        //是否有隐私协议
        if (IsShowXieYi)
        {
            //隐私协议
            _btnXieYi = GameObject.Find("隐私协议").GetComponent<Button>();

            //隐私协议按钮添加事件
            _btnXieYi.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayEffect("按钮", false);

                Debug.LogWarning("进入IsShowXieYi" + IsShowXieYi);

                if (CurrentLanguage == Language.Chinese)
                {
                    _goScroll_Cn.SetActive(true);
                }
                else if (CurrentLanguage == Language.English)
                {
                    _goScroll_En.SetActive(true);
                }
            });
        }
    }
}
