/*
 * Checks the game's rules on the scene the console host builds: the constructor reloads it through
 * Game.Load, then each test moves enemies by hand, presses X or taps, lets frames pass with
 * Game.Wait and reads the scripts' fields, the labels and the counts of live enemies and shots. As
 * the engine stub keeps its objects in static lists, each test's fresh load is what keeps one
 * test's objects out of the next.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Plays the example's scene as the example does, reading the scripts' state and the labels.
public class GameTests
{
    readonly TowerShoot game;
    readonly GameObject enemy;

    public GameTests()
    {
        // Scene loads leave Time.timeScale alone, and the losing test leaves it at 0, so it is set
        // back before loading.
        Time.timeScale = 1;
        Game.Load();
        game = TowerShoot.Instance;
        enemy = Object.FindObjectsOfType<EnemyMovement>().Single().gameObject;
    }

    static int Count<T>() where T : Component => Object.FindObjectsOfType<T>().Length;

    static string Label(int index) => Game.labels[index].text;

    static void Move(GameObject target, float x, float y) => target.transform.position = new Vector3(x, y, 0);

    /// <summary>Fires after the reload at the target, put above the tower.</summary>
    static void FireAt(GameObject target)
    {
        // One second is the reload clip's length, so the shot is ready; (0, -1) is 5 above the
        // fire spot at (0, -6).
        Game.Wait(1);
        Move(target, 0, -1);
        Game.Press();
    }

    /// <summary>The shot's heading 0.2 s after it is put at (x, y) heading 30 degrees.</summary>
    static float Fly(BulletMovement shot, float x, float y)
    {
        (shot.transform.position, shot.transform.rotation) = (new Vector3(x, y, 0), Quaternion.Euler(new Vector3(0, 0, 30)));
        Game.Wait(0.2f);
        return shot.transform.eulerAngles.z;
    }

    [Fact]
    public void AnEnemyAppearsAtASpawnPointAtLoadAndOneMoreEvery3Seconds()
    {
        Assert.Contains(enemy.transform.position, Enumerable.Range(-12, 25).Select(x => new Vector3(x, 8, 0)));
        // 2.9 s is 174 frames, under 3 s; 0.2 s more makes 3.1 s and brings the second enemy.
        Game.Wait(2.9f);
        Assert.Equal(1, Count<EnemyMovement>());
        Game.Wait(0.2f);
        Assert.Equal(2, Count<EnemyMovement>());
    }

    [Fact]
    public void AnEnemyAtTheGoalCostsALifeAndIsGone()
    {
        // (0, -5) lies inside the tower's 12 by 12 box, which spans y -12 to 0.
        Move(enemy, 0, -5);
        Game.Wait(0.5f);
        Assert.Equal((2, "Life: 2", 0, false), (game._lifeCount, Label(1), Count<EnemyMovement>(), game.LoseAreaUI.activeSelf));
    }

    [Fact]
    public void AtZeroLivesTheLoseAreaShowsAndPlayFreezes()
    {
        game._lifeCount = 1;
        Move(enemy, 0, -5);
        Game.Wait(4);
        Assert.Equal((true, 0f, 0), (game.LoseAreaUI.activeSelf, Time.timeScale, Count<EnemyMovement>()));
    }

    [Fact]
    public void AnEnemyInRangeIsTheTargetAndTheRotatorTurns()
    {
        // The enemy is at offset (3, 3) from the rotator at (0, -6), hence 45 degrees; at (3, 8)
        // it is outside the tower's box, whose top is y = 0.
        Move(enemy, 3, -3);
        Game.Wait(0.5f);
        Assert.Equal((true, enemy), (game._foundTarget, game._targetEnemy));
        Assert.Equal(45, GameObject.Find("Rotator").transform.eulerAngles.z, 0.01);
        Move(enemy, 3, 8);
        Game.Wait(1 / 60f);
        Assert.Equal((false, null), (game._foundTarget, game._targetEnemy));
    }

    [Fact]
    public void EachReloadLetsOneShotGoAlongTheTowerOrAtTheTarget()
    {
        // Right after load the reload clip has not ended, so this press fires nothing; after one
        // second it does, and a second press without a new reload adds no shot.
        Game.Press();
        Assert.Equal(0, Count<BulletMovement>());
        Game.Wait(1);
        Game.Press();
        Assert.Equal(GameObject.Find("Rotator").transform.rotation, Object.FindObjectsOfType<BulletMovement>().Single().transform.rotation);
        Game.Press();
        Assert.Equal(1, Count<BulletMovement>());
        game.SetPierceFunction();
        game.SetBounceFunction();
        game.SetLifestealFunction();
        Game.Wait(1);
        Move(enemy, 3, -1);
        Game.Tap();
        var shot = Object.FindObjectsOfType<BulletMovement>().Last();
        Assert.Equal((2, true, true, true), (Count<BulletMovement>(), shot._canPierce, shot._canBounce, shot._canLifesteal));
        // The enemy at (3, -1) is offset (3, 5) from the fire spot at (0, -6), so the shot's up
        // axis points along (3, 5).
        Assert.Equal(Quaternion.LookRotation(Vector3.forward, new Vector3(3, 5, 0)), shot.transform.rotation);
    }

    [Fact]
    public void AShotThatMeetsAnEnemyKillsItForAPoint()
    {
        FireAt(enemy);
        Game.Wait(0.5f);
        Assert.Equal((1, "Score: 1", 0, 0), (game._scoreCount, Label(0), Count<EnemyMovement>(), Count<BulletMovement>()));
    }

    [Fact]
    public void APiercingShotPassesItsFirstKillAndEndsAtItsSecond()
    {
        game.SetPierceFunction();
        FireAt(enemy);
        // A second enemy 3 units farther along the shot's line at (0, 2); after 0.45 s only the
        // first has died.
        Object.Instantiate(enemy, new Vector3(0, 2, 0), Quaternion.identity);
        Game.Wait(0.45f);
        Assert.Equal((1, 1, 1), (game._scoreCount, Count<EnemyMovement>(), Count<BulletMovement>()));
        Game.Wait(0.4f);
        Assert.Equal((2, 0, 0), (game._scoreCount, Count<EnemyMovement>(), Count<BulletMovement>()));
    }

    [Fact]
    public void ABouncingShotMirrorsAtWallsAndEndsAtItsSecondBounce()
    {
        Object.Destroy(enemy);
        // SetBounceFunction toggles, so the first pass has bounce on and the second off.
        foreach (bool bounce in new[] { true, false })
        {
            game.SetBounceFunction();
            Game.Wait(1);
            Game.Press();
            var shot = Object.FindObjectsOfType<BulletMovement>().Single();
            // Mirroring in a side wall turns 30 degrees into 330; in the top wall, into 150.
            Assert.Equal(bounce ? 330 : 30, Fly(shot, -12, 0), 0.01);
            Assert.Equal(bounce ? 150 : 30, Fly(shot, 0, 9), 0.01);
            Assert.Equal(bounce ? 0 : 1, Count<BulletMovement>());
        }
    }

    [Fact]
    public void LifestealKillsGiveALifeWithTheGainTriggerOnlyWhenOn()
    {
        Object.Destroy(GameObject.Find("EnemySpawn"));
        Object.Destroy(enemy);
        var gain = game._animatorHPGain.GetComponent<Animator>();
        var playing = typeof(Animator).GetField("playing", BindingFlags.NonPublic | BindingFlags.Instance);
        int gains = 0;
        // On for 35 kills, then off for 35: with it on, no life at all has a chance under one in a million.
        for (int kill = 1; kill <= 70; kill++)
        {
            if (kill % 35 == 1)
            {
                game.SetLifestealFunction();
            }
            int lives = game._lifeCount;
            // Each target is a clone made at the origin and moved by FireAt; with the spawner and
            // first enemy gone, it is the only enemy.
            FireAt(Object.Instantiate(enemy, default, Quaternion.identity));
            Game.Wait(0.5f);
            int gained = game._lifeCount - lives;
            // Reads the gain animator's private clip; it ended during the one second FireAt waits,
            // so it is playing only if this kill gave a life.
            Assert.Equal((kill, gained == 1, "Life: " + game._lifeCount), (game._scoreCount, playing.GetValue(gain) != null, Label(1)));
            Assert.InRange(gained, 0, kill <= 35 ? 1 : 0);
            gains += gained;
        }
        Assert.NotEqual(0, gains);
    }

    [Fact]
    public void EachToggleShowsOnAndSetsItsFlagThenOffAndClearsIt()
    {
        foreach (string state in new[] { "On", "Off" })
        {
            game.SetPierceFunction();
            game.SetBounceFunction();
            game.SetLifestealFunction();
            bool on = state == "On";
            Assert.Equal(("Pierce: " + state, "Bounce: " + state, "Lifesteal: " + state, on, on, on),
                (Label(2), Label(3), Label(4), game._canPierce, game._canBounce, game._canLifesteal));
        }
    }

    [Fact]
    public void PauseFreezesPlayUntilPressedAgain()
    {
        var at = enemy.transform.position;
        game.GoPause();
        Game.Wait(4);
        Assert.Equal(("Resume", 1, at), (Label(5), Count<EnemyMovement>(), enemy.transform.position));
        game.GoPause();
        // 4 s paused then 3.1 s running gives one new enemy, not two, so the paused time does not
        // count toward the 3 s spawn wait.
        Game.Wait(3.1f);
        Assert.Equal(("Pause", 2), (Label(5), Count<EnemyMovement>()));
        Assert.NotEqual(at, enemy.transform.position);
    }

    [Fact]
    public void RestartHidesTheLoseAreaAndStartsAFreshGame()
    {
        game.PlayerLose();
        game.GoRestart();
        var fresh = TowerShoot.Instance;
        Assert.Equal((false, 1f, false), (game.LoseAreaUI.activeSelf, Time.timeScale, fresh == game));
        Assert.Equal((0, 3, "Score: 0", "Life: 3", 1), (fresh._scoreCount, fresh._lifeCount, Label(0), Label(1), Count<EnemyMovement>()));
    }
}
