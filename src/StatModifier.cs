/// <summary>
/// One entry of SynergyStats.modifiers; nothing reads its values yet.
/// </summary>
[System.Serializable]
public class StatModifier
{
}
