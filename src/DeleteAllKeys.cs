using UnityEngine;

public class DeleteAllKeys : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Wipes every saved PlayerPrefs key whenever this object starts.
        PlayerPrefs.DeleteAll();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
