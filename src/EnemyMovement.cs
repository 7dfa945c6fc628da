/*
 * Walks each enemy straight toward the object named Goal at two units per second. Once an enemy
 * comes within 2.5 units of it, the enemy takes a life from the shared counter, refreshes the life
 * text, triggers the loss screen at zero and removes itself.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    private Transform _goal;


    void Start()
    {
        _goal = GameObject.Find("Goal").GetComponent<Transform>();
        transform.LookAt(_goal.transform);
    }
    // Update is called once per frame
    void Update()
    {

        transform.LookAt(_goal.position, Vector3.forward);
        Vector3 dir;
        dir = (_goal.position - transform.position).normalized;
        // Translating in world space keeps each step along dir, whatever rotation LookAt has just
        // applied.
        transform.Translate(dir*2*Time.deltaTime,Space.World);
        if (Vector2.Distance(transform.position, _goal.transform.position)<2.5f)
        {
            TowerShoot.Instance._lifeCount -=1;
            TowerShoot.Instance._lifeCountShower.
            text = "Life: " +
            TowerShoot.Instance._lifeCount.
             ToString();
            if (TowerShoot.Instance._lifeCount == 0)
            {
                TowerShoot.Instance.PlayerLose();
            }
            Destroy(this.gameObject);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
