/*
 * Small static helpers: enum parsing that accepts only defined values, reflection-based strings,
 * null-safe equality and text, Unix-millisecond time conversion, and reading Android manifest
 * meta-data through JNI. ToStringReflection passes each member value to NullSafeToString with
 * collections expanded, so a list inside an object prints item by item.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Mmo
{
    public static class EnumUtils
    {
        /// <summary>
        /// A name (any case) or a number of a defined T; anything else gives defaultValue.
        /// </summary>
        public static T Parse<T>(object value, T defaultValue) where T : struct
        {
            T result;
            return TryParse(value, out result) ? result : defaultValue;
        }

        public static bool TryParse<T>(object value, out T result) where T : struct
        {
            // Set first so every false return below leaves result at default(T).
            result = default(T);
            try
            {
                if (value == null)
                {
                    return false;
                }

                // Casting a number to an enum never fails. With members 0 to 2, a value of 5
                // passes this cast and is rejected only by IsDefined below, which also rejects
                // combined flag values.
                var parsed = (T) ConvertUtils.ConvertTo(value, typeof(T));
                if (!Enum.IsDefined(typeof(T), parsed))
                {
                    return false;
                }

                result = parsed;
                return true;
            }
            catch (Exception)
            {
                // Any failure in the conversion or the cast, such as an unknown name, becomes
                // false instead of an exception.
                return false;
            }
        }
    }

    public static class ObjectUtils
    {
        /// <summary>
        /// "Type{member=value, ...}" over the public fields and readable properties.
        /// </summary>
        public static string ToStringReflection(this object obj)
        {
            if (obj == null)
            {
                return "null";
            }

            var buffer = new StringBuilder(obj.GetType().Name).Append('{');
            var first = true;
            // Reflection returns the members in no guaranteed order, so the order in the output
            // may vary.
            foreach (var member in obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
            {
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                // Skips methods, constructors, events, write-only properties and indexers, whose
                // getter would need arguments.
                if (field == null && (property == null || !property.CanRead || property.GetIndexParameters().Length > 0))
                {
                    continue;
                }

                object value;
                try
                {
                    value = field != null ? field.GetValue(obj) : property.GetValue(obj);
                }
                catch (Exception e)
                {
                    // A getter that throws prints as its exception's type name, so one bad member
                    // does not abort the whole string.
                    value = e.GetType().Name;
                }

                // The first flag keeps the separator off the first member.
                buffer.Append(first ? "" : ", ").Append(member.Name).Append('=').Append(NullSafeToString(value, true));
                first = false;
            }

            return buffer.Append('}').ToString();
        }

        public static bool NullSafeEquals(object a, object b)
        {
            // Uses a's own Equals. Two nulls are equal; a single null is not.
            return a == null ? b == null : a.Equals(b);
        }

        /// <summary>
        /// "null" for null; with expandCollections a collection shows as [item, item, ...].
        /// </summary>
        public static string NullSafeToString(this object obj, bool expandCollections)
        {
            if (obj == null)
            {
                return "null";
            }

            // String is excluded because it is itself enumerable and would print as a list of
            // characters.
            if (expandCollections && obj is IEnumerable && !(obj is string))
            {
                return "[" + CollectionUtils.ToString((IEnumerable) obj, ", ") + "]";
            }

            return obj.ToString();
        }
    }

    public static class StringUtils
    {
        public static bool HasText(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }
    }

    public static class DateUtils
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            // Read from UTC, so the value does not depend on the device's time zone.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The local time of a CurrentTimeMillis value.
        /// </summary>
        public static DateTime FromTimeMillis(long millis)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime;
        }

        public static bool IsToday(DateTime time)
        {
            // Only Utc values are converted. Local and Unspecified ones are taken as already local
            // before the dates are compared.
            var local = time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
            return local.Date == DateTime.Today;
        }
    }

    public static class AndroidUtils
    {
        /// <summary>
        /// A &lt;meta-data&gt; value of the Android manifest; null on any other platform or when
        /// the key is absent.
        /// </summary>
        public static string GetMetaDataValue(string key)
        {
            // AndroidJavaClass works only on Android, so other platforms stop here.
            if (Application.platform != RuntimePlatform.Android)
            {
                return null;
            }

            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // UnityPlayer.currentActivity is the running activity; its package manager gives
                // this app's ApplicationInfo.
                var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                var info = activity.Call<AndroidJavaObject>("getPackageManager")
                    .Call<AndroidJavaObject>("getApplicationInfo", activity.Call<string>("getPackageName"), 128);
                // ApplicationInfo.metaData is a field, read through Java reflection.
                var metaData = info.Call<AndroidJavaObject>("getClass")
                    .Call<AndroidJavaObject>("getField", "metaData").Call<AndroidJavaObject>("get", info);
                // The metaData Bundle is null when the manifest declares none, and getString gives
                // null for a missing key.
                return metaData == null ? null : metaData.Call<string>("getString", key);
            }
        }
    }
}
