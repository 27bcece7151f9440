using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Copies values between objects by member name, ignoring case, converting each value to the
/// target member's type. The source is a plain object (public fields and readable properties)
/// or a LitJson object. Global, as Altalix.PlayerManager calls it without a using Mmo.
/// </summary>
public static class BeanUtils
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public;

    /// <summary>
    /// Target members without a source value keep theirs; with ignoreNullValue a null source
    /// value leaves the target member as it is. A value that does not convert is logged and
    /// skipped. A null source or target throws: callers such as Altalix.PlayerManager.LoadPlayer
    /// take that failure for "no saved data".
    /// </summary>
    public static void CopyProperties(object source, object target, bool ignoreNullValue = false)
    {
        if (source == null || target == null)
        {
            throw new ArgumentNullException(source == null ? nameof(source) : nameof(target));
        }

        foreach (var pair in ReadValues(source))
        {
            if (pair.Value == null && ignoreNullValue)
            {
                continue;
            }

            var member = FindWritable(target.GetType(), pair.Key);
            if (member == null)
            {
                continue;
            }

            var field = member as FieldInfo;
            var property = member as PropertyInfo;
            var type = field != null ? field.FieldType : property.PropertyType;
            try
            {
                var value = ConvertValue(pair.Value, type);
                if (field != null) field.SetValue(target, value);
                else property.SetValue(target, value);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("[BeanUtils] {0}.{1} not copied: {2}", target.GetType().Name, member.Name, e.Message);
            }
        }
    }

    private static IEnumerable<KeyValuePair<string, object>> ReadValues(object source)
    {
        var json = source as JsonData;
        if (json != null)
        {
            if (json.IsObject)
            {
                foreach (var key in json.Keys)
                {
                    yield return new KeyValuePair<string, object>(key, json[key]);
                }
            }

            yield break;
        }

        foreach (var field in source.GetType().GetFields(Flags))
        {
            yield return new KeyValuePair<string, object>(field.Name, field.GetValue(source));
        }

        foreach (var property in source.GetType().GetProperties(Flags))
        {
            if (property.CanRead && property.GetIndexParameters().Length == 0)
            {
                yield return new KeyValuePair<string, object>(property.Name, property.GetValue(source));
            }
        }
    }

    private static MemberInfo FindWritable(Type type, string name)
    {
        foreach (var field in type.GetFields(Flags))
        {
            if (!field.IsInitOnly && string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return field;
            }
        }

        foreach (var property in type.GetProperties(Flags))
        {
            if (property.CanWrite && property.GetIndexParameters().Length == 0
                && string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return property;
            }
        }

        return null;
    }

    /// <summary>
    /// A JSON scalar is unwrapped first; a JSON object or array is mapped by LitJson.
    /// </summary>
    internal static object ConvertValue(object value, Type type)
    {
        var json = value as JsonData;
        if (json != null && !type.IsInstanceOfType(json))
        {
            if (json.IsObject || json.IsArray)
            {
                return JsonMapper.ToObject(json.ToJson(), type);
            }

            value = Unwrap(json);
        }

        return ConvertUtils.ConvertTo(value, type);
    }

    internal static object Unwrap(JsonData json)
    {
        if (json == null) return null;
        if (json.IsInt) return (int) json;
        if (json.IsLong) return (long) json;
        if (json.IsDouble) return (double) json;
        if (json.IsBoolean) return (bool) json;
        if (json.IsString) return (string) json;
        return json;
    }
}

namespace Mmo
{
    public static class LitJsonUtils
    {
        /// <summary>
        /// Copies the members of a JSON object onto target, as BeanUtils.CopyProperties does.
        /// </summary>
        public static void CopyProperties(JsonData source, object target)
        {
            BeanUtils.CopyProperties(source, target);
        }

        public static int ToInt32(JsonData value)
        {
            return ConvertUtils.ConvertTo<int>(BeanUtils.Unwrap(value));
        }

        /// <summary>
        /// Teaches LitJson's mapper what the game's data needs beyond its built-in conversions.
        /// </summary>
        public static void RegisterCustomImporter()
        {
            Json.JsonConversions.Register();
        }
    }
}

namespace Mmo.Json
{
    /// <summary>
    /// Times are written in the round-trip format (milliseconds and kind kept) and read from it or
    /// LitJson's own format; numbers given as text read into number members and numbers into text
    /// members.
    /// </summary>
    internal static class JsonConversions
    {
        internal static void Register()
        {
            var culture = CultureInfo.InvariantCulture;
            JsonMapper.RegisterExporter<DateTime>((value, writer) => writer.Write(value.ToString("o", culture)));
            JsonMapper.RegisterImporter<string, DateTime>(text => DateTime.Parse(text, culture, DateTimeStyles.RoundtripKind));
            JsonMapper.RegisterImporter<string, int>(text => int.Parse(text, culture));
            JsonMapper.RegisterImporter<string, long>(text => long.Parse(text, culture));
            JsonMapper.RegisterImporter<string, float>(text => float.Parse(text, culture));
            JsonMapper.RegisterImporter<string, double>(text => double.Parse(text, culture));
            JsonMapper.RegisterImporter<int, string>(number => number.ToString(culture));
            JsonMapper.RegisterImporter<long, string>(number => number.ToString(culture));
            JsonMapper.RegisterImporter<double, string>(number => number.ToString(culture));
        }
    }
}
