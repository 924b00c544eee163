/*
 * Tracks one ability's cooldown for one owner. Update adds frame time, raises DidUpdate and tells
 * the ability on every frame, and raises DidExpire and calls Ability.CooldownDidExpire once, when
 * the elapsed time first passes the cooldown. The cooldown length is computed lazily from the
 * ability's base cooldown scaled by the owner's stats, and the result is cached. After Cancel,
 * updates stop and the cancellation is announced once.
 */
using UnityEngine;
using System;


public class AbilityCooldownContext
{
    #region Properties
    public Ability Ability 
    { 
        get; 
        set;
    }

    public Actor Owner
    {
        get; 
        set;
    }

    public float CooldownElapsed 
    {
        get { return cooldownElapsed; }
    }

    public float Cooldown
    {
        get 
        { 
            // NaN marks "not computed yet". If the cooldown is read before Ability and Owner are
            // set, 0 is cached and is never recomputed.
            if (float.IsNaN(cooldown)) {
                cooldown = CalculateCooldown();
            }

            return cooldown; 
        }
    }

    float CalculateCooldown()
    {
        if (Ability == null || Owner == null) { return 0.0f; }

        var cooldownAttribute = new FloatLinearAttribute(Ability.Cooldown);
        CombatStatUtils.SetupAttribute(cooldownAttribute, Owner, Ability.CooldownScalingStats);

        return cooldownAttribute.CompositeValue;
    }

    public bool Expired
    {
        get 
        {   
            if (Ability == null) { return false; }
            // The comparison is strict: with a cooldown of 2.0, an elapsed time of exactly 2.0 has
            // not expired yet.
            return CooldownElapsed > Cooldown; 
        } 
    }

    float cooldownElapsed;
    float cooldown = float.NaN;
    bool canceled;
    #endregion
    
    #region Events
    public event Action<AbilityCooldownContext> DidUpdate;  
    public event Action<AbilityCooldownContext> DidExpire;  
    public event Action<AbilityCooldownContext> DidCancel;  
    #endregion


    #region Changing
    public virtual void Update()
    {
        if (Ability == null || canceled) { return; }
        
        // The state is captured before adding time, so expiration fires only on the crossing. For
        // example, with a cooldown of 1, elapsed 0.98 and delta 0.05, the sum is 1.03 and it
        // fires. On the next frame previouslyExpired is true, so it does not fire again, although
        // DidUpdate keeps firing.
        bool previouslyExpired = Expired;
        cooldownElapsed += Time.deltaTime;

        HandleCooldownUpdate();

        if (Expired && !previouslyExpired) {  
            HandleCooldownExpiration();
        }
    }   

    public virtual void HandleCooldownUpdate()
    {
        EventUtilities.Notify(DidUpdate, this);
        Ability.CooldownDidUpdate(this);
    }

    public virtual void HandleCooldownExpiration()
    {
        EventUtilities.Notify(DidExpire, this);
        Ability.CooldownDidExpire(this);
    }

    public void Cancel()
    {
        // Repeated calls to Cancel are ignored, so cancellation is announced at most once.
        if (Ability == null || canceled) { return; }

        canceled = true;
        HandleCancelation();
    }

    public virtual void HandleCancelation()
    {
        EventUtilities.Notify(DidCancel, this);
        Ability.CooldownDidCancel(this);
    }
    #endregion 
}
