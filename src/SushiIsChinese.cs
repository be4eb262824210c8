/*
 * Localizes the Sushi screens at Start. Every Text gets the string keyed by its GameObject's name,
 * two images get localized sprites and the current language's objects are activated.
 */
using UnityEngine;
using UnityEngine.UI;

public class SushiIsChinese : MonoBehaviour
{
    private bool _isChanese = true;
    public Text[] texts;
    [SerializeField] private Image[] images;
    [SerializeField] private GameObject[] _chanese;
    [SerializeField] private GameObject[] _english;

    // Start is called before the first frame update
    void Start()
    {
        _isChanese = LanguageLocalization.IsChinese;
        for (int i = 0; i < texts.Length; i++) {
            texts[i].text = LanguageLocalization.GetLanguage(texts[i].gameObject.name);
        }
        images[0].sprite = LanguageLocalization.GetSprite("Sushi游戏结束");
        images[1].sprite = LanguageLocalization.GetSprite("Sushi恭喜通关");
        // The other language's objects are not destroyed here, so they stay hidden only if they
        // start inactive.
        if (_isChanese == true) {
            for (int i = 0; i < _chanese.Length; i++) {
                _chanese[i].SetActive(true);
            }
        } else {
            for (int i = 0; i < _english.Length; i++) {
                _english[i].SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
