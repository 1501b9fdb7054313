/*
 * Synergy asset that tags itself BerserkerCore when enabled and, when applied, only sets the
 * player's berserker flag.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Synergies/Berserker Core")]
//Bonus Damage on low hp
public class BerserkerCoreSynergy : BaseSynergy
{
    private void OnEnable()
    {
        synergyType = SynergyType.BerserkerCore;
    }

    public override void Apply(PlayerStatsController player)
    {

        player.hasBerserkerCore = true;
    }
}
