/// <summary>
/// Which synergy an asset grants; each synergy asset sets its own type in OnEnable.
/// </summary>
public enum SynergyType
{
    MachineGun,
    GlassEngine,
    BerserkerCore,
    ColossusShots,
    OverloadCircuit
}
