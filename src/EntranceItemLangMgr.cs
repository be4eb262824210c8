/*
 * Shows either the Chinese or the English set of scene objects at start, according to the language
 * flag already set in LanguageLocalization, and mutes the shared voice source when English is
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntranceItemLangMgr : MonoBehaviour
{
    public GameObject[] CNItems;
    public GameObject[] ENGItems;

    private void Awake()
    {

    }

    private void OnDestroy()
    {

    }



    // Use this for initialization
    private void Start()
    {
        if (LanguageLocalization.IsChinese)
        {
            SetCNItemsState(true);
            SetENGItemsState(false);
            // Voice stays audible only for Chinese, and VoiceManager.Instance must already exist
            // when this Start runs.
            VoiceManager.Instance.ChangeVoiceMuteState(false);
        }
        else
        {
            SetENGItemsState(true);
            SetCNItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(true);
        }
    }

    //设置中文物体
    private void SetCNItemsState(bool state)
    {
        for (int i = 0; i < CNItems.Length; i++)
        {
            CNItems[i].SetActive(state);
        }
    }

    //设置英文物体
    private void SetENGItemsState(bool state)
    {
        for (int i = 0; i < ENGItems.Length; i++)
        {
            ENGItems[i].SetActive(state);
        }
    }
}
