/*
 * Holds the game's shared state in a static singleton assigned in Awake: score, lives, upgrade
 * flags, the current target and the flag that lets the tower shoot. Other scripts read and write
 * all of these. Each frame, a beginning touch or the X key fires one bullet when a shot is ready.
 * The bullet is aimed at the tracked target if one was found, and otherwise along the tower's own
 * rotation. The upgrade flags are copied onto it and the reload animation starts. Public methods
 * toggle upgrades, pause and restart, and PlayerLose freezes time and shows the loss panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
public class TowerShoot : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can use it from their Start and Update.
    /// </summary>
    public static TowerShoot Instance;
    [SerializeField] private GameObject _tower;
    [SerializeField] private GameObject _bullet;
    [SerializeField] private Transform _fireSpot;
    [SerializeField] private Animator _reloadAnimator;
    public GameObject LoseAreaUI;
    [SerializeField] private TextMeshProUGUI _pierceText,_bounceText,_lifestealText,_pauseText;
    
    public bool _canShoot;
    public GameObject _animatorHPGain;
    public bool _canPierce,_canBounce,_canLifesteal,_isPaused;
    public TextMeshProUGUI _lifeCountShower;
    public int _lifeCount;
    public TextMeshProUGUI _ScoreCountShower;
    public int _scoreCount;
    public bool _foundTarget;
    public GameObject _targetEnemy;
    public float maxTapTime = 0.2f;
    float touchDuration = 0.0f;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        _scoreCount = 0;
        // Lives start at 3; EnemyMovement ends the game when they reach exactly zero.
        _lifeCount = 3;
        _canPierce = false;
        _canBounce = false;
        _canLifesteal = false;
        // Shooting starts disabled, so the first shot waits until something sets _canShoot true,
        // such as ReloadAnimationEvent.Action.
        _canShoot = false;
    }

   
    void Update()
    {
        #region MobileInput
        if (Input.touchCount > 0)
        {
            Touch theTouch = Input.GetTouch(0);
            if (theTouch.phase == TouchPhase.Began && _canShoot)
            {
                GameObject bul;
                // Clearing the flag at once blocks a second shot until something re-arms it.
                _canShoot = false;
                Quaternion rot;
               
                if (_foundTarget == false)
                {
                    // The bullet is created as a child of _fireSpot, so its world position also
                    // follows any later movement of that transform.
                    bul = Instantiate(_bullet, _fireSpot.GetComponent<Transform>().position, _tower.transform.rotation, _fireSpot);
                    bul.GetComponent<BulletMovement>()._canPierce = _canPierce;
                    bul.GetComponent<BulletMovement>()._canBounce = _canBounce;
                    bul.GetComponent<BulletMovement>()._canLifesteal = _canLifesteal;
                    _reloadAnimator.SetTrigger("Reload");

                }
                // This is checked after the branch above, but neither branch changes _foundTarget,
                // so at most one of them fires.
                if (_foundTarget == true )
                {
                    Vector3 dir;
                    dir = _targetEnemy.transform.position - transform.position;
                    // LookRotation with forward as the view axis and dir as up turns the bullet's
                    // local up toward the enemy, which matches the up-axis travel in
                    // BulletMovement.
                    rot = Quaternion.LookRotation(Vector3.forward, dir);
                    bul = Instantiate(_bullet, _fireSpot.GetComponent<Transform>().position, rot ,_fireSpot);
                    bul.GetComponent<BulletMovement>()._canPierce = _canPierce;
                    bul.GetComponent<BulletMovement>()._canBounce = _canBounce;
                    bul.GetComponent<BulletMovement>()._canLifesteal = _canLifesteal;
                    _reloadAnimator.SetTrigger("Reload");
                }

            }
        }
        #endregion

        #region PcInput

        if (Input.GetKeyDown(KeyCode.X))
        {
            if (_canShoot)
            {
                GameObject bul;
                _canShoot = false;
                Quaternion rot;

                if (_foundTarget == false)
                {
                    bul = Instantiate(_bullet, _fireSpot.GetComponent<Transform>().position, _tower.transform.rotation, _fireSpot);
                    bul.GetComponent<BulletMovement>()._canPierce = _canPierce;
                    bul.GetComponent<BulletMovement>()._canBounce = _canBounce;
                    bul.GetComponent<BulletMovement>()._canLifesteal = _canLifesteal;
                    _reloadAnimator.SetTrigger("Reload");

                }
                if (_foundTarget == true)
                {
                    Vector3 dir;
                    dir = _targetEnemy.transform.position - transform.position;
                    rot = Quaternion.LookRotation(Vector3.forward, dir);
                    bul = Instantiate(_bullet, _fireSpot.GetComponent<Transform>().position, rot, _fireSpot);
                    bul.GetComponent<BulletMovement>()._canPierce = _canPierce;
                    bul.GetComponent<BulletMovement>()._canBounce = _canBounce;
                    bul.GetComponent<BulletMovement>()._canLifesteal = _canLifesteal;
                    _reloadAnimator.SetTrigger("Reload");
                }
            }
        }
       
        #endregion

      
    }



    
    public void SetPierceFunction()
    {

        if (_canPierce)
        {
            // Each toggle updates its label and flips its flag; bullets already in flight keep the
            // flags copied to them when they were fired.
            _pierceText.text = "Pierce: Off";
            _canPierce = false;
        }
        else
        {
            _pierceText.text = "Pierce: On";
            _canPierce = true;
        }
    }
    public void SetBounceFunction()
    {

        if (_canBounce)
        {
            _bounceText.text = "Bounce: Off";
            _canBounce = false;
        }
        else
        {
            _bounceText.text = "Bounce: On";
            _canBounce = true;
        }
    }
    public void SetLifestealFunction()
    {

        if (_canLifesteal)
        {
            _lifestealText.text = "Lifesteal: Off";
            _canLifesteal = false;
        }
        else
        {
            _lifestealText.text = "Lifesteal: On";
            _canLifesteal = true;
        }
    }
    public void GoPause()
    {
      
        if (_isPaused)
        {
            
            Time.timeScale = 1;
            _pauseText.text = "Pause";
            _isPaused = false;
        }
        else
        {
            // A zero time scale freezes deltaTime-scaled motion and the spawner's WaitForSeconds,
            // while Update still runs and still reads input.
            Time.timeScale = 0;
            _pauseText.text = "Resume";
            _isPaused = true;
        }
    }
    public void GoRestart()
    {
        LoseAreaUI.SetActive(false);
        // The time scale is not reset when the scene reloads, so it is restored here after a loss
        // or pause.
        Time.timeScale = 1;
        // Reloading the active scene by build index recreates its objects, and Start then resets
        // score and lives.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void PlayerLose()
    {
        Time.timeScale = 0;
        LoseAreaUI.SetActive(true);
    }

}
