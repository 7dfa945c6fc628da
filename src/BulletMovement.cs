/*
 * Moves a projectile along its local up axis every frame and settles what it hits. Hitting an
 * enemy destroys the enemy, adds a point to the shared score on the TowerShoot singleton, spawns a
 * particle effect and may heal the player. Hitting a wall reflects the bullet when bouncing is
 * enabled. TowerShoot sets the pierce, bounce and lifesteal flags right after Instantiate returns,
 * which is before Start runs, so Start only fixes the capacities and the starting direction.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour
{
    [SerializeField] private float _bulletSpeed;
    [SerializeField] private GameObject _particleSystem;
    private Vector2 direction;
    public bool _canPierce,_canBounce,_canLifesteal;
    public int _pierceCapacity,_piercedCounter;
    public int _bounceCapacity,_bounceCounter;
    void Start()
    {
        _pierceCapacity = 2;
        _bounceCapacity = 2;
        // Translate works in local space by default, so up here follows the bullet's rotation;
        // rotating the transform is how both aiming and bouncing change the path.
        direction = Vector2.up;
    }
    void Update()
    {
   
        transform.Translate(direction * Time.deltaTime * _bulletSpeed);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
       
        if (collision.CompareTag("Enemy"))
        {
            Debug.Log("dwdwdasdad");
            Destroy(collision.transform.gameObject);
            TowerShoot.Instance._scoreCount += 1;
            TowerShoot.Instance._ScoreCountShower.
                text = "Score: " + 
                TowerShoot.Instance._scoreCount.
                ToString();
            GameObject part;
            part = Instantiate(_particleSystem,transform.position,Quaternion.identity);
            part.SetActive(true);
            if (_canLifesteal)
            {
                int rand;
                // The integer overload of Random.Range excludes its upper bound, so rand is 0, 1
                // or 2 and a life is gained on roughly one kill in three.
                rand = Random.Range(0, 3) ;
                if(rand == 0)
                {
                    TowerShoot.Instance.
                     _animatorHPGain.
                     GetComponent<Animator>().
                     SetTrigger("Gain");
                    TowerShoot.Instance._lifeCount += 1;
                    TowerShoot.Instance._lifeCountShower.
                     text = "Life: " +
                    TowerShoot.Instance._lifeCount.
                     ToString();
                }
             
            }
            if (_canPierce)
            {
                _piercedCounter += 1;
                // With a capacity of 2, the first enemy hit sets the counter to 1 and the bullet
                // survives; the second hit reaches 2 and destroys it.
                if (_piercedCounter >= _pierceCapacity)
                {
                    Destroy(this.gameObject);
                }
            }
            else { Destroy(this.gameObject); }
       



            
        }
        if (_canBounce)
        {
            if (collision.CompareTag("Wall"))
            {
                // Negating the z angle flips the horizontal part of the local up direction: a
                // bullet heading at 30 degrees leaves at -30.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, -transform.eulerAngles.z));
                _bounceCounter += 1;
                if (_bounceCounter >= _bounceCapacity)
                {
                    Destroy(this.gameObject);
                }
            }
            if (collision.CompareTag("Wall2"))
            {
                // Using 180 minus the angle flips the vertical part of the heading instead: 30
                // degrees becomes 150.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, (180-transform.eulerAngles.z)));
                _bounceCounter += 1;
                if (_bounceCounter >= _bounceCapacity)
                {
                    Destroy(this.gameObject);
                }
            }
        }
     
    }

   

    /// <summary>
    /// Copies the first contact reported for other into a one-element buffer and returns that
    /// contact's normal.
    /// </summary>
    private Vector2 SetAngle(Collider2D other)
    {
        ContactPoint2D[] contacts = new ContactPoint2D[1];

        other.GetContacts(contacts);
        return contacts[0].normal;
    }
}
