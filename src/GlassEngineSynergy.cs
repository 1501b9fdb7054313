/*
 * Synergy asset that sets the Glass Engine flag, adds 1.0 to crit multiplier and forces crit
 * chance to exactly 0.05 (0.10 − 0.10 + 0.05).
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Synergies/Glass Engine")]
//+ 100 % crit damage, - 95 % crit chance
public class GlassEngineSynergy : BaseSynergy
{
    private void OnEnable()
    {
        synergyType = SynergyType.GlassEngine;
    }

    public override void Apply(PlayerStatsController player)
    {
        player.hasGlassEngine = true;
        player.AddStat(StatType.CritMultiplier, 1.00f);
        player.AddStat(StatType.CritChance, -player.GetStats(StatType.CritChance) + 0.05f);

    }
}
