/*
 * Holds an inspector-chosen language and passes it to LanguageLocalization on the first Awake of
 * any instance; later instances change nothing.
 */
using UnityEngine;

/// <summary>
/// 有关多国语言的脚本
/// </summary>
public class LanguageMgr : MonoBehaviour
{
    /// <summary>
    /// 当前游戏内语言
    /// </summary>
    public enum Language
    {
        Chinese,
        English,
    }
    public Language CurrentLanguage = Language.Chinese;

    private void Awake()
    {
        // The flag is static, so it spans every instance and scene load; only the first Awake sets
        // the language.
        if(_isFirstTimeSetLanguage == true)
        {
            switch (CurrentLanguage)
            {
                case Language.Chinese:
                    LanguageLocalization.SetLanguage("Chinese", false);
                    break;
                case Language.English:
                    LanguageLocalization.SetLanguage("English", true);
                    break;
                // Unreachable with the two defined values, but a cast from any other number falls
                // back to Chinese.
                default:
                    LanguageLocalization.SetLanguage("Chinese", false);
                    break;
            }

            _isFirstTimeSetLanguage = false;
        }
    }

    private static bool _isFirstTimeSetLanguage = true;
    private void OnDestroy()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
