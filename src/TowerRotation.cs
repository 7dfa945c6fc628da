/*
 * Spins the tower's rotator every frame. Before spinning, it tests this object's collider for
 * overlaps with colliders on the enemy layer, publishing the first one found as TowerShoot's
 * target or clearing the target when none overlap.
 */
using UnityEngine;

public class TowerRotation : MonoBehaviour
{

    public LayerMask enemyLayer;
    [SerializeField] private GameObject _rotator;
    [SerializeField] private float _rotationSpeed;
    void Start()
    {
    
    }

    void Update()
    {
        CheckAimEnemy();
        // Scaling by deltaTime makes _rotationSpeed a rate in degrees per second.
        _rotator.transform.Rotate(0, 0, Time.deltaTime * _rotationSpeed);

    }
    public void CheckAimEnemy()
    {
        Collider2D[] enemies;
        // The buffer holds at most five results, and only the first entry becomes the target.
        enemies = new Collider2D[5];
        ContactFilter2D con;
        con = new ContactFilter2D();
        con.SetLayerMask(enemyLayer);
        int contact;
        contact = Physics2D.OverlapCollider(GetComponent<Collider2D>(), con, enemies);
        if (contact > 0)
        {
            TowerShoot.Instance._foundTarget = true;
            TowerShoot.Instance._targetEnemy = enemies[0].transform.gameObject;
            Debug.Log("Overlap with enemies detected");
        }
        else { Debug.Log("No enemy");
            TowerShoot.Instance._foundTarget = false;
            TowerShoot.Instance._targetEnemy = null;
        }
    }
   
}
