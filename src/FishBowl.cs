using UnityEngine;
using System.Collections.Generic;

public class FishBowl : Singleton<FishBowl>
{
    public GameObject objFishBowl;

    public FishIconControl[] fishIcons;

    // Use this for initialization
    void Start()
    {
        RerushFishBowl();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Asks every icon to reload its own fish data; Start also runs this once.
    /// </summary>
    public void RerushFishBowl()
    {
        foreach (var fishIcon in fishIcons)
        {
            fishIcon.RerushFishData();
        }
    }

    /// <summary>
    /// Icons are matched to fish by name: every listed fish is lit, the other icons are grayed.
    /// </summary>
    public void HighlightFish(List<FishData> listFish)
    {
        foreach (var fishIcon in fishIcons)
        {
            fishIcon.Gray();
            foreach (var fishData in listFish)
            {
                if (fishData.name == fishIcon.fishName)
                {
                    Debug.Log("高亮" + fishData.name);
                    fishIcon.Highlight();
                }
            }
        }
    }

    public void OnClick()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);

        // Toggles visibility, so the same sound plays whether the panel opens or closes.
        objFishBowl.SetActive(!objFishBowl.activeSelf);
    }

    public void Show()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objFishBowl.SetActive(true);
    }

    public void Close()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objFishBowl.SetActive(false);
    }
}
