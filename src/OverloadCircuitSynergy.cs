/*
 * Makes a synergy asset that, when applied, enables the overload circuit flag, scales damage by
 * 0.8 and adds 0.3 to max health.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Synergies/Overload Circuit")]
public class OverloadCircuitSynergy : BaseSynergy
{
    private void OnEnable() { synergyType = SynergyType.OverloadCircuit; }
        
    public override void Apply(PlayerStatsController player)
    {
        player.hasOverloadCircuit = true;
        player.MultiplyStat(StatType.Damage, 0.8f);
        player.AddStat(StatType.MaxHealth, 0.3f);
    }
}
