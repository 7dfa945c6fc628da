/*
 * Sets the tower's shared flag that allows the next shot.
 */
using UnityEngine;

public class ReloadAnimationEvent : MonoBehaviour
{
    public void Action()
    {
        TowerShoot.Instance._canShoot = true;
    }
}
