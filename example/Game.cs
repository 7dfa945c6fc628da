// Does the part that Unity plays for the game: builds its one scene in code, as the scene file
// would, runs the frame loop and turns typed commands into key presses, touches and button clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    /// <summary>Score, life, the three toggles and pause.</summary>
    public static TextMeshProUGUI[] labels;

    /// <summary>
    /// Runs once, before Game is first used, so Build is in the list when Load asks for index 0,
    /// however often the scene is reloaded.
    /// </summary>
    static Game() => SceneManager.scenes.Add(Build);

    public static void Main()
    {
        Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces are dropped; a blank line gives null from FirstOrDefault and falls to
            // the default case.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "x": Press(); break;
                case "tap": Tap(); break;
                case "pierce": TowerShoot.Instance.SetPierceFunction(); break;
                case "bounce": TowerShoot.Instance.SetBounceFunction(); break;
                case "lifesteal": TowerShoot.Instance.SetLifestealFunction(); break;
                case "pause": TowerShoot.Instance.GoPause(); break;
                case "restart": TowerShoot.Instance.GoRestart(); break;
                // Read with the invariant culture so "wait 0.5" parses anywhere; "wait" alone or
                // with a non-number is not a command.
                case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds):
                    Wait(seconds);
                    break;
                default:
                    Console.WriteLine($"'{line}' is not a command");
                    continue;
            }
            Console.WriteLine(string.Join(" | ", labels.Select(label => label.text)) +
                $" | enemies: {GameObject.FindObjectsOfType<EnemyMovement>().Length} | shots: {GameObject.FindObjectsOfType<BulletMovement>().Length}" +
                (TowerShoot.Instance.LoseAreaUI.activeSelf ? " | You lose" : ""));
        }
    }

    public static void Load() => SceneManager.LoadScene(0);

    /// <summary>Lets seconds of play pass at 60 frames a second.</summary>
    public static void Wait(float seconds)
    {
        // Rounds to whole frames: 0.5 s runs 30 frames, 1/60 s one, and under 1/120 s none.
        for (int frame = (int)MathF.Round(seconds * 60); frame > 0; frame--)
        {
            // The loop scales this step by Time.timeScale, so at scale 0 frames still run with a
            // deltaTime of 0.
            PlayerLoop.Frame(1 / 60f);
        }
    }

    public static void Press()
    {
        // The key counts only during this one frame, as the frame clears keysDown when it ends.
        Input.keysDown.Add(KeyCode.X);
        Wait(1 / 60f);
    }

    public static void Tap()
    {
        Input.touches.Add(new Touch { phase = TouchPhase.Began });
        Wait(1 / 60f);
    }

    static void Build()
    {
        Make("Goal", 0, -8);
        GameObject tower = Make("Tower", 0, -6, 12, 12), rotator = Make("Rotator", 0, -6);
        var rotation = tower.AddComponent<TowerRotation>();
        // Bit 6 must match the enemy prefab's layer 6 below, since the stub's OverlapCollider
        // keeps only colliders whose layer bit is in the mask.
        rotation.enemyLayer = new LayerMask { value = 1 << 6 };
        Set(rotation, ("_rotator", rotator), ("_rotationSpeed", 90f));

        var reload = Make("ReloadAnimator", 0, 0).AddComponent<Animator>();
        reload.gameObject.AddComponent<ReloadAnimationEvent>();
        // A one-second clip that sends Action to this object's scripts at its end; it is triggered
        // at build, so the first reload ends one second after load.
        reload.clips["Reload"] = (1, "Action");
        reload.SetTrigger("Reload");
        var gain = Make("HPGainAnimator", 0, 0);
        gain.AddComponent<Animator>().clips["Gain"] = (0.5f, null);

        // Outside the scene and inactive; clones copy activeSelf, so they start inactive too.
        var particles = new GameObject("Particles", true);
        particles.SetActive(false);
        var bullet = Make("Bullet", 0, 0, 0.5f, 0.5f, prefab: true);
        Set(bullet.AddComponent<BulletMovement>(), ("_bulletSpeed", 10f), ("_particleSystem", particles));
        var enemy = Make("Enemy", 0, 0, 1, 1, "Enemy", true);
        enemy.layer = 6;
        enemy.AddComponent<EnemyMovement>();
        Set(Make("EnemySpawn", 0, 0).AddComponent<EnemySpawn>(), ("_enemy1", enemy),
            ("_spawnPositions", Enumerable.Range(-12, 25).Select(x => Make("SpawnPoint", x, 8).transform).ToArray()));
        Make("Wall", -13, 0, 1, 30, "Wall");
        Make("Wall", 13, 0, 1, 30, "Wall");
        Make("Wall2", 0, 10, 30, 1, "Wall2");

        // The order is the index used below and by the tests: 0 score, 1 life, 2 to 4 the toggles,
        // 5 pause.
        labels = new[] { "Score: 0", "Life: 3", "Pierce: Off", "Bounce: Off", "Lifesteal: Off", "Pause" }
            .Select(text => Make(text, 0, 0).AddComponent<TextMeshProUGUI>()).ToArray();
        foreach (var label in labels)
        {
            label.text = label.gameObject.name;
        }
        var loseArea = Make("LoseArea", 0, 0);
        loseArea.SetActive(false);

        // All of this is in place before any Awake, as the stub's scene load calls Awake only
        // after Build returns.
        var game = tower.AddComponent<TowerShoot>();
        (game.LoseAreaUI, game._animatorHPGain, game._ScoreCountShower, game._lifeCountShower) = (loseArea, gain, labels[0], labels[1]);
        Set(game, ("_tower", rotator), ("_bullet", bullet), ("_fireSpot", Make("FireSpot", 0, -6).transform), ("_reloadAnimator", reload),
            ("_pierceText", labels[2]), ("_bounceText", labels[3]), ("_lifestealText", labels[4]), ("_pauseText", labels[5]));
    }

    /// <summary>An object at (x, y), with a collider where a size is given.</summary>
    static GameObject Make(string name, float x, float y, float width = 0, float height = 0, string tag = "Untagged", bool prefab = false)
    {
        var gameObject = new GameObject(name, prefab) { tag = tag };
        gameObject.transform.position = new Vector3(x, y, 0);
        // Objects made without a width, such as Goal and the spawn points, get no collider and
        // overlap nothing.
        if (width > 0)
        {
            gameObject.AddComponent<Collider2D>().size = new Vector2(width, height);
        }
        return gameObject;
    }

    /// <summary>Sets [SerializeField] fields by name, as Unity's scene loader does.</summary>
    static void Set(object script, params (string name, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            // Finds non-public instance fields only; an unknown name gives null, on which SetValue
            // throws.
            script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
        }
    }
}
