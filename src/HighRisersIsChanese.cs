/*
 * Applies the language at Start. Three sprites are fetched by localized name, the active
 * language's objects are shown and the other language's objects are destroyed.
 */
using UnityEngine;

public class HighRisersIsChanese : MonoBehaviour
{
    private bool _isChanese;
    [SerializeField] private GameObject[] _chanese;
    [SerializeField] private GameObject[] _english;
    public SpriteRenderer[] images;

    // Start is called before the first frame update
    void Start()
    {
        _isChanese = LanguageLocalization.IsChinese;
        // images needs at least three entries.
        images[0].sprite = LanguageLocalization.GetSprite("避开镂空");
        images[1].sprite = LanguageLocalization.GetSprite("点击");
        images[2].sprite = LanguageLocalization.GetSprite("多点击");
        if (_isChanese == true) {
            for (int i = 0; i < _chanese.Length; i++) {
                _chanese[i].SetActive(true);
            }
            for (int i = 0; i < _english.Length; i++) {
                Destroy(_english[i]);
            }
        } else {
            for (int i = 0; i < _chanese.Length; i++) {
                // DestroyImmediate removes the Chinese objects within this call, while the English
                // ones in the other branch go at frame end.
                DestroyImmediate(_chanese[i]);
            }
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
