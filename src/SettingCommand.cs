/*
 * Retained command that passes setting reads and writes to SettingManager. A get request makes
 * SettingManager send all setting items; a set request carries an item type and its new value.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Mmo;
using UnityEngine;

public class SettingCommand : EventCommand
{
    #region inject

    [Inject] public SettingManager settingManager { get; set; }

    #endregion

    public override void Execute()
    {
        Retain();

        dispatcher.AddListener(NotificationType.Setting_GetItemValuesReq, OnGetItemValues);
        dispatcher.AddListener(NotificationType.Setting_SetItemValueReq, OnSetItemValue);

        Debug.Log($"[Setting] SettingCommand Initialized.");
    }

    private void OnGetItemValues(IEvent e)
    {
        Debug.Log($"[Setting] Setting_GetItemValues");
        settingManager.SendSettingItems();
    }

    private void OnSetItemValue(IEvent e)
    {
        Debug.Log($"[Setting] Setting_SetItemValue " + e.data.NullSafeToString(true));
        // The payload must be an object array with a SettingItemType first and the value second,
        // such as new object[] { type, value }; a shorter array throws.
        var payload = (object[]) e.data;
        var type = (SettingItemType) payload[0];
        var value = payload[1];
        settingManager.SetItemValue(type, value);
    }
}
