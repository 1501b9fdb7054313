/// <summary>
/// Values of the music event's scene parameter, which picks the track.
/// </summary>
public enum SceneMusic
{
    MAIN_MENU = 0,
    DUNGEON = 1,
    BOSS_PAINTER = 2
}
