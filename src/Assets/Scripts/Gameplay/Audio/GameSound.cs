namespace Gameplay.Audio
{
    /// <summary>
    /// The member names become resource paths in ClipsManager, so renaming one changes which clip
    /// loads.
    /// </summary>
    public enum GameSound
    {
        HIT_DIRT,
        HIT_WATER,
        HIT_STONE,
        HIT_WOOD,
        HIT_FLESH,
        DANCE_MUSIC,
        SUCCESS,
        FAILURE,
    }
}
