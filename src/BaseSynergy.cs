/*
 * Synergy asset base: subclasses tag a type and change player stats.
 */
using UnityEngine;

public abstract class BaseSynergy : ScriptableObject
{
    [Header("Synergy Info")]
    public SynergyType synergyType;

    public abstract void Apply(PlayerStatsController player); 
    
}
