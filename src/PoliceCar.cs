/*
 * A Car that removes one point of the player's health after the player has stayed in its trigger
 * for TriggerDurationSecondsToDamage seconds, but only if the player held a drogue on entering.
 */
using UnityEngine;
using UnityEngine.AI;
using Torrinex;

public class PoliceCar : Car
{
    [SerializeField] private float TriggerDurationSecondsToDamage = 1.5f;
    Coroutine TriggerToDamageTimer;
    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
           // A player without a drogue starts no timer, and a timer already running from an
           // earlier entry is left as it is.
           if (!GameManager.Instance.PlayerHasDrogue())
            {
                return;
            }
           // The previous handle is passed back so Timer can replace it on a new entry.
           TriggerToDamageTimer = Torrinex.Timer.RetriggerableDelayAction(this, TakeDamageToPlayer, TriggerDurationSecondsToDamage, TriggerToDamageTimer);
        }
    }
    
    public void OnTriggerExit(Collider other)
    {
        // Only the player leaving cancels the timer.
        if (other.CompareTag("Player") && TriggerToDamageTimer != null)
        {
            Torrinex.Timer.CancelDelay(this, TriggerToDamageTimer);
        }
    }

    public void TakeDamageToPlayer()
    {
        // PlayerCharacter.Hit uses only the damage, so the other arguments carry nothing.
        GameManager.Instance.Player.Hit(1,Vector3.zero,null,EBodyPart.Unknown);
    }
}
