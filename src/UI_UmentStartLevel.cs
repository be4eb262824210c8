using Umeng;
using UnityEngine;

/// <summary>
/// Reports the level start once, when this object starts. Use the same levelName as the matching
/// UI_UmengEndLevel.
/// </summary>
public class UI_UmentStartLevel : MonoBehaviour
{
    public string levelName;

    // Use this for initialization
    void Start()
    {
        // Record the beginning of the game level
        GA.StartLevel(levelName);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
