/*
 * Destroys its parent object when this trigger enters a collider tagged Wall.
 */
using UnityEngine;

public class EnterRoleCollider : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Wall")
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
