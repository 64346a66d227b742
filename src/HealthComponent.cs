/*
 * Tracks hit points between zero and MaxHealthPoints with a dead flag. Damage and healing each
 * accept negative amounts by passing the opposite value to the other method, and events report
 * each change, the death and the resurrection. While dead, damage and healing do nothing until
 * Resurrect clears the flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;

public class HealthComponent : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private int MaxHealthPoints = 100;
    
    private int mHealthPoints = 100;
    
    private bool bIsDead;

    [Header("Events")]
    [SerializeField]
    UnityEvent<int> OnHealthUpdated;

    [SerializeField]
    UnityEvent OnDeath;
    
    [SerializeField]
    UnityEvent OnResurrect;

    public UnityEvent<int> OnHealthUpdatedEvent => OnHealthUpdated;
    public UnityEvent OnDeathEvent => OnDeath;
    public UnityEvent OnResurrectEvent => OnResurrect;

    public void Awake()
    {
        mHealthPoints = MaxHealthPoints;
    }
    
    public bool IsDead()
    {
        return bIsDead;
    }

    /// <summary>
    /// Returns whether the component is dead after the call.
    /// </summary>
    public bool TakeDamage(int amount)
    {
        if (bIsDead) return true;
        if (amount <= -1)
        {
            // A negative amount heals by its opposite.
            Heal(-amount);
            return false;
        }
        else if (amount == 0) return bIsDead;
        
        mHealthPoints -= amount;
        
        if (mHealthPoints <= 0)
        {
            mHealthPoints = 0;
            bIsDead = true;
            
            // The event receives the amount applied, not the remaining health, so a lethal hit
            // reports the full amount even when health dropped below zero before the clamp.
            OnHealthUpdated?.Invoke(amount);
            OnDeath?.Invoke();
            
            return true;
        }
        
        OnHealthUpdated?.Invoke(amount);
        
        return false;
    }

    public void Heal(int amount)
    {
        if (bIsDead) return;

        if (amount <= -1)
        {
            TakeDamage(-amount);
            return ;
        }
        
        else if (amount == 0) return ;
        
        mHealthPoints += amount;
        
        if (mHealthPoints > MaxHealthPoints)
        {
            mHealthPoints = MaxHealthPoints;
        }
        
        OnHealthUpdated?.Invoke(amount);
    }
    
    public void Resurrect()
    {
        Resurrect(MaxHealthPoints);
    }
    
    public void Resurrect(int HealthPoints)
    {
        bIsDead = false;
        // Health is set as given, with no clamp to MaxHealthPoints.
        mHealthPoints = HealthPoints;
        
        OnResurrect?.Invoke();
    }
}
