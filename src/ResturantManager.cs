/*
 * Holds references for the restaurant scene: the waiter animation, the list of free seats and the
 * dish menu. It also offers helpers that the customer calls to greet, to open the menu and to
 * close it.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class ResturantManager : Singleton<ResturantManager>
{

    public UnityArmatureComponent boneCatWaiter;
    public List<GameObject> listSeats = new List<GameObject>();
    public GameObject objMenu;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public GameObject GetRandomSeat()
    {
        // The chosen seat is removed from the list, so no seat is handed out twice; with an empty
        // list index 0 is used and the lookup throws.
        int index = Random.Range(0, listSeats.Count);
        GameObject seat = listSeats[index];
        listSeats.RemoveAt(index);
        return seat;
    }

    public void ShowMenu()
    {
        objMenu.SetActive(true);
        VoiceManager.Instance.PlayVoices("点击菜单挑选你喜欢的寿司");
    }

    public void CloseMenu()
    {
        objMenu.SetActive(false);
    }

    public void PlayWelcome()
    {
        boneCatWaiter.animation.Play("Welcome", 1);
        VoiceManager.Instance.PlayVoices(new string[] { "欢迎光临", "点击凳子坐下" });
    }
}
