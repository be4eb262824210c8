using UnityEngine;

public class JigsawPuzzle : MonoBehaviour
{
    public GameObject bottle;
    public GameObject[] foods;
    
    private void Awake()
    {
        // The bottle stays hidden until it is turned on elsewhere.
        bottle.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
