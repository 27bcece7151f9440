using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mmo
{
    /// <summary>
    /// Read access to the settings: a missing key gives null, and GetProperty&lt;T&gt; gives
    /// default(T) for a missing or unconvertible value.
    /// </summary>
    public interface IEnvironment
    {
        string this[string key] { get; }

        string GetProperty(string key);

        T GetProperty<T>(string key);
    }

    /// <summary>
    /// A named set of settings.
    /// </summary>
    public abstract class PropertySource
    {
        public string Name { get; private set; }

        protected PropertySource(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The value of the key, or null when this source does not have it.
        /// </summary>
        public abstract string GetProperty(string key);
    }

    public class MapPropertySource : PropertySource
    {
        private readonly IDictionary<string, string> _properties;

        public MapPropertySource(string name, IDictionary<string, string> properties) : base(name)
        {
            _properties = properties;
        }

        public override string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>
    /// Names the setting a member of a properties class is filled from (Env.GetProperties).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ValueAttribute : Attribute
    {
        public string Key { get; private set; }

        public ValueAttribute(string key)
        {
            Key = key;
        }
    }

    /// <summary>
    /// Marks a class whose [Value] members are filled from the settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurationPropertiesAttribute : Attribute
    {
    }

    /// <summary>
    /// The settings of Resources/Config/application.properties, overridden by
    /// application-PROFILE.properties for each active profile (a later profile wins over an earlier
    /// one, every profile over the base file).
    /// </summary>
    public class Env : IEnvironment
    {
        private const string ConfigFolder = "Config";

        private static string[] _activeProfiles = new string[0];
        private static Env _sharedInstance;

        /// <summary>
        /// Setting the profiles drops the shared instance, so the next read loads the files again.
        /// </summary>
        public static string[] activeProfiles
        {
            get { return _activeProfiles; }
            set
            {
                _activeProfiles = value ?? new string[0];
                _sharedInstance = null;
            }
        }

        public static IEnvironment sharedInstance
        {
            get { return _sharedInstance ?? (_sharedInstance = new Env(_activeProfiles)); }
        }

        public static string Get(string key)
        {
            return sharedInstance[key];
        }

        /// <summary>
        /// A new T whose [Value] fields and properties hold the converted settings; members whose
        /// setting is missing keep their initial value.
        /// </summary>
        public static T GetProperties<T>() where T : new()
        {
            var target = new T();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var member in typeof(T).GetMembers(flags))
            {
                var attr = (ValueAttribute) Attribute.GetCustomAttribute(member, typeof(ValueAttribute));
                var value = attr == null ? null : Get(attr.Key);
                if (value == null)
                {
                    continue;
                }

                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                var type = field != null ? field.FieldType : property.PropertyType;
                try
                {
                    var converted = ConvertUtils.ConvertTo(value, type);
                    if (field != null) field.SetValue(target, converted);
                    else property.SetValue(target, converted);
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("[Env] {0} = {1} is not a {2}: {3}", attr.Key, value, type.Name, e.Message);
                }
            }

            return target;
        }

        /// <summary>
        /// First source that has a key wins: the profiles last to first, then the base file.
        /// </summary>
        private readonly List<PropertySource> _sources = new List<PropertySource>();

        private Env(string[] profiles)
        {
            for (var i = profiles.Length - 1; i >= 0; i--)
            {
                AddFile("application-" + profiles[i]);
            }

            AddFile("application");
        }

        private void AddFile(string name)
        {
            var text = ReadText(ConfigFolder + "/" + name);
            if (text != null)
            {
                _sources.Add(new MapPropertySource(name, ParseProperties(text)));
            }
        }

        /// <summary>
        /// The text asset at Resources/PATH.properties, or null.
        /// </summary>
        private static string ReadText(string path)
        {
            var asset = Resources.Load(path) as TextAsset;
            return asset != null ? asset.text : null;
        }

        /// <summary>
        /// key=value (or key: value) lines; blank lines and lines starting with # or ! are skipped.
        /// </summary>
        private static IDictionary<string, string> ParseProperties(string text)
        {
            var map = new Dictionary<string, string>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#' || line[0] == '!')
                {
                    continue;
                }

                var at = line.IndexOfAny(new[] {'=', ':'});
                if (at > 0)
                {
                    map[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                }
            }

            return map;
        }

        public string this[string key]
        {
            get { return GetProperty(key); }
        }

        public string GetProperty(string key)
        {
            foreach (var source in _sources)
            {
                var value = source.GetProperty(key);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        public T GetProperty<T>(string key)
        {
            return ConvertUtils.SafeConvertTo<T>(GetProperty(key));
        }
    }
}
