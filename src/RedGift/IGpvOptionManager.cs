namespace RedGift
{
    /// <summary>
    /// Game option values set on the server, by option id.
    /// </summary>
    public interface IGpvOptionManager
    {
        string GetValue(string name);

        T GetValue<T>(string name);

        string[] GetValues(string name);

        T[] GetValues<T>(string name);
    }
}
