/*
 * Asset holding a list of stat modifiers for a synergy.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Stats/Synergy Stats")]
public class SynergyStats : ScriptableObject
{
    public List<StatModifier> modifiers = new List<StatModifier>();
}
