using Umeng;
using UnityEngine;

/// <summary>
/// Reports the level finish once, when this object starts. Use the same levelName as the matching
/// UI_UmentStartLevel.
/// </summary>
public class UI_UmengEndLevel : MonoBehaviour
{
    public string levelName;

    // Use this for initialization
    void Start()
    {
        // Record the end of the game level
        GA.FinishLevel(levelName);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
