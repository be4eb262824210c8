/*
 * Runs a timed enemy that fades in, warns after _time seconds, and ends the level in failure
 * unless it is shot first. Shoot marks it as hit, removes its collider and plays a hit animation;
 * that animation's completion destroys the object. Warning and OnFightBack both check the same
 * flag, so a shot enemy does not reach the failure UI. Warning passes control to OnFightBack
 * through the armature's complete event.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class DodgeGameEnemy3 : MonoBehaviour
{
    /// <summary>
    /// True until Shoot runs; it gates both Warning and OnFightBack.
    /// </summary>
    private bool _isDes=true;
    UnityArmatureComponent _enemyDB;
    [SerializeField]
    private float _time;
    private GameObject _child;
    void Start()
    {
        _child = this.transform.GetChild(0).gameObject;
        _enemyDB = _child.GetComponent<UnityArmatureComponent>();

        _child.transform.Find("阴影").GetComponent<MeshRenderer>().material.DOFade(1, 2);
        _child.transform.Find("右眼").GetComponent<MeshRenderer>().material.DOFade(1, 2);
        _child.transform.Find("左眼").GetComponent<MeshRenderer>().material.DOFade(1, 2);
        // Invoke counts scaled time, and Warning does nothing if the game is paused or the enemy
        // has been shot.
        this.Invoke("Warning", _time);
    }
    public void Shoot()
    {
        _isDes = false;
        Debug.Log(_isDes);
        // Removing the collider keeps later raycasts from hitting this enemy and calling Shoot
        // again.
        Destroy(GetComponent<BoxCollider2D>());
        _enemyDB.animation.Play("Hit", 1);
        _enemyDB.AddDBEventListener("complete", OnDes);
    }
    private void OnDes(string type, EventObject eventObject)
    {
        _enemyDB.RemoveDBEventListener("complete", OnDes);
        Destroy(this.gameObject);
    }
    private void Warning()
    {
        if (_isDes&&Time.timeScale!=0)
        {
            _enemyDB.animation.Play("Warning", 1);
            _child.transform.Find("右眼").GetComponent<MeshRenderer>().material.DOFade(1, 0.1f);
            _child.transform.Find("左眼").GetComponent<MeshRenderer>().material.DOFade(1, 0.1f);
            _child.transform.Find("警告").GetComponent<MeshRenderer>().material.DOFade(1, 0.1f);
            // When the one-play warning animation finishes, OnFightBack runs.
            _enemyDB.AddDBEventListener("complete", OnFightBack);

        }
        
    }
    private void OnFightBack(string type, EventObject eventObject)
    {
        if (_isDes && Time.timeScale != 0)
        {
            _enemyDB.RemoveDBEventListener("complete", OnFightBack);
            _enemyDB.animation.Play("FightBack", 0);
            _child.transform.Find("右眼").GetComponent<MeshRenderer>().material.DOFade(1, 0.1f);
            _child.transform.Find("左眼").GetComponent<MeshRenderer>().material.DOFade(1, 0.1f);
            // Shows the retry UI with argument 3; the listener was removed just above so this runs
            // once.
            GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetAgainUI(3);
            Debug.Log("失败");
        }
        
    }

    void Update()
    {
        
    }
}
