/*
 * Makes a synergy asset that, when applied, enables the machine gun flag, adds 0.2 crit chance and
 * scales max health and damage by 0.6.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Synergies/Machine Gun Mode")]
public class MachineGunSynergy : BaseSynergy
{
    private void OnEnable()
    {
        // Sets the type on every enable so the asset reports it without an inspector value.
        synergyType = SynergyType.MachineGun;
    }

    public override void Apply(PlayerStatsController player)
    {
        player.hasMachineGun = true;
        player.AddStat(StatType.CritChance, 0.2f);
        player.MultiplyStat(StatType.MaxHealth, 0.6f);
        player.MultiplyStat(StatType.Damage, 0.6f);

        Debug.Log("Machine Gun Mode activated");
    }
}
