using UnityEngine;

public class Ef_DestorySelf : MonoBehaviour
{
    public float delayDestoryTime = 1f;
    // Start is called before the first frame update
    void Start()
    {
        // Removes the object delayDestoryTime seconds after it appears.
        Destroy(gameObject, delayDestoryTime);
    }
}
