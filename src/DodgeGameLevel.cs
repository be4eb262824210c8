/*
 * Handles the win sequence for a level that holds a Player and an Enemys container. Victory plays
 * an explosion and disables the player's collider. For each enemy it plays a hit animation and
 * spawns a particle effect, then registers OnDes on that enemy's animation completion. OnDes
 * schedules SetnextUI one second later and destroys the container. With no enemies left, Victory
 * schedules the win UI directly.
 */
using UnityEngine;
using DragonBones;

public class DodgeGameLevel : MonoBehaviour
{
    private GameObject _player;
    private GameObject _enemys;
    private GameObject _child;
    [SerializeField]
    private GameObject _texiao;
    private float time;

    void Start()
    {
        _player = this.transform.Find("Player").gameObject;
        _enemys = this.transform.Find("Enemys").gameObject;
        
    }

    public void Victory()
    {
        time = 1;
        Singleton<AudioManager>.Instance.PlayEffect("explode");
        // With no children the loop below does nothing, so the win screen must be scheduled here;
        // Destroy takes effect at frame end, so the loop can still read the container.
        if (_enemys.transform.childCount == 0)
        {
            this.Invoke("SetnextUI", 1);
            Destroy(_enemys);
        }
        
        for (int i = 0; i < _enemys.transform.childCount; i++)
        {
            GameObject obj = _enemys.transform.GetChild(i).gameObject;
            // DodgeGameEnemy3 enemies also get Shoot, which marks them hit so their warning cannot
            // end the level.
            if (obj.GetComponent<DodgeGameEnemy3>() != null)
            {
                obj.GetComponent<DodgeGameEnemy3>().Shoot();
            }
            _child = obj.transform.GetChild(0).gameObject;
            _child.GetComponent<UnityArmatureComponent>().animation.Play("Hit", 1);
            _player.GetComponent<CircleCollider2D>().enabled = false;
            _child.GetComponent<UnityArmatureComponent>().AddDBEventListener("complete", OnDes);

            // One particle effect is spawned per enemy, placed at its armature's position.
            GameObject texiao=Instantiate(_texiao);
            texiao.transform.position = _child.transform.position;
            texiao.GetComponent<ParticleSystem>().Play();
        }
    }
    private void OnDes(string type, EventObject eventObject)
    {
        // Every enemy's complete event runs this; each replaces the one scheduled before, so
        // SetnextUI runs once.
        this.CancelInvoke("SetnextUI");
        this.Invoke("SetnextUI", 1);

        Destroy(_enemys);
    }
    private void SetnextUI()
    {
        
        Singleton<AudioManager>.Instance.PlayEffect("win");
        GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetnextUI();
    }
}
