namespace Mmo
{
    /// <summary>
    /// Base of the game's metadata repositories of T (SimpleMetaRepository).
    /// </summary>
    public class MetaRepository<T>
    {
    }
}
