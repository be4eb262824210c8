/*
 * On scene start, reads the role name from the saved game data and creates the matching character
 * prefab. It hands that character to the restaurant camera to follow, then tells the scene loader
 * to show the scene.
 */
using UnityEngine;

public class ResturantData : MonoBehaviour
{
    public GameObject prefDog;
    public GameObject prefMonkey;
    public GameObject prefDeer;
    public GameObject prefRaccoon;
    public GameObject prefRabbit;
    void Start()
    {
        //选择的角色
        string selectRoleName = Singleton<DataManager>.Instance.GetGameData().roleName;
        // Each of the five names maps to one prefab field. A name that matches none spawns no
        // character and leaves the camera waiting, but ShowScene still runs.
        switch (selectRoleName)
        {
            case "小狗":
                {
                    var obj = Instantiate(prefDog);
                    Singleton<ResturantCamera>.Instance.Follow(obj);
                }
                break;
            case "小猴":
                {
                    var obj = Instantiate(prefMonkey);
                    Singleton<ResturantCamera>.Instance.Follow(obj);

                }
                break;
            case "小鹿":
                {
                    var obj = Instantiate(prefDeer);
                    Singleton<ResturantCamera>.Instance.Follow(obj);

                }
                break;
            case "浣熊":
                {
                    var obj = Instantiate(prefRaccoon);
                    Singleton<ResturantCamera>.Instance.Follow(obj);

                }
                break;
            case "小兔":
                {
                    var obj = Instantiate(prefRabbit);
                    Singleton<ResturantCamera>.Instance.Follow(obj);

                }
                break;
        }
        Singleton<SceneLoader>.Instance.ShowScene();
    }
    void Update()
    {
        
    }
}
