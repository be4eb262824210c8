/*
 * Shows language-specific images and marks the toggle of the current language. On a switch it
 * reloads the active scene, so every script reads the new language in its own Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_LanguageMgr : MonoBehaviour
{
    [SerializeField]
    private Image[] _imgs;
    [SerializeField]
    private Toggle _togCN;
    [SerializeField]
    private Toggle _togENG;

    // Use this for initialization
    void Awake()
    {

    }

    private void OnDestroy()
    {

    }

    // Use this for initialization
    void Start()
    {
        SetImg();

        if (LanguageLocalization.IsChinese)
        {
            _togCN.isOn = true;
        }
        else
        {
            _togENG.isOn = true;
        }

    }

    private void SetImg()
    {
        for (int i = 0; i < _imgs.Length; i++)
        {
            // Each Image's sprite is found by its GameObject name in the current language's UI
            // folder, and SetNativeSize then resizes the Image to that sprite.
            _imgs[i].sprite = LanguageLocalization.GetImg(_imgs[i].gameObject.name);
            _imgs[i].SetNativeSize();
        }
    }


    public void SetChinese()
    {
        // Choosing the language already in use returns early, so no reload happens.
        if (LanguageLocalization.IsChinese)
        {
            return;
        }

        LanguageLocalization.SetLanguage("Chinese");

        //重新加载
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);


    }

    public void SetEnglish()
    {
        if (!LanguageLocalization.IsChinese)
        {
            return;
        }

        LanguageLocalization.SetLanguage("English", true);

        //重新加载
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
