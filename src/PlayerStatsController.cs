using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public enum StatType
{
    MaxHealth,
    MoveSpeed,
    Damage,
    CritChance, 
    CritMultiplier
}

/// <summary>
/// Holds the player's current stat values and synergy flags, and pushes MaxHealth changes to
/// HealthManager.
/// </summary>
public class PlayerStatsController : MonoBehaviour
{
    // holds stat types to numbers (MaxHealth, Speed, Damage, etc.)
    private Dictionary<StatType, float> stats = new Dictionary<StatType, float>();
    [Header("Base Data")]
    public PlayerControllerData movementBase;
    public NoteAttributes[] shootingBase;
    private HealthManager health;


    //synergy checks
    public bool hasMachineGun;
    public bool hasGlassEngine;
    public bool hasBerserkerCore;
    public bool hasColossusShots;
    public bool hasOverloadCircuit;

    // tracks how many crit stacks we have for overload circuit
    private float critChainBonus;
    /// <summary>
    /// At 0.05 per stack the cap is reached after 14 stacks.
    /// </summary>
    private const float maxCritChain = 0.7f; // max 70% bonus (14 stacks)

    private void Awake()
    {
        health = GetComponent<HealthManager>();

        // fill stats with default values
        InitializeStats();
        // Requires InitializeStats to run first; the true flag is passed only at startup.
        health.SetMaxHealth(stats[StatType.MaxHealth], true);
    }

    private void InitializeStats()
    {
        //Base milestone stat(shows the progression of the player's stats)

        //start with 20 health
        stats[StatType.MaxHealth] = 20f;
        //move speed is taken from playerControllerData Type
        stats[StatType.MoveSpeed] = movementBase.runMaxSpeed;
        // damage comes from the weakest note’s attribute (e0)
        stats[StatType.Damage] = shootingBase[0].damage;
        //starting critChance, the same as glass engine critChance
        stats[StatType.CritChance] = 0.10f;
        //starting crit multiplier bonus
        stats[StatType.CritMultiplier] = 1.5f;


    }

    // smart stat getter
    public float GetStats(StatType type)
    {
        if (stats.TryGetValue(type, out float value))
            return value;

        // Keys not set in InitializeStats read as 0.
        return 0f; // default safety
    }
    //add stat value
    public void AddStat(StatType type, float value)
    {
        // Throws KeyNotFoundException for a StatType that was never initialized.
        stats[type] += value;

        if (type == StatType.MaxHealth)
        {
            // Max health is pushed with false, unlike startup.
            health.SetMaxHealth(stats[StatType.MaxHealth], false);
        }

        //apply pickups or upgrades (e.g., "+5 health")
    }

    //main Implementation
    public void MultiplyStat(StatType type, float value)
    {
        stats[type] *= value;

        if (type == StatType.MaxHealth)
        {
            health.SetMaxHealth(stats[StatType.MaxHealth], false);
        }


        //apply pickups or upgrades (e.g., "Glass Engine" +50 % ball speed)
    }

    //adds stack when player hit crit
    public void AddCritStack()
    {
        critChainBonus += 0.05f; // +5 % damage per stack
        // The stack total is capped at maxCritChain.
        critChainBonus = Mathf.Min(critChainBonus, maxCritChain);
    }

    // reset stacks when crit fails
    public void ResetCritStack()
    {
        critChainBonus = 0f;
    }

    public float GetCritChainBonus()
    {
        return critChainBonus;
    }
}
