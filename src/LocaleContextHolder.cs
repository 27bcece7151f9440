/// <summary>
/// The locale messages are looked up in, shared by the whole game.
/// </summary>
public static class LocaleContextHolder
{
    private static string _locale;

    public static void SetLocale(string locale)
    {
        _locale = locale;
    }

    /// <summary>
    /// Simplified Chinese until a locale is set, the game's default.
    /// </summary>
    public static string GetLocale()
    {
        return _locale ?? Mmo.Locale.SIMPLIFIED_CHINESE;
    }
}
