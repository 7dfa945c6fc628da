/*
 * Starts an endless coroutine that spawns one enemy every three seconds at a randomly chosen spawn
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    [SerializeField] private GameObject _enemy1;
    [SerializeField] private Transform[] _spawnPositions;
    void Start()
    {
        StartCoroutine("SpawnEnemy");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator SpawnEnemy()
    {
        while (true)
        {
            int rand;
            // The range excludes 25, so the spawn array needs at least 25 entries, indices 0 to
            // 24.
            rand = Random.Range(0, 25);
            Instantiate(_enemy1, _spawnPositions[rand].position, Quaternion.identity);
            yield return new WaitForSeconds(3);
        }
    }
}
