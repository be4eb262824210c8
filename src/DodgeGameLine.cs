/*
 * Destroys its object after time seconds and, if it has a LineRenderer, fades that material to
 * transparent over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class DodgeGameLine : MonoBehaviour
{
    public float time=0.1f;
    void Start()
    {
        this.Invoke("Des", time);
        if (GetComponent<LineRenderer>()!=null)
        {
            GetComponent<LineRenderer>().material.DOFade(0,0.5f);
        }
    }
    private void Des()
    {
        Destroy(this.gameObject);
    }
}
