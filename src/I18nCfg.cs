/*
 * Builds the app's message source from the game definitions' string items, where each item gives a
 * code with Simplified Chinese and English text. Create sets the default locale and GameDefManager
 * before calling Initialize, because Initialize reads GameDefManager straight away.
 */
using System;
using Mmo;

public class I18nCfg
{
    public String DefaultLocale;

    private StaticMessageSource _messageSource;

    public static I18nCfg Create(String defaultLocale, GameDefManager gameDefManager)
    {
        var i18nProvider = new I18nCfg
        {
            DefaultLocale = defaultLocale,
            GameDefManager = gameDefManager,
        };
        i18nProvider.Initialize();
        return i18nProvider;
    }

    [Inject] public GameDefManager GameDefManager { set; get; }

    private MessageSourceAccessor _messageSourceAccessor;

    public MessageSourceAccessor MessageSourceAccessor
    {
        get { return _messageSourceAccessor; }
    }

    [PostConstruct]
    public void Initialize()
    {
        var messageSource = new StaticMessageSource();
        var items = GameDefManager.GetStringItems();
        // A null item list still yields an accessor, over an empty source.
        if (items != null)
        {
            foreach (var item in items)
            {
                AddMessageTo(messageSource, item.code, Locale.SIMPLIFIED_CHINESE, item.zhcnValue);
                AddMessageTo(messageSource, item.code, Locale.ENGLISH, item.enValue);
            }
        }

        _messageSource = messageSource;
        _messageSourceAccessor = new MessageSourceAccessor(messageSource, null);
    }

    private void AddMessageTo(StaticMessageSource source, String code, String locale, String msg)
    {
        // Entries with an empty code or text are skipped, e.g. an item whose English text is blank
        // gets only its Chinese message.
        if (StringUtils.HasText(code) && StringUtils.HasText(msg))
        {
            source.AddMessage(code, locale, msg);
        }
    }
}
