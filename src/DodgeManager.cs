/*
 * Owns the dodge level instances. UI code calls CreateLevels to instantiate a level prefab as a
 * child of this object, MoveDoor and ClearLevel to tween the two doors, and VictoryManager or
 * SetPlayerContinue to reach into the current level. Instance is set in Awake so that other
 * scripts' Start and later calls find it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DodgeManager : MonoBehaviour
{
    public static DodgeManager Instance;

    [SerializeField]
    private GameObject[] _levels;
    [SerializeField]
    private GameObject[] _door;

    private GameObject _level;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        AudioManager.Instance.PlayBGM("BGM_2");
        SceneLoader.Instance.ShowScene();
    }

    /// <summary>
    /// Indexes 1 and 8 share prefab 1 and pass species 1 or 2 respectively; any other index picks
    /// _levels[index] directly.
    /// </summary>
    public void CreateLevels(int index)
    {
        DesLevel();
        Debug.Log(index);
        GameObject go;
        if (index ==8||index==1)
        {
             go = Instantiate(_levels[1]);
            if (index==1)
            {
                go.GetComponent<DodgeGameLevel2>().SetSpecies(1);
            }
            else
                go.GetComponent<DodgeGameLevel2>().SetSpecies(2);
        }
        else
            go = Instantiate(_levels[index]);
        _level = go;
        go.transform.parent = transform;
    }

    public void ClearLevel()
    {
        Time.timeScale = 1;
        _door[0].transform.DOMoveX(-18.5f, 0.5f);
        _door[1].transform.DOMoveX(18.5f, 0.5f);
        DesLevel();
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays constant and the index loop
    /// reaches every child.
    /// </summary>
    public void DesLevel()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void MoveDoor()
    {
        AudioManager.Instance.PlayEffect("door", false);
        _door[0].transform.DOMoveX(-8.5f, 0.5f);
        _door[1].transform.DOMoveX(8.5f, 0.5f);
    }

    public void VictoryManager()
    {
        // Expects the running level to be child 0 and to carry DodgeGameLevel.
        transform.GetChild(0).GetComponent<DodgeGameLevel>().Victory();
    }

    public DodgeGamePlayer SetPlayerContinue()
    {
        DodgeGamePlayer dodgeGamePlayer = _level.transform.Find("Player").GetComponent<DodgeGamePlayer>();
        dodgeGamePlayer.SetPlayerContinue();
        return dodgeGamePlayer;
    }

}
