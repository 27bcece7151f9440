/// <summary>
/// Shortens large amounts by dividing by 1000 per step and appending the matching suffix from the
/// table, with two decimals.
/// </summary>
public static class CurrencyUtils
{
    private static readonly string[] formatting = new string[]
    {
        string.Empty, // 0 时使用
        "k", // 1 千
        "m", // 2 百万
        "b", // 3 十亿
        "t", // 4 万亿
        "aa",
        "ab",
        "ac",
        "ad",
        "ae",
        "af"
    };

    public static string FormatCurrency(long value)
    {
        // The long overload keeps plain digits below 100000 and the double one below 10000, so
        // 50000 prints as "50000" here but "50.00k" there.
        if (value < 100000)
        {
            return value.ToString("F0");
        }

        int cycle = 0;
        double destValue = value;
        // 1234567 becomes 1234.567, then 1.234567 with cycle 2, giving "1.23m".
        while (destValue >= 1000)
        {
            destValue /= 1000;
            cycle++;
            // When the suffixes run out, the original value is written in scientific notation with
            // two decimals.
            if (cycle >= formatting.Length)
            {
                return value.ToString("e2");
            }
        }

        return destValue.ToString("F2") + formatting[cycle];
    }

    public static string FormatCurrency(double value)
    {
        if (value < 10000)
        {
            return value.ToString("F0");
        }

        int cycle = 0;
        double destValue = value;
        while (destValue >= 1000)
        {
            destValue /= 1000;
            cycle++;
            if (cycle >= formatting.Length)
            {
                return value.ToString("e2");
            }
        }

        return destValue.ToString("F2") + formatting[cycle];
    }
}
