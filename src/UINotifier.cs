using UnityEngine;

public class UINotifier : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// While any UINotifier is enabled, LoadMoreOfUs may show its timed prompts. Disabling any one
    /// clears the flag for all.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log("UINotifier->OnEnable");
        MessageCenter.DispatchMessage("LoadMoreOfUs_Open", new MessageEntity(null));
    }

    private void OnDisable()
    {
        Debug.Log("UINotifier->OnEnable");
        MessageCenter.DispatchMessage("LoadMoreOfUs_Close", new MessageEntity(null));
    }
    // Update is called once per frame
    void Update()
    {

    }
}
