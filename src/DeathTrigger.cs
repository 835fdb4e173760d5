/*
 * Costs a life and reloads the level when an enabled collider named Player leaves this trigger.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Player"&& other.enabled)
        {
            LifeManager.Instance.LostLife();
            LevelManager.Instance.ReloadLevel(true);
        }
    }
}
