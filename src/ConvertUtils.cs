using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Converts loosely typed values (metadata strings, boxed settings) to the type a reader wants.
/// Null, and an empty string for any type but string, give the type's default.
/// </summary>
public static class ConvertUtils
{
    public static T ConvertTo<T>(object value)
    {
        return (T) ConvertTo(value, typeof(T));
    }

    /// <summary>
    /// Like ConvertTo, but a value that cannot be converted gives default(T) instead of throwing.
    /// </summary>
    public static T SafeConvertTo<T>(object value)
    {
        try
        {
            return ConvertTo<T>(value);
        }
        catch (Exception)
        {
            return default(T);
        }
    }

    /// <summary>
    /// Enums take a name or a number; bool takes true/false or a number (non-zero is true);
    /// arrays take a list or a comma separated text such as "2,3,5" or "[2,3,5]".
    /// </summary>
    public static object ConvertTo(object value, Type type)
    {
        var text = value as string;
        if (value == null || (text != null && text.Trim().Length == 0 && type != typeof(string)))
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(value)) return value;
        type = Nullable.GetUnderlyingType(type) ?? type;
        var culture = CultureInfo.InvariantCulture;
        if (type == typeof(string)) return Convert.ToString(value, culture);
        if (type.IsEnum)
        {
            return text != null && !char.IsDigit(text.Trim()[0]) && text.Trim()[0] != '-'
                ? Enum.Parse(type, text.Trim(), true)
                : Enum.ToObject(type, Convert.ToInt64(value, culture));
        }
        if (type == typeof(bool) && text != null)
        {
            bool parsed;
            return bool.TryParse(text.Trim(), out parsed) ? parsed : Convert.ToDouble(text, culture) != 0;
        }
        if (type.IsArray)
        {
            var items = new List<object>();
            if (text != null)
            {
                foreach (var part in text.Trim().Trim('[', ']').Split(','))
                {
                    if (part.Trim().Length > 0) items.Add(part.Trim());
                }
            }
            else
            {
                foreach (var item in (IEnumerable) value) items.Add(item);
            }
            var elementType = type.GetElementType();
            var array = Array.CreateInstance(elementType, items.Count);
            for (var i = 0; i < items.Count; i++) array.SetValue(ConvertTo(items[i], elementType), i);
            return array;
        }
        return Convert.ChangeType(text != null ? text.Trim() : value, type, culture);
    }
}
