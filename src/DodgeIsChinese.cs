/*
 * Swaps three UI images to localized sprites fetched by key at start, then sizes every image to
 * its sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;


public class DodgeIsChinese : MonoBehaviour
{
    [SerializeField]
    private Image[] images;
    void Start()
    {
        images[0].sprite= LanguageLocalization.GetSprite("DG暂停");
        images[1].sprite = LanguageLocalization.GetSprite("DG游戏结束");
        images[2].sprite = LanguageLocalization.GetSprite("DG过关");
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetNativeSize();
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
