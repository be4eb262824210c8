/*
 * Spawns DodgeGameEnemy3 enemies at serialized points into the Enemys container. Four enemies
 * appear 2 seconds after Start. From 7 seconds on, a wave arrives every 5 seconds and grows with
 * the call count: 4 enemies for waves 1 and 2, 5 for waves 3 and 4, and 6 after that. Spawn points
 * come from a random index array.
 */
using UnityEngine;

public class DodgeGameLevel3 : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _points;
    [SerializeField]
    private GameObject _enemy3;
    private int _count;
    private GameObject _enemys;
    void Start()
    {
        _enemys = this.transform.Find("Enemys").gameObject;
        Invoke("StartSpecies", 2);
        InvokeRepeating("Species1", 7, 5);
    }
    private void StartSpecies()
    {
        for (int i = 0; i < 4; i++)
        {
            CreateEnemy3(_points[i].transform.position);
        }
    }
    private void Species1()
    {
        // The wave size decides how many of this array's indices are read: the first 4, 5 or 6.
        int[] _ranum = IndexRandomNum.GetRandom5(6);
        _count++;
        if (_count<=2)
        {
            for (int i = 0; i < 4; i++)
            {
                CreateEnemy3(_points[_ranum[i]].transform.position);
            }
        }
        if (_count>2&&_count<=4)
        {
            for (int i = 0; i < 5; i++)
            {
                CreateEnemy3(_points[_ranum[i]].transform.position);
            }
        }
        if (_count>4)
        {
            for (int i = 0; i < 6; i++)
            {
                CreateEnemy3(_points[_ranum[i]].transform.position);
            }
        }
    }
    private void CreateEnemy3(Vector3 point)
    {
        // Once the container has been destroyed, scheduled waves spawn nothing.
        if (_enemys != null)
        {
            GameObject obj = Instantiate(_enemy3);
            obj.transform.position = point;
            obj.transform.parent = _enemys.transform;
        }
    }

    void Update()
    {

    }
}
