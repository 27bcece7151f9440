/*
 * Reads and writes user settings and broadcasts them through the context dispatcher.
 * GetSettingItems builds one item for each entry in AllTypes, in that order. SetItemValue applies
 * a change, raises a notification for that type and then resends the whole list as
 * Setting_ItemValues.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class SettingManager
{
    /// <summary>
    /// Sets which settings are reported and in what order.
    /// </summary>
    static SettingItemType[] AllTypes = new[]
    {
        SettingItemType.SettingLocale,
        SettingItemType.SoundEffect,
        SettingItemType.SoundMusic,
    };

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher eventDispatcher { get; set; }

    [Inject]
    public PlayerManager playerManager { get; set; }

    [PostConstruct]
    public void Initialize()
    {
    }

    public void SendSettingItems()
    {
        eventDispatcher.Dispatch(NotificationType.Setting_ItemValues, GetSettingItems());
    }

    public IEnumerable<SettingItem> GetSettingItems()
    {
        var settingItems = new List<SettingItem>();
        foreach (var type in AllTypes)
        {
            settingItems.Add(new SettingItem(type, GetItemValue(type)));
        }

        return settingItems;
    }

    public object GetItemValue(SettingItemType type)
    {
        switch (type)
        {
            case SettingItemType.SoundMusic:
                return playerManager.player.soundMusicVolume;
            // Types without a stored value, SettingLocale included through default, report an
            // empty string.
            case SettingItemType.SoundEffect:
            default:
              return "";
        }
    }

    public void SetItemValue(SettingItemType type, object value)
    {
        var currentValue = GetItemValue(type);
        switch (type)
        {
            case SettingItemType.SoundMusic:
                // Unboxing needs an exact float, so a boxed double or int here throws
                // InvalidCastException.
                playerManager.player.soundMusicVolume = (float) value;
                eventDispatcher.Dispatch(NotificationType.SettingSoundMusicChanged, value);
                break;
            case SettingItemType.SoundEffect:
                break;
            case SettingItemType.SettingLocale:
                // A value that is not a string throws InvalidCastException here.
                var locale = (string) value;
                Debug.Log(string.Format("[Setting] locale = {0}", locale));
                LocaleContextHolder.SetLocale(locale);
                eventDispatcher.Dispatch(NotificationType.Setting_LocaleChanged, value);
                break;
            default:
                break;
        }

        SendSettingItems();
    }
}
