using System.Collections.Generic;
using Mmo.Itf;

namespace Mmo.Itf
{
    /// <summary>
    /// Messages by code and locale.
    /// </summary>
    public interface IMessageSource
    {
        /// <summary>
        /// The message pattern of the code in the locale, or null when there is none.
        /// </summary>
        string GetMessage(string code, string locale);
    }
}

namespace Mmo
{
    /// <summary>
    /// Locale names, language_COUNTRY.
    /// </summary>
    public static class Locale
    {
        public const string SIMPLIFIED_CHINESE = "zh_CN";
        public const string TRADITIONAL_CHINESE = "zh_TW";
        public const string ENGLISH = "en";
    }

    /// <summary>
    /// Messages held in memory, added by code.
    /// </summary>
    public class StaticMessageSource : IMessageSource
    {
        private readonly Dictionary<string, string> _messages = new Dictionary<string, string>();

        public void AddMessage(string code, string locale, string msg)
        {
            _messages[code + "@" + locale] = msg;
        }

        public string GetMessage(string code, string locale)
        {
            string msg;
            return _messages.TryGetValue(code + "@" + locale, out msg) ? msg : null;
        }
    }

    /// <summary>
    /// Answers a code in the accessor's default locale, or the current one of LocaleContextHolder
    /// when it has none, formatting the arguments into {0}, {1} ... A code without a message in
    /// that locale gives null, so a text that shows it can keep what it had.
    /// </summary>
    public class MessageSourceAccessor
    {
        private readonly IMessageSource _messageSource;
        private readonly string _defaultLocale;

        public MessageSourceAccessor(IMessageSource messageSource, string defaultLocale)
        {
            _messageSource = messageSource;
            _defaultLocale = defaultLocale;
        }

        public string GetMessage(string code, params object[] args)
        {
            var msg = _messageSource.GetMessage(code, _defaultLocale ?? LocaleContextHolder.GetLocale());
            return msg != null && args != null && args.Length > 0 ? string.Format(msg, args) : msg;
        }
    }
}
