/*
 * Static helpers for UTC epoch-millisecond time conversions and day checks, an HH:MM:SS duration
 * formatter and MD5 hex digests. It also holds a dotted version comparer, type lookup by name
 * across loaded assemblies, and an identifier persisted in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.Reflection;

public class GameUtils
{
    private static string CommonUtils_UUID = "__CommonUtils_UUID___";
    private static long DAY_IN_MILLIS = 86400000;
    private static long HOUR_IN_MILLIS = 3600000;
    private static long MINUTE_IN_MILLIS = 60000;
    private static readonly System.DateTime Jan1st1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public static long CurrentTimeMillis()
    {
        // Milliseconds since the Unix epoch in UTC, truncated to a whole number.
        return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public static System.DateTime ConvertTimeMillisToDateTime(long timeInMillis)
    {
        // The result has an unspecified Kind but holds a UTC wall time, matching
        // CurrentTimeMillis.
        return new System.DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(timeInMillis);
    }

    public static bool IsSameDay(long timeInMillis)
    {
        // Zero counts as never set and is never the same day.
        if (timeInMillis == 0)
        {
            return false;
        }

        var timeDateTime = ConvertTimeMillisToDateTime(timeInMillis);
        System.DateTime time = timeDateTime.Date;
        // Days are compared in UTC, not local time.
        return time.Equals(System.DateTime.UtcNow.Date);
    }

    public static long GetBeginOfToday(long timeInMillis = 0)
    {
        System.DateTime startDate = System.DateTime.UtcNow;
        if (timeInMillis != 0)
        {
            startDate = GameUtils.ConvertTimeMillisToDateTime(timeInMillis);
        }
        // Returns that day's UTC midnight in epoch milliseconds, and 0 means now; 90000000 (one
        // day and one hour) gives 86400000.
        return (long)(startDate.Date - Jan1st1970).TotalMilliseconds;
    }

    /// <summary>
    /// 将一个时间戳，转换为时分秒的计算数值
    /// </summary>
    /// <param name="leftTime"></param>
    /// <returns></returns>
    public static string formatLeftTime(long leftTime)
    {
        // Hours are not wrapped at 24 and leftover milliseconds are dropped: 3723000 gives
        // "01:02:03", 360000000 gives "100:00:00".
        long h = leftTime / HOUR_IN_MILLIS;
        leftTime = leftTime - h * HOUR_IN_MILLIS;

        long m = leftTime / MINUTE_IN_MILLIS;
        leftTime = leftTime - m * MINUTE_IN_MILLIS;

        long s = leftTime / 1000;

        string formatH = "";
        string formatM = "";
        string formatS = "";
        if (h == 0)
        {
            formatH = "00";
        }
        else
        {
            formatH = (h < 10 ? "0" + h : h + "");
        }

        if (m == 0)
        {
            formatM = "00";
        }
        else
        {
            formatM = (m < 10 ? "0" + m : m + "");
        }

        if (s == 0)
        {
            formatS = "00";
        }
        else
        {
            formatS = (s < 10 ? "0" + s : s + "");
        }

        return string.Format("{0}:{1}:{2}", formatH, formatM, formatS);
    }

    /// <summary>
    /// Every value is written as a JSON string, escaped, and an empty dictionary gives "{}".
    /// </summary>
    public static string DictionaryToJson(IDictionary<string, string> dict)
    {
        return LitJson.JsonMapper.ToJson(dict);
    }

    public static string Capitialize(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // char.ToUpper uses the current culture; the rest of the string is left as is.
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static string Md5Encrypt(string input)
    {
        // The input is encoded as UTF-8.
        return Md5Encrypt(input, new UTF8Encoding());
    }

    /// <summary>
    /// Only 16 is special: it keeps hex characters 8 to 23 of the 32-character digest. Any other
    /// length returns all 32, and null or empty input returns null.
    /// </summary>
    public static string Md5Encrypt(string input, int length)
    {
        string s = Md5Encrypt(input, new UTF8Encoding());
        if (length == 16)
        {
            s = s?.Substring(8, 16);
        }
        return s;
    }

    public static string Md5Encrypt(string input, Encoding encode)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        using MD5 md5 = new MD5CryptoServiceProvider();

        // The 16-byte digest is written as two lowercase hex digits per byte, 32 characters in
        // all; the using declaration disposes the provider when the method returns.
        byte[] md5Data = md5.ComputeHash(encode.GetBytes(input));
        StringBuilder ret = new StringBuilder();
        for (int i = 0; i < md5Data.Length; i++)
            ret.Append(md5Data[i].ToString("x2"));

        return ret.ToString();
    }

    public static void RecordTime(Action action, string name = "")
    {
        long t1 = CurrentTimeMillis();
        // If the action throws, nothing is logged; timing has the wall clock's millisecond
        // resolution.
        action();
        long t2 = CurrentTimeMillis();

        Debug.Log("Execute " + name + ": " + (t2 - t1) + "ms");
    }

    public static int CompareVersion(string versionOne, string versionTwo)
    {
        // Segments are compared as integers and a missing segment counts as 0: "1.10" vs "1.9"
        // gives 1, and "1.2" vs "1.2.0" gives 0. int.Parse throws on a non-numeric segment.
        string[] one = versionOne.Split('.');
        string[] two = versionTwo.Split('.');

        for (int i = 0; ; i++)
        {
            int val1 = 0, val2 = 0;
            if (i <= one.Length - 1) val1 = int.Parse(one[i]);
            if (i <= two.Length - 1) val2 = int.Parse(two[i]);

            if (i >= one.Length && i >= two.Length) break;
            if (val1 > val2) return 1;
            if (val2 > val1) return -1;
        }
        return 0;
    }

    /**
     * 通过类型名获取类对象
     */
    public static Type GetClassByName(string typeName)
    {
        Type type = null;
        // The first pass needs the namespace-qualified name, and a type found here wins over
        // same-named types in the second pass. Null comes back when neither pass matches.
        Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
        int assemblyLen = assemblies.Length;
        for (int i = 0; i < assemblyLen; ++i)
        {
            type = assemblies[i].GetType(typeName);   //该 Type 代表指定类或接口(包括类名), 如果没有找到该类型, 则为 NULL
            if (type != null)
            {
                return type;
            }
        }
        //没有直接使用 Assembly 的 GetType(string name) 因为有时候不确定 Class 是在哪个 Namespace下
        for (int i = 0; i < assemblyLen; ++i)
        {
            Type[] types = assemblies[i].GetTypes();
            for (int j = 0, typeLen = types.Length; j < typeLen; ++j)
            {
                // The first type with this simple name, in assembly order, is returned whatever
                // its namespace.
                if (types[j].Name.Equals(typeName))
                {
                    return types[j];
                }
            }
        }
        return type;
    }

    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string NextUUID()
    {
        // Only the first call generates a value; later calls, even in later sessions, return the
        // stored one.
        if (PlayerPrefs.HasKey(CommonUtils_UUID))
        {
            return PlayerPrefs.GetString(CommonUtils_UUID);
        }

        // The value is a GUID, a hyphen, then the current epoch milliseconds.
        string uuid = System.Guid.NewGuid() + "-" + CurrentTimeMillis();
        PlayerPrefs.SetString(CommonUtils_UUID, uuid);

        return uuid;
    }
}
