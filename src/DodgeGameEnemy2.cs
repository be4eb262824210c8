/*
 * Drives a bomb enemy in one of two behaviours chosen by _species, which the spawner sets with
 * SetSpecies. Species 0 bounces inside a box and switches its BoxCollider2D on a 15 second cycle.
 * Species 1 waits, then plays a hit animation, asks its grandparent DodgeGameLevel2 to play a
 * sound, and slides sideways. Any enemy beyond |x| 15 destroys itself. At Start the horizontal
 * speed points toward the centre, chosen by the sign of local x.
 */
using UnityEngine;
using DragonBones;

public class DodgeGameEnemy2 : MonoBehaviour
{
    private float _speedX;
    private float _speedY;
    [SerializeField]
    private int _species;
    private UnityArmatureComponent _enemyDB;
    private float _colltime;
    private bool _isStart = true;
    private bool _isDBplay = true;
    /// <summary>
    /// _time falls at twice real speed, so the default 6 gives a 3 second wait before species 1
    /// starts moving.
    /// </summary>
    private float _time = 6;
    private void Start()
    {
        _speedY = 4;
        if (this.transform.localPosition.x < 0)
        {
            _speedX = 2;
        }
        else
        {
            _speedX = -2;
        }
        _enemyDB = this.transform.GetChild(0).GetComponent<UnityArmatureComponent>();

    }
    private void OnDestroy()
    {
       
    }
    
    private void Update()
    {

        if (Time.timeScale != 0&&_isStart)
        {
            if (Mathf.Abs(this.transform.position.x) > 15)
            {
                Destroy(this.gameObject);
            }
            if (_species == 0)
            {
                _colltime += Time.deltaTime;
                // Collider cycle: enabled from 5 to 6 seconds, disabled from 8 to 15, then the
                // timer restarts at 0. Between these windows the collider keeps whatever state it
                // last had.
                if (_colltime >= 5 && _colltime < 6)
                {
                    this.GetComponent<BoxCollider2D>().enabled = true;
                }
                if (_colltime >= 8 && _colltime < 15)
                {
                    this.GetComponent<BoxCollider2D>().enabled = false;
                }
                if (_colltime >= 15)
                {
                    _colltime = 0;
                }
                // The bounds check runs before the move, so a step that overshoots the box is
                // reversed on the next frame.
                if (this.transform.localPosition.y >= 2 || this.transform.localPosition.y < -2.5f)
                {
                    _speedY *= -1;
                }
                this.transform.position += new Vector3(0, 1, 0) * _speedY * Time.deltaTime;
                if (Mathf.Abs(this.transform.localPosition.x) > 4)
                {
                    _speedX *= -1;
                }
                this.transform.position += new Vector3(1, 0, 0) * _speedX * Time.deltaTime;
            }
            if (_species == 1)
            {
                _time -= Time.deltaTime*2;
                if (_time<=0)
                {
                    if (_isDBplay)
                    {
                        // Relies on the enemy being a grandchild of a DodgeGameLevel2, which
                        // CreateEnemy2 arranges by parenting it under that level's Enemys object.
                        this.transform.parent.parent.GetComponent<DodgeGameLevel2>().PlayAudio();
                        _isDBplay = false;
                        _enemyDB.animation.Play("Hit2", 0);
                    }
                    // Moves at 4 times the signed _speedX, i.e. 8 units per second, until the |x|
                    // 15 check destroys it.
                    this.transform.position += new Vector3(4, 0, 0) * Time.deltaTime * _speedX;
                }
               
                
            }
        }
        
    }
    public void SetSpecies(int species)
    {
        _species = species;
    }
}
