/*
 * Synergy asset that sets the player's ColossusShots flag, multiplies crit multiplier by 0.25 (2.5
 * becomes 0.625) and adds 0.4 max health.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Synergies/Colossus Shots")]
//Charged balls explode
public class ColossusShotsSynergy : BaseSynergy
{
    private void OnEnable()
    {
        synergyType = SynergyType.ColossusShots;
    }

    public override void Apply(PlayerStatsController player)
    {
        player.hasColossusShots = true;

        // interaction with Glass Engine
        player.MultiplyStat(StatType.CritMultiplier, 0.25f);
        player.AddStat(StatType.MaxHealth, 0.4f);
    }
}
