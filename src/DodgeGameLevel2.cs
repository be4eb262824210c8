/*
 * Spawns DodgeGameEnemy2 bombs at serialized points, in one of two waves chosen by SetSpecies.
 * Index 1 repeats a volley of three bombs every 5 seconds. Index 2 spawns one species 0 bouncer,
 * then a species 1 bomb every 4 seconds. Each spawn round re-arms the PlayAudio flag, so the bombs
 * of one round play the move sound only once.
 */
using UnityEngine;
using DG.Tweening;

public class DodgeGameLevel2 : MonoBehaviour
{
    [SerializeField]
    private Transform[] _point;
    [SerializeField]
    private GameObject _enemy2;
    private int _ran;
    private GameObject _enemys;
    private bool _playaudiobool = true;

    void Start()
    {
        _enemys = this.transform.Find("Enemys").gameObject;
    }
    public void PlayAudio()
    {
        if (_playaudiobool)
        {
            _playaudiobool = false;
            Singleton<AudioManager>.Instance.PlayEffect("move");
        }
    }

    public void SetSpecies(int index)
    {
          
        if (index == 1)
        {
            InvokeRepeating("Species1", 2, 5);
        }
        if (index==2)
        {
            Invoke("Species2", 2);
        }
    }
    private void Species1()
    {
        if (Time.timeScale != 0 && _enemys != null)
        {
            _playaudiobool = true;
            // Two bombs use _point at the first two random indices; the third index is offset by 3
            // into the later points.
            int[] _ranum = IndexRandomNum.GetRandom(3);
            CreateEnemy2(_point[_ranum[0]],1);
            CreateEnemy2(_point[_ranum[1]],1);
            CreateEnemy2(_point[_ranum[2]+3],1);
        }
    }
    private void Species2()
    {
        _playaudiobool = true;
        // The point is shifted 2 units right only for this spawn and shifted back afterwards, so
        // later spawns from point 0 use its original position.
        _point[0].position += new Vector3(2, 0, 0);
        CreateEnemy2(_point[0], 0);

        _point[0].position -= new Vector3(2, 0, 0);
        InvokeRepeating("species2", 5, 4);
    }
    private void species2()
    {
        // Integer Random.Range excludes the upper bound, so this picks one of points 0 to 4.
        CreateEnemy2(_point[Random.Range(0,5) ], 1);
    }
    private void CreateEnemy2(Transform point,int species)
    {
        if (_enemys!=null)
        {
            GameObject obj = Instantiate(_enemy2);
            obj.GetComponent<DodgeGameEnemy2>().SetSpecies(species);
            obj.transform.position = point.position;
            obj.transform.parent = _enemys.transform;
            Transform child = obj.transform.GetChild(0);
            
            // Both materials fade to full opacity over 2 seconds.
            child.Find("块主体").GetComponent<MeshRenderer>().material.DOFade(1, 2f);
            child.Find("炸弹阴影").GetComponent<MeshRenderer>().material.DOFade(1, 2f);
        }
    }

    

    void Update()
    {

    }
}
