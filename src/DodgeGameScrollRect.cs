/*
 * Caches its ScrollRect and offers Suo, which only plays the error sound effect; Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DodgeGameScrollRect : MonoBehaviour
{
    private bool _isdomove=false; 
    private ScrollRect _scr;
    private void Start()
    {
        _scr = this.GetComponent<ScrollRect>();
    }

    
    private void Update()
    {
        
    }
    public void Suo()
    {
        Singleton<AudioManager>.Instance.PlayEffect("error");
    }
}
